// Stand-in for UnityUIPopulatorCodeOnly: the list populator component, which the game only holds as a field.
using UnityEngine;

namespace UnityUIPopulatorCodeOnly
{
    public class UI_ListPopulator : MonoBehaviour { }
}
