using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen colour fades shown on one overlay image (on the LoadingTransitionCamera prefab).
/// The strongest running fade sets the overlay colour and alpha.
/// </summary>
public class ScreenFadeManager : MonoBehaviour
{
    // A duration of this or more holds the fade until StopAllScreenFade.
    const float HOLD = 999f;

    public Image fadeImage;

    List<ScreenFadeParms> fades = new List<ScreenFadeParms>();
    List<float> times = new List<float>();

    public void AddScreenFade(ScreenFadeParms parms)
    {
        fades.Add(parms);
        times.Add(0f);
        Apply();
    }

    public void StopAllScreenFade()
    {
        fades.Clear();
        times.Clear();
        Apply();
    }

    void Update()
    {
        for (int i = 0; i < times.Count; i++)
        {
            times[i] += Time.deltaTime;
        }
        Apply();
    }

    // Drops finished fades and shows the strongest one left.
    void Apply()
    {
        Color shown = Color.clear;
        for (int i = fades.Count - 1; i >= 0; i--)
        {
            float a = Alpha(fades[i], times[i]);
            if (a < 0f)
            {
                fades.RemoveAt(i);
                times.RemoveAt(i);
            }
            else if (a * fades[i].color.a >= shown.a)
            {
                shown = fades[i].color;
                shown.a *= a;
            }
        }
        fadeImage.color = shown;
        fadeImage.enabled = shown.a > 0f;
    }

    // 0..1 while the fade runs, -1 once it is over.
    static float Alpha(ScreenFadeParms f, float t)
    {
        if (t < f.blendInTime)
        {
            return t / f.blendInTime;
        }
        t -= f.blendInTime;
        if (f.duration >= HOLD || t < f.duration)
        {
            return 1f;
        }
        t -= f.duration;
        return t < f.blendOutTime ? 1f - t / f.blendOutTime : -1f;
    }
}
