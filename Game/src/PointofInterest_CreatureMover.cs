/*
 * Moves a GuideCreature to this point when it gains focus. This happens only if the creature is
 * set, unlocked, and creatureMoveConditions pass. The movement action list runs only when the
 * creature is a unit or more away, and the arrival list runs after it finishes. Both lists get the
 * creature and this object as parameters. On losing focus, the creature's own focus is dropped
 * only if it is standing here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PointofInterest_CreatureMover : PointOfInterest
{
	public ActionObjectCondition[] creatureMoveConditions;
	public GuideCreature creatureToMove;

	[Tooltip("This sequence will trigger *only* if the creature wasn't at this point. Will automatically pass 'creature' and 'creatureTarget' in as parameters, using specified creature and this object as a target.")]
	public ActionListParameterPair[] movementAOLSequence;

	[Tooltip("This sequence will trigger after the movementAOL finishes, or immediately if the creature is already here")]
	public ActionListParameterPair[] arrivalAOLSequence;

	public override void OnGainedFocus()
	{
		base.OnGainedFocus();
		Activate();
	}

	public override void OnLostFocus()
	{
		Deactivate();
	}

	private void Activate()
	{
		if (creatureToMove != null && creatureToMove.IsUnlocked() && ActionObjectEngine.CheckConditions(creatureMoveConditions, this))
		{
			// The coroutine runs on the ActionObjectEngine instance rather than on this component,
			// so disabling this object does not stop it.
			ActionObjectEngine.Instance().StartCoroutine(DoCameraArrivalSequence());
		}
	}

	private void Deactivate()
	{
		if(creatureToMove && CreatureIsHere())
		{
			creatureToMove.OnLostFocus();
		}
	}

	IEnumerator DoCameraArrivalSequence()
	{
		List<ActionObjectParameter> dynamicParm = new List<ActionObjectParameter>(1);
		dynamicParm.Add(new ActionObjectParameter() {
			name = "creature",
			parm = creatureToMove.gameObject
		});

		dynamicParm.Add(new ActionObjectParameter() {
			name = "creatureTarget",
			parm = this.gameObject
		});

		// Position is checked once, before the lists start. The yield waits for the whole movement
		// list before the arrival list begins.
		if(!CreatureIsHere())
		{
			yield return ActionObjectEngine.Instance().StartCoroutine(ActionObjectEngine.Instance().ExecuteAOLListWithParameters(movementAOLSequence, this, dynamicParm));
		}

		yield return ActionObjectEngine.Instance().StartCoroutine(ActionObjectEngine.Instance().ExecuteAOLListWithParameters(arrivalAOLSequence, this, dynamicParm));
	}

	private bool CreatureIsHere()
	{
		if (creatureToMove)
		{
			// The creature is here when it is under one world unit away. For example, 0.6 apart
			// counts as here, while exactly 1.0 apart does not.
			return (creatureToMove.transform.position - this.transform.position).magnitude < 1f;
		}
		return false;
	}
}
