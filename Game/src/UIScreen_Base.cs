/*
 * Lets screens give gamepad focus to a chosen default control, leaving selection alone in other
 * input modes.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UIScreen_Base : MonoBehaviour
{
    public GameObject m_DefaultSelected;

    public void SelectDefaultButton()
    {
        if (m_DefaultSelected && ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.GAMEPAD)
        {
            EventSystem.current.SetSelectedGameObject(m_DefaultSelected);
        }
    }
}
