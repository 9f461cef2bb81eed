/*
 * Shows or hides the fruit object by toggling its active state.
 */
using UnityEngine;

public class PlantFruit : MonoBehaviour
{
    public Transform fruit;

    public void SetState(bool showFruit)
    {
        fruit.gameObject.SetActive(showFruit);
    }
}
