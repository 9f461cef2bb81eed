using UnityEngine;
using System;

[System.Serializable]
public class CameraOverrideParms  {
	public float overrideTime;
	public float blendInTime;
	public float blendOutTime;
	public string overrideID;
	public bool orientToTargetTransform;
	public Vector3 rotationOffset;
	public Vector2 cameraSpaceOffset = Vector2.zero;
	public float FOVOverride;
	public float distanceOverride;
	public bool doFadeInsteadOfMove;
	public bool activateCinematicMode = true;
	public Color fadeColor = Color.black;
	/// <summary>
	/// Presumably orders competing overrides. The rule isn't in these types.
	/// </summary>
	public int priority;


	[Tooltip("If true, action object lists that are waiting for this override to end, will continue when blend-out motion starts.")]
	public bool asyncrounousBlendOut = true;
}

[System.Serializable]
public class CameraOverrideInstance {
	/// <summary>
	/// Sentinel marking an override that has ended.
	/// </summary>
	public static int MAGIC_OVERRIDE_ENDED_NUM = -999;

	public float blendInTimeLeft;
	public float blendOutTimeLeft;
	public float overrideTimeLeft;
	public bool isBlendingInOrOut;
	public CameraOverrideParms parms;
	public Transform targetTransform;
	public Vector3 targetLocation;
	public bool heldAFrame; //Overrides tagged "permanent" will persist for the next entire frame.

	//Recording our start location is only done for fade-in animation - used to pop back
	//to original position after fade out:
	public Vector3 startLocation;
	public Quaternion startRotation;
	public float startFOV;
	public Vector3 startCameraSpaceOffset;

	public bool finishedOverride;
	public Action onOverrideFinished;


	public CameraOverrideTrigger triggerOwner;
}
