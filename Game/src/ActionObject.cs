using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One step of an action list. Its target is the object set here, else the object its name (and
/// MoveTo's destination is the object its destinationName) finds among the list's parameters, the owner's named parameters or the
/// global object variables, else the list's owner.
/// </summary>
[Serializable]
public class ActionObject
{
	public enum Kind { SetActive, Unlock, SetSaveInt, MoveTo, Wait, CameraOverride, Destroy, ShowText, ShowUnlock }

	public Kind kind;
	public Object target;
	public string targetName;
	public string destinationName;
	public bool active = true;	// SetActive
	public float seconds;	// Wait, MoveTo
	public string text;	// SetSaveInt key, ShowText term, ShowUnlock header term
	public string argument;	// ShowUnlock content term
	public string description;	// ShowUnlock description term
	public int value = 1;	// SetSaveInt
	public CameraOverrideParms cameraParms = new CameraOverrideParms();	// CameraOverride, looking at the target
	public ActionObjectCondition[] conditions;	// the step is skipped unless they hold

	/// <summary>
	/// With instant (a save restore) only the steps that leave a lasting state apply, at once; waits,
	/// messages and camera moves are skipped.
	/// </summary>
	public IEnumerator Run(MonoBehaviour owner, List<ActionObjectParameter> parms, bool instant)
	{
		if (!ActionObjectEngine.CheckConditions(conditions, owner))
		{
			yield break;
		}
		GameObject go = Find(target, targetName, owner, parms);
		switch (kind)
		{
			case Kind.SetActive:
				go.SetActive(active);
				break;
			case Kind.Unlock:
				UnlockableWorldObject unlockable = go.GetComponent<UnlockableWorldObject>();
				if (unlockable)
				{
					if (!unlockable.GetUnlocked())
					{
						unlockable.SetUnlocked();
					}
					unlockable.RestoreFromSave();
				}
				NavNode node = go.GetComponent<NavNode>();
				if (node)
				{
					node.DoUnlock(instant);
				}
				break;
			case Kind.SetSaveInt:
				SaveGame.SetInt(text, value, true);
				break;
			case Kind.MoveTo:
				Vector3 from = go.transform.position;
				Transform to = Find(null, destinationName, owner, parms).transform;
				for (float t = 0f; !instant && t < seconds; t += Time.deltaTime)
				{
					go.transform.position = Vector3.Lerp(from, to.position, t / seconds);
					yield return null;
				}
				go.transform.position = to.position;
				break;
		}
		if (instant)
		{
			yield break;
		}
		switch (kind)
		{
			case Kind.Wait:
				yield return new WaitForSeconds(seconds);
				break;
			case Kind.Destroy:
				// A piece leaves its grid (a creature digging or flying away); anything else is destroyed.
				GamePiece piece = go.GetComponent<GamePiece>();
				if (piece && piece.myGrid)
					piece.myGrid.DestroyGridObject(go);
				else
					Object.Destroy(go);
				break;
			case Kind.ShowText:
				UIManager.Instance().screen_TextOverlay.EnableWithText(LocalizationManager.GetTermTranslation(text));
				break;
			case Kind.ShowUnlock:
				// The overlay shows a copy of the target.
				UIManager.Instance().screen_UnlockOverlay.EnableWithTextAndPrefab(LocalizationManager.GetTermTranslation(text),
					LocalizationManager.GetTermTranslation(argument), LocalizationManager.GetTermTranslation(description), go);
				break;
			case Kind.CameraOverride:
				// Waits for the end, or only for the blend-out to start when the parms say so.
				CameraOverrideInstance o = MetaWorldCamera.Instance().AddCameraOverride(cameraParms, go.transform);
				while (!o.finishedOverride && !(cameraParms.asyncrounousBlendOut && o.overrideTimeLeft == CameraOverrideInstance.MAGIC_OVERRIDE_ENDED_NUM))
				{
					yield return null;
				}
				break;
		}
	}

	static GameObject Find(Object obj, string name, MonoBehaviour owner, List<ActionObjectParameter> parms)
	{
		if (!obj && !string.IsNullOrEmpty(name))
		{
			if (parms != null)
			{
				ActionObjectParameter p = parms.Find(x => x.name == name);
				obj = p != null ? p.parm : null;
			}
			ScriptObjectBase named = owner as ScriptObjectBase;
			if (!obj && named)
			{
				obj = named.GetNamedParameter(name);
			}
			if (!obj)
			{
				obj = GlobalObjectVariables.GetGameVariable(name);
			}
		}
		else if (!obj && owner)
		{
			obj = owner;
		}
		Component c = obj as Component;
		return c ? c.gameObject : obj as GameObject;
	}
}
