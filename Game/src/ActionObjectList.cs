using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An authored action list (AOL): steps run one after another by ActionObjectEngine.
/// </summary>
public class ActionObjectList : ScriptableObject
{
	public List<ActionObject> actions = new List<ActionObject>();
}
