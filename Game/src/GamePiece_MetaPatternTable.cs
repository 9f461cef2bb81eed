/*
 * Once touched, the table registers with the pattern manager for matches of its desired pattern
 * and shows its activated child. A match marks the challenge completed, unregisters the callback
 * and runs a two-second camera override on the table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiece_MetaPatternTable : GamePiece
{
    public delegate void OnPatternCompleted(GamePiece_MetaPatternTable table);
    public HexPattern desiredPattern;
    bool completedChallenge;
    public Transform activatedChild;
    bool patternChallengeActive;


    public bool CompletedChallenge()
    {
        return completedChallenge;
    }
    public void OnTouched()
    {
        // Touching the table again while its challenge is active does nothing, so the callback is
        // registered only once per activation.
        if (!patternChallengeActive)
        {
            SetChallengeActive();
        }
    }

    public void SetChallengeActive()
    {
        MetaPatternManager.Instance().RegisterPatternMatchedCallback(OnPatternMatched);
        MetaPatternManager.Instance().NotifyPatternActivated(desiredPattern);
        activatedChild.gameObject.SetActive(true);
        patternChallengeActive = true;
    }

    void OnPatternMatched(HexPattern pattern)
    {
        // Matches of any other pattern are ignored.
        if (pattern == desiredPattern)
        {
            SetChallengeCompleted();
        }
    }

    public void SetChallengeCompleted()
    {
        Debug.Log("Pattern challenge completed!");
        patternChallengeActive = false;
        completedChallenge = true;
        MetaPatternManager.Instance().UnregisterPatterMatchedCallback(OnPatternMatched);
        StartCoroutine(ChallengeCompletedSequence());
    }

    IEnumerator ChallengeCompletedSequence()
    {
        CameraOverrideParms parms = new CameraOverrideParms();
        parms.overrideTime = 2f;
        CameraOverrideInstance inst = MetaWorldCamera.Instance().AddCameraOverride(parms, this.transform, null, null);
        // Waits frame by frame until the override has no time left.
        while (inst.overrideTimeLeft > 0f)
        {
            yield return null;
        }
    }
    void Start()
    {

    }
}
