using System;

/// <summary>
/// A named object handed to an action list; its steps can name it instead of holding a reference.
/// </summary>
[Serializable]
public class ActionObjectParameter
{
	public string name;
	public UnityEngine.Object parm;
}
