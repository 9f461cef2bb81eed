/*
 * Shows an unlock popup with header, content and description text over a blurred camera view, with
 * an instance of the given prefab placed at the origin of the preview root. Dismiss removes the
 * blur, hides the popup and destroys that instance.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using DG.Tweening;

public class UIScreen_UnlockOverlay : MonoBehaviour
{
    public Text headerLabel;
    public Text contentLabel;
    public Text descriptionLabel;
    
    public Transform previewRoot;
    private GameObject previewObject;

	public void EnableWithTextAndPrefab(string header, string content, string description, GameObject displayObjectPrefab)
    {
        this.headerLabel.text = header;
        this.contentLabel.text = content;
        this.descriptionLabel.text = description;

        MetaWorldCamera.Instance().EnableBlur(true);

        previewObject = GameObject.Instantiate(displayObjectPrefab, previewRoot);
        previewObject.transform.localPosition = Vector3.zero;

        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        MetaWorldCamera.Instance().EnableBlur(false);
        this.gameObject.SetActive(false);
        GameObject.Destroy(previewObject);
    }
}
