using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent host that runs action lists (AOLs) as coroutines, so they outlive the objects that
/// start them.
/// </summary>
public class ActionObjectEngine : MonoBehaviour
{
	static ActionObjectEngine instance;

	/// <summary>
	/// Lists started here that have not finished yet.
	/// </summary>
	public static int globalAOLListsRunning;

	// "list (owner)" for each running list, shown by AOLDebugManager.
	public List<string> runningLists = new List<string>();

	public static ActionObjectEngine Instance()
	{
		if (!instance)
		{
			instance = FindObjectOfType<ActionObjectEngine>();
			if (!instance)
			{
				instance = new GameObject("ActionObjectEngine").AddComponent<ActionObjectEngine>();
			}
			DontDestroyOnLoad(instance.gameObject);
		}
		return instance;
	}

	void OnDestroy()
	{
		// The running lists die with their host.
		if (instance == this)
		{
			globalAOLListsRunning = 0;
		}
	}

	public Coroutine ExecuteAOL(ActionObjectList list, MonoBehaviour owner, List<ActionObjectParameter> optionalParameters = null, Action onFinished = null)
	{
		return StartCoroutine(RunList(list, owner, optionalParameters, onFinished));
	}

	IEnumerator RunList(ActionObjectList list, MonoBehaviour owner, List<ActionObjectParameter> parms, Action onFinished)
	{
		string entry = (list ? list.name : "none") + " (" + (owner ? owner.name : "no owner") + ")";
		globalAOLListsRunning++;
		runningLists.Add(entry);
		if (list)
		{
			foreach (ActionObject step in list.actions)
			{
				IEnumerator e = step.Run(owner, parms, false);
				while (e.MoveNext())
				{
					yield return e.Current;
				}
			}
		}
		runningLists.Remove(entry);
		globalAOLListsRunning--;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// Runs, one after another, the lists linked to the event; null when none is.
	/// </summary>
	public Coroutine ExecuteAOLForGameplayEvent(GameplayEventType type, GameplayEventActionLink[] links, ScriptObjectBase owner, string customEventName)
	{
		List<ActionObjectList> lists = new List<ActionObjectList>();
		foreach (GameplayEventActionLink link in links)
		{
			if (link.eventType == type && link.actionList && (string.IsNullOrEmpty(link.customEventName) || link.customEventName == customEventName))
			{
				lists.Add(link.actionList);
			}
		}
		return lists.Count > 0 ? StartCoroutine(RunLists(lists, owner)) : null;
	}

	IEnumerator RunLists(List<ActionObjectList> lists, MonoBehaviour owner)
	{
		foreach (ActionObjectList list in lists)
		{
			yield return ExecuteAOL(list, owner);
		}
	}

	/// <summary>
	/// Reapplies the end state of the sequence at once, or with animate runs it as usual.
	/// </summary>
	public void ExecuteAOLSaveRestore(ActionListParameterPair[] seq, MonoBehaviour owner, bool animate)
	{
		if (animate)
		{
			StartCoroutine(ExecuteAOLListWithParameters(seq, owner, null));
			return;
		}
		foreach (ActionListParameterPair pair in seq)
		{
			if (pair.actionList)
			{
				foreach (ActionObject step in pair.actionList.actions)
				{
					IEnumerator e = step.Run(owner, pair.optionalParameters, true);
					while (e.MoveNext())
					{
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs each list with its own parameters followed by extra, waiting for those not marked
	/// asynchronous.
	/// </summary>
	public IEnumerator ExecuteAOLListWithParameters(ActionListParameterPair[] seq, MonoBehaviour owner, List<ActionObjectParameter> extra)
	{
		foreach (ActionListParameterPair pair in seq)
		{
			if (pair.actionList)
			{
				List<ActionObjectParameter> parms = new List<ActionObjectParameter>();
				if (pair.optionalParameters != null)
				{
					parms.AddRange(pair.optionalParameters);
				}
				if (extra != null)
				{
					parms.AddRange(extra);
				}
				Coroutine co = ExecuteAOL(pair.actionList, owner, parms);
				if (!pair.runAsyncronously)
				{
					yield return co;
				}
			}
		}
	}

	/// <summary>
	/// True when every condition holds (also for none).
	/// </summary>
	public static bool CheckConditions(ActionObjectCondition[] conds, MonoBehaviour owner)
	{
		if (conds != null)
		{
			foreach (ActionObjectCondition c in conds)
			{
				if ((SaveGame.GetInt(c.saveKey, 0) == c.value) == c.invert)
				{
					return false;
				}
			}
		}
		return true;
	}
}
