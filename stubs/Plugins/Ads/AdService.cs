// Stand-in for the video ad service: every ad plays for AdLength seconds of real time and finishes.
using System;
using System.Collections;
using UnityEngine;

namespace Ads
{
    public static class AdService
    {
        /// <summary>How long an ad "plays", in real-time seconds counted on the engine's frames.</summary>
        public const float AdLength = 3f;

        class Runner : MonoBehaviour { }
        static Runner runner;

        /// <summary>Logs the start, then after AdLength calls back (true, "") as shown and finished.</summary>
        public static void Show(string placement, Action<bool, string> onFinished)
        {
            if (runner == null)
            {
                var go = new GameObject("[Ads]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            runner.StartCoroutine(Play(placement, onFinished));
        }

        static IEnumerator Play(string placement, Action<bool, string> onFinished)
        {
            Debug.Log("Ad started: " + placement);
            yield return new WaitForSecondsRealtime(AdLength);
            Debug.Log("Ad finished: " + placement);
            if (onFinished != null) onFinished(true, string.Empty);
        }
    }
}
