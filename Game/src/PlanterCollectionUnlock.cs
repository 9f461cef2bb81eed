/*
 * Unlocks a world object once every linked planter holds its correct gems. Start subscribes to
 * each planter's status event, and each change starts a coroutine that checks all planters at the
 * end of the frame. On success it marks the object unlocked, completes every planter, plays the
 * per-planter action lists and then fires the target executor. RestoreFromSave rebuilds that
 * outcome from the save and loads each planter's gem state.
 */
using System.Collections;
using System.Collections.Generic;
using Evergarden.EMG.QA;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;

public class PlanterCollectionUnlock : UnlockableWorldObject {

    /// <summary>
    /// Order matters: index i becomes part of each planter's save key in RestoreFromSave, so
    /// reordering the array points planters at different saved gem states.
    /// </summary>
    public GamePiece_Planter[] planters;

    [Tooltip("aolSequence to run on each planter.")]
    public ActionListParameterPair[] aolSequencePerPlanter;

    [Tooltip ("AOLExecutor to run *after* aolSequencePerPlanter finishes.")]
    public ActionObjectExecutor targetAOLExecutor;

    // Use this for initialization
    public override void Start () {
        base.Start();

        for (int i = 0; i < planters.Length; i++)
        {
            if (planters[i])
            {
                planters[i].onGemStatusChanged += OnPlanterStatusChanged;
            }
            else
            {
                Debug.LogError("PlanterCollectionUnlock has a null planter reference", gameObject);
            }
        }
    }
	
    public override void RestoreFromSave()
    {
        // A solved state is rebuilt without the live unlock path: unlocked is set directly,
        // planters are marked complete with false passed, and the action lists are restored rather
        // than executed again.
        if ( GetUnlocked() || SaveGame.unlockAll )
        {
            unlocked = true;
            for (int i = 0; i < planters.Length; i++)
            {
                planters[i].SetChallengeCompleted(false);
                if (aolSequencePerPlanter.Length > 0)
                {
                    ActionObjectEngine.Instance().ExecuteAOLSaveRestore(aolSequencePerPlanter, planters[i], false);
                }
            }
            if(targetAOLExecutor)
            {
                targetAOLExecutor.RestoreFromSave();
            }
            else
            {
                Debug.LogWarning("PlanterCollectionUnlock doesn't point at any targetAOLExecutor", gameObject);
            }
        }
        // This runs whether or not the object is unlocked, so unsolved planters still load their
        // gem placements; each key is SaveKey() with the planter index appended, e.g. index 2
        // gives SaveKey() + 2.
        for(int i = 0; i < planters.Length; i++)
        {
            if(planters[i])
            {
                planters[i].SetSaveKey(SaveKey() + i);
                planters[i].LoadGemState();
            }
        }
    }

    void OnPlanterStatusChanged(GamePiece_Planter planter)
    {
        StartCoroutine(UpdatePlanterStatus());
    }

    public void DoCheatSolve()
    {
        foreach (GamePiece_Planter planter in planters)
        {
            if(planter)
            {
                planter.DoCheatSolve();
            }
        }
    }

    IEnumerator UpdatePlanterStatus()
    {
        // Waiting until the end of the frame lets every planter change from that frame land before
        // the check; several changes in one frame each start their own coroutine.
        yield return new WaitForEndOfFrame();

        // SetUnlocked is called before any action list yields, so this guard stops a later
        // coroutine from running the unlock a second time.
        if(!GetUnlocked())
        {
            // One planter without its correct gems blocks the unlock; an empty planters array
            // blocks nothing, so the object unlocks on the first check.
            bool anyLocked = false;
            for (int i = 0; i < planters.Length; i++)
            {
                if (!planters[i].HasCorrectGems())
                {
                    anyLocked = true;
                }
            }

            if(!anyLocked)
            {
                if( UI_InventoryDisplay.IsDraggingItem())
                {
                    UI_InventoryDisplay.ForceReleaseDraggedItem();
                }

                SetUnlocked();
                for (int i = 0; i < planters.Length; i++)
                {
                    planters[i].SetChallengeCompleted();
                }

                // Each planter runs the whole sequence in order: synchronous entries are awaited
                // before the next one starts, while asynchronous ones are started and left
                // running.
                if (aolSequencePerPlanter.Length > 0)
                {
                    foreach (GamePiece_Planter planter in planters)
                    {
                        for (int i = 0; i < aolSequencePerPlanter.Length; ++i)
                        {
                            // Run AOL.
                            if (aolSequencePerPlanter[i].actionList != null)
                            {
                                if (aolSequencePerPlanter[i].runAsyncronously)
                                {
                                    ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
                                }
                                else
                                {
                                    yield return ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
                                }
                            }
                        }
                    }
                }

                // This fires only after every synchronous per-planter sequence has finished;
                // asynchronous ones may still be playing.
                if (targetAOLExecutor)
                {
                    targetAOLExecutor.Execute();
                }
            }
        }
    }
}
