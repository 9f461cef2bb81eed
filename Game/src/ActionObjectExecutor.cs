using UnityEngine;

/// <summary>
/// Runs its action lists on Execute and records that in the save under "scene + name + -1";
/// RestoreFromSave reapplies their end state on load.
/// </summary>
public class ActionObjectExecutor : MonoBehaviour
{
	public ActionListParameterPair[] actionLists = new ActionListParameterPair[0];

	string SaveKey()
	{
		return gameObject.scene.name + gameObject.name + "-1";
	}

	public void Execute()
	{
		SaveGame.SetInt(SaveKey(), 1, true);
		ActionObjectEngine engine = ActionObjectEngine.Instance();
		engine.StartCoroutine(engine.ExecuteAOLListWithParameters(actionLists, this, null));
	}

	public bool IsUnlocked()
	{
		return SaveGame.GetInt(SaveKey(), 0) == 1;
	}

	public void Relock()
	{
		SaveGame.SetInt(SaveKey(), 0, true);
	}

	/// <summary>
	/// force restores even when this executor's own record is missing, e.g. when the unlock that
	/// runs it was saved first.
	/// </summary>
	public void RestoreFromSave(bool force = false)
	{
		if (force || IsUnlocked())
		{
			ActionObjectEngine.Instance().ExecuteAOLSaveRestore(actionLists, this, false);
		}
	}
}
