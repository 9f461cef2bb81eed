using System;

/// <summary>
/// Holds when the save value under saveKey (0 if unset) equals value, or differs from it when
/// invert is set. Checked by ActionObjectEngine.CheckConditions.
/// </summary>
[Serializable]
public class ActionObjectCondition
{
	public string saveKey;
	public int value = 1;
	public bool invert;
}
