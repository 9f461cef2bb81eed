/*
 * An unlockable object that opens once all its planters have correct gems. Each gem-status change
 * starts UpdatePlanterStatus, which waits for the end of the frame. If the object is still locked
 * and every planter passes, it marks itself unlocked and completes each planter, then runs the
 * per-planter action lists and finally targetAOLExecutor. RestoreFromSave replays that end state
 * for a saved unlock and loads each planter's gems under a derived key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MetaPatternUnlock : UnlockableWorldObject {
    public GamePiece_Planter[] planters;
    [Tooltip("aolSequence to run on each planter.")]
    public ActionListParameterPair[] aolSequencePerPlanter;
    [Tooltip("AOLExecutor to run *after* aolSequencePerPlanter finishes.")]
    public ActionObjectExecutor targetAOLExecutor;

    public override void Start() {
        base.Start();

        for(int i = 0; i < planters.Length; i++) {
            planters[i].onGemStatusChanged += OnPlanterStatusChanged;
        }

        
    }

    public override void RestoreFromSave() {
        if(this.GetUnlocked()) {
            unlocked = true;
            foreach (var planter in planters) {
                if (aolSequencePerPlanter.Length > 0) {
                    ActionObjectEngine.Instance().ExecuteAOLSaveRestore(aolSequencePerPlanter, planter, false);
                }
            }
            targetAOLExecutor.RestoreFromSave(true);
        }
        
        for(int i = 0; i < planters.Length; i++) {
            // Each planter's key is this object's key with its array index appended, so the keys
            // depend on the order of the planters.
            string planterSaveKey = this.SaveKey() + i;
            planters[i].SetSaveKey(planterSaveKey);
            planters[i].LoadGemState();
        }
    }
    void OnPlanterStatusChanged(GamePiece_Planter planter) {
        StartCoroutine(UpdatePlanterStatus());
    }

    IEnumerator UpdatePlanterStatus() {
        //Wait for a frame so all the planters report their statii before we run the aol:
        yield return new WaitForEndOfFrame();
        if(!GetUnlocked()) {
            bool anyLocked = false;
            foreach(var planter in planters) {
                if(!planter.HasCorrectGems()) {
                    anyLocked = true;
                }
            }
            if(!anyLocked) {
                SetUnlocked();
                foreach (var planter in planters) {
                    planter.SetChallengeCompleted(true);
                }
                if(aolSequencePerPlanter.Length > 0) {

                    foreach(var planter in planters) {
                        // Planters are handled one after another, each with its lists in order.
                        // Lists with no action list are skipped, asynchronous ones are started
                        // without waiting, and the rest hold this coroutine until they finish.
                        for (int i = 0; i < aolSequencePerPlanter.Length; i++) {
                            if (aolSequencePerPlanter[i].actionList != null) {
                                if (aolSequencePerPlanter[i].runAsyncronously) {
                                    ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters, null);
                                } else {
                                    yield return ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters, null);
                                }
                            }
                        }
                    }
                }

                // Starts after all blocking lists for all planters have finished; asynchronous
                // ones may still be running.
                targetAOLExecutor.Execute();
            }
        }
    }
}
