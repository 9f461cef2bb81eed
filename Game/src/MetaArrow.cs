/*
 * A clickable arrow in the meta world that sends MetaWorldCamera toward its NavNodeConnection. All
 * arrows share one material instance, made by the first Init, so SetArrowsInteractive can fade the
 * emission of every arrow at once; StaticReset clears it so the next Init makes a new one.
 * SetState shows or hides the arrow together with a pooled highlight object, and DoUnlock plays
 * that highlight's disappear animation and then lets it go.
 */
using UnityEngine;
using I2.Loc;
using DG.Tweening;

public class MetaArrow : MonoBehaviour {
    public enum ArrowState {
        LockedAndHidden,
        Unlocked_Completed,
        Unlocked_NotCompleted,
        NotCurrentNode
    }

    NavNodeConnection myConnection;
    public GameObject highlightObjectPrefab;
    private GameObject highlightObject;
    public MeshRenderer arrowMesh;
    private static Material instancedArrowMat;
    private static Color onColor;

    public static void StaticReset() {
        instancedArrowMat = null;
    }

    /// <summary>
    /// The first Init reads renderer.materials, which gives an instance of the material, and
    /// records its emission as the "on" colour; every Init then puts that one shared instance into
    /// slot 0 through sharedMaterials.
    /// </summary>
    public void Init(NavNodeConnection connection) {
        this.myConnection = connection;
        if(instancedArrowMat == null) {
            instancedArrowMat = arrowMesh.materials[0];
            instancedArrowMat.name = "GlobalArrowmat";
            onColor = instancedArrowMat.GetColor("_EmissionColor");
        }
        var mats = arrowMesh.sharedMaterials;
        mats[0] = instancedArrowMat;
        arrowMesh.sharedMaterials = mats;
        arrowMesh.sharedMaterials[0] = instancedArrowMat;
    }

    /// <summary>
    /// Needs an Init since the last StaticReset, because it fades the shared material's emission
    /// over half a second; ExclamationPoint is told as well.
    /// </summary>
    public static void SetArrowsInteractive(bool interactive) {
        if (interactive) {
            instancedArrowMat.DOColor(onColor, "_EmissionColor", .5f);
        } else {
            instancedArrowMat.DOColor(Color.black, "_EmissionColor", .5f);            
        }
        ExclamationPoint.NotifyArrowsInteractive(interactive);
    }

    /// <summary>
    /// A click moves the camera only when a connection is set and arrows are currently interactive.
    /// </summary>
    private void OnMouseUp() {
        if(myConnection != null && WorldInteraction.CanInteractWithArrows) {
            MetaWorldCamera.Instance().AssignNewTargetNode(myConnection);
        }
    }

    /// <summary>
    /// Takes a highlight from the pool, placed at the arrow, only if none is held, and unparents it
    /// before returning it to the pool; repeating a call in the same state does nothing.
    /// </summary>
    public void SetHighlightActive(bool active) {
        if (active && !highlightObject) {
            highlightObject = ObjectPools.Instance().GetGeneric(this.highlightObjectPrefab);
            highlightObject.SetActive(true);
            highlightObject.transform.position = this.transform.position;
        } else if (!active && highlightObject) {
            highlightObject.transform.SetParent(null);
            ObjectPools.Instance().RecycleGeneric(this.highlightObjectPrefab,highlightObject);
            highlightObject = null;
        }
    }


    /// <summary>
    /// Only Unlocked_NotCompleted shows the highlight; LockedAndHidden deactivates the arrow, and
    /// the other states show it with no highlight.
    /// </summary>
    public void SetState(ArrowState newState, bool doUnlockSequence) {
        bool wasActive = this.gameObject.activeInHierarchy;
        bool doShow = newState != ArrowState.LockedAndHidden;
        switch (newState) {
        case ArrowState.NotCurrentNode:
            gameObject.SetActive(true);
            SetHighlightActive(false);
            break;
        case ArrowState.Unlocked_Completed:
            gameObject.SetActive(true);
            SetHighlightActive(false);
            break;
        case ArrowState.Unlocked_NotCompleted:

            gameObject.SetActive(true);
            SetHighlightActive(true);
            break;
        case ArrowState.LockedAndHidden:
            gameObject.SetActive(false);
            SetHighlightActive(false);
            break;
        }
    }

    /// <summary>
    /// The highlight is destroyed after 8 seconds, not returned to the pool, so the field lets it
    /// go.
    /// </summary>
    public void DoUnlock() {
        if(highlightObject) {
            highlightObject.SetActive(true);            
            // An object can stay inactive in the hierarchy after SetActive(true) while one of its
            // parents is inactive.
            if(!highlightObject.activeInHierarchy) {
                Debug.LogWarning("MetaArrow unlocked, but it's invisible right now!");
            }
            Animator animator = highlightObject.GetComponent<Animator>();
            if(animator) {
                animator.SetBool("disappear",true);
            }
            GameObject.Destroy(highlightObject, 8);
            highlightObject = null;

        }
    }

}
