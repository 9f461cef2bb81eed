/*
 * Hands a camera override to MetaWorldCamera, looking at a target transform or at this object.
 * While that override runs, its own collider is switched off so it can't fire again, and the end
 * callback switches it back on. The override is ended explicitly or whenever the component is
 * disabled. It can also drop a short-lived hint prefab on a random empty gem slot among the linked
 * planters.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraOverrideTrigger : MonoBehaviour {

	public Transform targetTransform;

	public bool showInventoryScreen = true;

	public CameraOverrideParms overrideParms = new CameraOverrideParms
	{
		overrideTime = 0f,
		blendInTime = 1f,
		blendOutTime = 1f,
		overrideID = null,
		rotationOffset = Vector3.zero,
		FOVOverride = 0.0f,
		distanceOverride = 15.0f,
		activateCinematicMode = false,
		doFadeInsteadOfMove = false,
		priority = 0
	};
 
	public PlanterCollectionUnlock mPlanters;
	public SpriteRenderer mHintImage;
	/// <summary>
	/// Cached in OnEnable; it stays null when the object has no Collider, and every use checks for
	/// that.
	/// </summary>
	Collider myCollider;

	void OnEnable()
	{
		myCollider = GetComponent<Collider>();
	}

	public void DoOverride()
	{
		// Unity's truthiness test on an object reference: an unassigned or destroyed target falls
		// back to this object's own transform.
		Transform transformToLookAt = targetTransform ? targetTransform : transform;
		MetaWorldCamera.Instance().AddCameraOverride(overrideParms, transformToLookAt, OnOverrideEnded, this);
		if (myCollider)
		{
			myCollider.enabled = false;
        }
	}

	void OnOverrideEnded()
	{
		if (myCollider)
		{
			myCollider.enabled = true;
		}
	}

	public void EndOverride()
	{
        // The this != null test uses Unity's destroyed-object comparison, so a destroyed component
        // or a missing camera instance makes this do nothing.
        if (this != null && MetaWorldCamera.Instance())
        {
			MetaWorldCamera.Instance().EndCameraOverride(overrideParms);
        }
	}

	public void SpawnHint(GameObject hintPrefab)
	{
		if(mPlanters == null)
		{
			return;
		}

		List<Transform> slotTransforms = new List<Transform>();
		foreach(GamePiece_Planter currentPlanter in mPlanters.planters)
		{
			for(int i = 0; i < currentPlanter.childSlots.Count; i ++)
			{
				// childPieces and desiredPieceTypes are indexed in step with childSlots; only
				// empty slots wanting a red, blue or yellow gem are candidates.
				if(currentPlanter.childPieces[i] == null)
				{
					if(currentPlanter.desiredPieceTypes[i] == PieceType.Meta_GemRed || currentPlanter.desiredPieceTypes[i] == PieceType.Meta_GemBlue || currentPlanter.desiredPieceTypes[i] == PieceType.Meta_GemYellow)
					{
						slotTransforms.Add(currentPlanter.childSlots[i]);
                    }
				}
			}
		}

		if (slotTransforms.Count == 0)
		{
			return;
		}

		// The integer Random.Range excludes its maximum, so the index is always valid; the hint is
		// parented to the slot and destroyed after 2 seconds.
		int hintIndex = Random.Range(0, slotTransforms.Count);
		GameObject hintObject = Instantiate(hintPrefab, slotTransforms[hintIndex].position, slotTransforms[hintIndex].rotation, slotTransforms[hintIndex]);
		Destroy(hintObject, 2f);
	}

	public void OnDisable()
	{
		EndOverride();
	}
}
