/*
 * Shows an in-world preview of one hex pattern on the meta-patterns screen and, once matched,
 * plays a short enlarge sequence before asking the owner screen to remove it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget_MetaPatternPreview : MonoBehaviour {

    public HexPattern myPattern;
    public GameObject patternPreviewRoot;
    private UIScreen_MetaPatterns ownerScreen;

    public void Init(HexPattern pattern, UIScreen_MetaPatterns owner)
    {
        Vector3 gridSize;
        PatternWorldPreview.SpawnPatternPreview(pattern, patternPreviewRoot, PieceType.Unspecified, out gridSize);
        myPattern = pattern;
        ownerScreen = owner;
    }

    public void DoPatternMatched()
    {
        StartCoroutine(DoPatternMatchedInternal());
    }

    IEnumerator DoPatternMatchedInternal()
    {
        // Half a second, then a 1.25 scale-up, then one more second: about 1.5 seconds before
        // removal.
        yield return new WaitForSeconds(.5f);
        transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        yield return new WaitForSeconds(1f);
        ownerScreen.DoRemovePatternPreview(this);
    }
}
