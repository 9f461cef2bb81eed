using UnityEngine;

/// <summary>
/// A "!" hint marker of the meta world. It is shown only while the arrows are interactive.
/// </summary>
public class ExclamationPoint : MonoBehaviour
{
	void Awake()
	{
		GlobalSceneState.GetInstance().m_AllExclamationPoints.Add(this);
	}

	void OnDestroy()
	{
		if (GlobalSceneState.HasInstance())
		{
			GlobalSceneState.GetInstance().m_AllExclamationPoints.Remove(this);
		}
	}

	public static void NotifyArrowsInteractive(bool interactive)
	{
		foreach (ExclamationPoint point in GlobalSceneState.GetInstance().m_AllExclamationPoints)
		{
			foreach (Renderer r in point.GetComponentsInChildren<Renderer>(true))
			{
				r.enabled = interactive;
			}
		}
	}
}
