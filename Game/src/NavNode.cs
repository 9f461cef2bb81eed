using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stop of the meta world camera. Its connections lead to other nodes and are shown by their
/// MetaArrows; its points of interest have focus while the camera stands here. Saved under
/// "scene + name": 1 = unlocked, 2 = visited.
/// </summary>
public class NavNode : MonoBehaviour
{
	public bool unlockedByDefault;
	public List<NavNodeConnection> connections = new List<NavNodeConnection>();
	public List<PointOfInterest> pointsOfInterest = new List<PointOfInterest>();

	bool cinematic;

	void Awake()
	{
		GlobalSceneState.GetInstance().m_AllNavNodes.Add(this);
	}

	void OnDestroy()
	{
		if (GlobalSceneState.HasInstance())
		{
			GlobalSceneState.GetInstance().m_AllNavNodes.Remove(this);
		}
	}

	void Start()
	{
		foreach (NavNodeConnection c in connections)
		{
			c.from = this;
			if (c.arrow)
			{
				c.arrow.Init(c);
			}
		}
		RefreshArrows();
	}

	string SaveKey()
	{
		return gameObject.scene.name + name;
	}

	public bool IsUnlocked()
	{
		return unlockedByDefault || SaveGame.unlockAllNodes || SaveGame.GetInt(SaveKey(), 0) > 0;
	}

	public bool IsVisited()
	{
		return SaveGame.GetInt(SaveKey(), 0) > 1;
	}

	// Called by the camera on arrival.
	public void SetVisited()
	{
		SaveGame.SetInt(SaveKey(), 2, true);
		RefreshAll();
	}

	/// <summary>
	/// Unlocks the node so the arrows to it show; unless instant, those arrows play their unlock.
	/// </summary>
	public void DoUnlock(bool instant)
	{
		if (SaveGame.GetInt(SaveKey(), 0) < 1)
		{
			SaveGame.SetInt(SaveKey(), 1, true);
		}
		RefreshAll();
		if (!instant)
		{
			foreach (NavNode node in GlobalSceneState.GetInstance().m_AllNavNodes)
			{
				foreach (NavNodeConnection c in node.connections)
				{
					if (c.to == this && c.arrow)
					{
						c.arrow.DoUnlock();
					}
				}
			}
		}
	}

	/// <summary>
	/// The arrows hide while a cinematic runs.
	/// </summary>
	public void NotifyCinematicMode(bool active)
	{
		cinematic = active;
		RefreshArrows();
	}

	public static void RefreshAll()
	{
		foreach (NavNode node in GlobalSceneState.GetInstance().m_AllNavNodes)
		{
			node.RefreshArrows();
		}
	}

	void RefreshArrows()
	{
		MetaWorldCamera cam = MetaWorldCamera.Instance();
		foreach (NavNodeConnection c in connections)
		{
			if (c.arrow)
			{
				MetaArrow.ArrowState state = MetaArrow.ArrowState.LockedAndHidden;
				if (!cinematic && IsUnlocked() && c.to.IsUnlocked())
				{
					if (!cam || cam.targetNode != this)
						state = MetaArrow.ArrowState.NotCurrentNode;
					else
						state = c.to.IsVisited() ? MetaArrow.ArrowState.Unlocked_Completed : MetaArrow.ArrowState.Unlocked_NotCompleted;
				}
				c.arrow.SetState(state, false);
			}
		}
	}
}
