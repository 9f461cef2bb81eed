using System;

/// <summary>
/// Runs actionList when a piece gets eventType. A customEventName, when set, must also match the
/// event's name.
/// </summary>
[Serializable]
public class GameplayEventActionLink
{
	public GameplayEventType eventType;
	public string customEventName;
	public ActionObjectList actionList;
}
