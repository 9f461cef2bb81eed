/*
 * Counts frames and, each time more than one real-time second has passed, shows that count as FPS
 * at four times scale.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    private int frames;
    private float lastMeasureTime;
    private float fpsLastSecond;

    void Update()
    {
        ++frames;
        if (Time.realtimeSinceStartup - lastMeasureTime > 1.0f)
        {
            // lastMeasureTime starts at 0, so the first reading covers everything since startup.
            fpsLastSecond = frames;
            lastMeasureTime = Time.realtimeSinceStartup;
            frames = 0;
        }
    }

    void OnGUI()
    {
        GUI.color = Color.white;
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(4, 4, 4));

        GUILayout.BeginArea(new Rect(10, 10, 250, 55));
        GUILayout.Label(fpsLastSecond + " FPS");
        GUILayout.EndArea();
    }
}
