using System.Collections;
using UnityEngine;

public static class EffectsUtilities
{
    /// <summary>
    /// Moves target from 'from' to 'to' over duration, then calls onDone with the target's object.
    /// </summary>
    public static IEnumerator InterpolateObjectPos(Vector3 from, Vector3 to, Transform target, float duration, BoardHandler.FinishedMoveDelegate onDone)
    {
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            if (!target)
                yield break;
            target.position = Vector3.Lerp(from, to, Mathf.Clamp01(time / duration));
            yield return null;
        }
        target.position = to;
        if (onDone != null)
            onDone(target.gameObject);
    }
}
