using System.Collections.Generic;
using UnityEngine;

//For now, this is only a store of static information about whether we're in "cinematic" mode or not.
// Cinematic mode singnifies when the game handlers are unavailable to interact with, using the UI,
// and their buttons, inputs are hidden.  This basically means that you're in a big cutscene where you
// will be unable to continue to call the UI until your scene completes.
public class CinematicMode : MonoBehaviour
{
	/// <summary>
	/// A nesting count. Cinematic mode stays active until every SetActive(true) has been matched by
	/// a SetActive(false).
	/// </summary>
	private static int activeCount = 0;

	static bool hudHidden = false;
	static bool thoughtBubbleHidden = false;

	public static bool IsActive { get { return activeCount > 0; } }
	public static bool IsActiveHUDHidden { get { return activeCount > 0 && hudHidden; } }
	public static bool IsActiveBubbleHidden { get { return activeCount > 0 && thoughtBubbleHidden; } }

	// This is intended to prevent drift over time if something goes wrong. Call it when transitioning
	// Between scenes to clean up
	public static void StaticReset()
	{
		activeCount = 0;
		// The count is zero here, so all three IsActive properties read false whatever these flags
		// hold.
		thoughtBubbleHidden = true;
		hudHidden = false;
	}

	public static void SetActive(bool active, bool hideHUD = true, bool hideBubble = true)
	{
		if (active)
		{
			activeCount ++;
		}
		else
		{
			// Extra deactivations clamp at zero instead of going negative.
			activeCount = Mathf.Max(0, activeCount - 1);
		}

		if (active)
		{
			// The hide flags always take the values from the latest activation, even when nested.
			hudHidden = hideHUD;
			thoughtBubbleHidden = hideBubble;
			SetActive_Internal(true, hideHUD);
		}
		else
		{
			// therer are scenarios in current meta world code where a single (?) cinematic sequence asks
			// for multiple overrides to off each frame.  For now, the shutoff is delayed so that a
			// deactivate followed by a new activate does not flicker the UI.
			GardenGame.Instance().StartCoroutine(DelayedDeactivate());
		}
	}

	private static void SetActive_Internal(bool active, bool hideHUD)
	{
		UIManager.Instance().SetCinematicModeActive(active, hideHUD);

		// Let every game board point of interest refresh its play button for the new state.
		PointOfInterest_GameBoard[] pois = FindObjectsOfType<PointOfInterest_GameBoard>();
		foreach (var boardPOI in pois)
		{
			boardPOI.UpdatePlayButtonVisibility();
		}

		foreach (NavNode node in GlobalSceneState.GetInstance().m_AllNavNodes)
		{
			node.NotifyCinematicMode(active);
		}

		if (active)
		{
			MetaWorldCamera.Instance().DeactivateAllOverrideTriggers();
		}
	}

	private static System.Collections.IEnumerator DelayedDeactivate()
	{
		yield return null;
		yield return null;
		// After two frames, the count is checked again. An activation in between cancels the
		// shutoff.
		if (activeCount <= 0)
		{
			SetActive_Internal(false, false);
		}
	}
}
