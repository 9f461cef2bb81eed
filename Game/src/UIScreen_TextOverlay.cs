/*
 * Shows the overlay with a given message in its label; Dismiss hides it by deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_TextOverlay : MonoBehaviour
{
    public Text label;

    public void EnableWithText(string text)
    {
        label.text = text;
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
