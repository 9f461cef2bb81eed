using UnityEngine;

/// <summary>
/// Debug overlay (Shift+A in debug builds) listing the running action lists.
/// </summary>
public class AOLDebugManager : MonoBehaviour
{
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(10, 10, 500, 600));
		GUILayout.Label("Action lists running: " + ActionObjectEngine.globalAOLListsRunning + ", piece actions running: " + GamePiece.AnyGamePieceRunningActionObject());
		foreach (string entry in ActionObjectEngine.Instance().runningLists)
		{
			GUILayout.Label(entry);
		}
		if (GUILayout.Button("Close"))
		{
			Destroy(gameObject);
		}
		GUILayout.EndArea();
	}
}
