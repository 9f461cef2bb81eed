using System;
using System.Collections.Generic;

/// <summary>
/// One entry of an action list sequence: the list, its parameters, and whether the sequence goes
/// on without waiting for it.
/// </summary>
[Serializable]
public class ActionListParameterPair
{
	public ActionObjectList actionList;
	public bool runAsyncronously;
	public List<ActionObjectParameter> optionalParameters = new List<ActionObjectParameter>();
}
