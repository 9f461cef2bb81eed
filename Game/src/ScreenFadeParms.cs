using UnityEngine;

/// <summary>
/// One full-screen fade: blends in to color, holds for duration (999 holds until
/// StopAllScreenFade), then blends out. Times are in seconds.
/// </summary>
[System.Serializable]
public class ScreenFadeParms
{
    public Color color;
    public float blendInTime;
    public float blendOutTime;
    public float duration;
}
