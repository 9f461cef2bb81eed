using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Debug-build overlay that UIManager adds to the main camera (Alt+D): version, game state,
/// active scene, time scale and frame rate.
/// </summary>
public class DebugScreen : MonoBehaviour
{
    int frames;
    float since;
    float fps;

    void Update()
    {
        // Real time, so the rate still shows while paused.
        frames++;
        float now = Time.realtimeSinceStartup;
        if (now - since >= 1f)
        {
            fps = frames / (now - since);
            frames = 0;
            since = now;
        }
    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 10, 320, 200));
        GUILayout.Label("Version: " + GameVersion.GetVersionString());
        GUILayout.Label("State: " + GardenGame.Instance().mGameState);
        GUILayout.Label("Scene: " + SceneManager.GetActiveScene().name);
        GUILayout.Label("Time scale: " + Time.timeScale);
        GUILayout.Label("FPS: " + Mathf.RoundToInt(fps));
        if (GUILayout.Button("Close debug screen"))
        {
            Destroy(this);
        }
        GUILayout.EndArea();
    }
}
