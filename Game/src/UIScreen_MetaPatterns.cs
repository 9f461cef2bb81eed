/*
 * Keeps one preview widget per active hex pattern. The pattern manager's activation callback
 * clones a hidden template into the list root. The match callback tells the first preview holding
 * that pattern to play its match. The widget then hands itself back through DoRemovePatternPreview
 * to be dropped from the list and destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class UIScreen_MetaPatterns : MonoBehaviour
{
	public UIWidget_MetaPatternPreview previewPrefab;
	public Transform previewListRoot;
    private List<UIWidget_MetaPatternPreview> allPreviewObjects = new List<UIWidget_MetaPatternPreview>();

	public void Start()
	{
		// The template stays hidden; each clone is activated right after it is instantiated.
		previewPrefab.gameObject.SetActive(false);
		MetaPatternManager.Instance().RegisterPatternActivatedCallback(OnPatternActivated);
		MetaPatternManager.Instance().RegisterPatternMatchedCallback(OnPatternMatched);
	}

    private void OnPatternActivated(HexPattern pattern)
    {
        UIWidget_MetaPatternPreview previewObj = GameObject.Instantiate(previewPrefab, previewListRoot);
        previewObj.gameObject.SetActive(true);
        previewObj.Init(pattern, this);
        this.allPreviewObjects.Add(previewObj);
    }

    private void OnPatternMatched(HexPattern pattern)
    {
        for(int i = 0; i < this.allPreviewObjects.Count; i++)
        {
            if(this.allPreviewObjects[i].myPattern == pattern)
            {
                this.allPreviewObjects[i].DoPatternMatched();
                break;
            }
        }
    }

    public void DoRemovePatternPreview(UIWidget_MetaPatternPreview previewItem)
    {
        this.allPreviewObjects.Remove(previewItem);
        GameObject.Destroy(previewItem.gameObject);
    }
}
