using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The meta world's camera rig. It travels to its target NavNode, looking along the node's forward
/// axis at the node from defaultDistance, and blends camera overrides on top of that. The rig's
/// transform moves; myCamera (on it or a child) takes the field of view. A click on a
/// CameraOverrideTrigger's collider zooms into that trigger.
/// </summary>
public class MetaWorldCamera : MonoBehaviour
{
	static MetaWorldCamera instance;

	public Camera myCamera;
	public NavNode targetNode;
	public float defaultDistance = 20f;
	public float travelTime = 1.5f;
	// The world blur behind overlay screens.
	public Behaviour blurEffect;

	public event Action<CameraOverrideInstance> OnCameraOverrideStarted;
	public event Action<CameraOverrideInstance> OnCameraOverrideBlendOutStart;
	public event Action onCameraMoved;

	// Sorted by priority; among equal priorities the newest comes last and wins.
	List<CameraOverrideInstance> overrides = new List<CameraOverrideInstance>();
	float travel = 1f, defaultFOV, fromFOV, baseFOV;
	Vector3 fromPos, basePos;
	Quaternion fromRot, baseRot;
	bool arrived;

	static float ENDED { get { return CameraOverrideInstance.MAGIC_OVERRIDE_ENDED_NUM; } }

	public static MetaWorldCamera Instance()
	{
		return instance;
	}

	public CameraOverrideTrigger ActiveCameraTrigger
	{
		get
		{
			CameraOverrideInstance o = GetActiveOverride();
			return o != null ? o.triggerOwner : null;
		}
	}

	public bool IsDoingBlend
	{
		get { return overrides.Exists(o => o.isBlendingInOrOut); }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void Start()
	{
		if (!myCamera)
		{
			myCamera = GetComponentInChildren<Camera>();
		}
		defaultFOV = baseFOV = myCamera.fieldOfView;
		basePos = transform.position;
		baseRot = transform.rotation;
	}

	public void AssignNewTargetNode(NavNodeConnection connection)
	{
		SetTargetNode(connection.from == targetNode ? connection.to : connection.from);
	}

	/// <summary>
	/// Travels to node. The old node's points of interest lose focus now, the new node's gain it on
	/// arrival.
	/// </summary>
	public void SetTargetNode(NavNode node)
	{
		if (node == targetNode)
		{
			return;
		}
		if (arrived && targetNode)
		{
			targetNode.pointsOfInterest.ForEach(p => p.OnLostFocus());
		}
		targetNode = node;
		arrived = false;
		travel = 0f;
		fromPos = basePos;
		fromRot = baseRot;
		fromFOV = baseFOV;
		NavNode.RefreshAll();
		if (onCameraMoved != null)
		{
			onCameraMoved();
		}
	}

	public CameraOverrideInstance AddCameraOverride(CameraOverrideParms parms, Transform target, Action onFinished = null, CameraOverrideTrigger owner = null)
	{
		CameraOverrideInstance active = GetActiveOverride();
		CameraOverrideInstance o = new CameraOverrideInstance
		{
			parms = parms,
			targetTransform = target,
			targetLocation = target ? target.position : transform.position,
			blendInTimeLeft = parms.blendInTime,
			blendOutTimeLeft = parms.blendOutTime,
			overrideTimeLeft = parms.overrideTime,
			isBlendingInOrOut = parms.blendInTime > 0f,
			startLocation = transform.position,
			startRotation = transform.rotation,
			startFOV = myCamera.fieldOfView,
			startCameraSpaceOffset = active != null ? (Vector3)active.parms.cameraSpaceOffset : Vector3.zero,
			onOverrideFinished = onFinished,
			triggerOwner = owner
		};
		// Before the override is listed, as cinematic mode ends the trigger overrides.
		if (parms.activateCinematicMode)
		{
			CinematicMode.SetActive(true);
		}
		int i = overrides.Count;
		while (i > 0 && overrides[i - 1].parms.priority > parms.priority)
		{
			i--;
		}
		overrides.Insert(i, o);
		if (parms.doFadeInsteadOfMove)
		{
			Fade(parms, parms.blendInTime);
		}
		if (OnCameraOverrideStarted != null)
		{
			OnCameraOverrideStarted(o);
		}
		return o;
	}

	/// <summary>
	/// The top override that is not ending, or null.
	/// </summary>
	public CameraOverrideInstance GetActiveOverride()
	{
		return overrides.FindLast(o => o.overrideTimeLeft != ENDED);
	}

	public void EndCameraOverride(CameraOverrideParms parms)
	{
		EndWhere(o => o.parms == parms);
	}

	public void EndCameraOverrideByID(string id)
	{
		EndWhere(o => o.parms.overrideID == id);
	}

	public void DeactivateAllOverrideTriggers()
	{
		EndWhere(o => o.triggerOwner);
	}

	public void ExitCameraTrigger()
	{
		CameraOverrideTrigger trigger = ActiveCameraTrigger;
		if (trigger)
		{
			trigger.EndOverride();
		}
	}

	public void EnableBlur(bool enable)
	{
		if (blurEffect)
		{
			blurEffect.enabled = enable;
		}
	}

	void EndWhere(Predicate<CameraOverrideInstance> match)
	{
		overrides.FindAll(match).ForEach(End);
	}

	// Starts the blend-out, from wherever the blend-in got to.
	void End(CameraOverrideInstance o)
	{
		if (o.overrideTimeLeft == ENDED)
		{
			return;
		}
		CameraOverrideParms p = o.parms;
		o.blendOutTimeLeft = p.blendOutTime * (p.blendInTime > 0f ? 1f - o.blendInTimeLeft / p.blendInTime : 1f);
		o.overrideTimeLeft = ENDED;
		o.isBlendingInOrOut = true;
		if (p.doFadeInsteadOfMove)
		{
			Fade(p, p.blendOutTime);
		}
		if (OnCameraOverrideBlendOutStart != null)
		{
			OnCameraOverrideBlendOutStart(o);
		}
	}

	// A fade-instead-of-move override cuts at the middle of a fade to its colour.
	void Fade(CameraOverrideParms p, float time)
	{
		GameObject fader = (GameObject)Instantiate(Resources.Load("Prefabs/LoadingTransitionCamera"));
		fader.GetComponent<ScreenFadeManager>().AddScreenFade(new ScreenFadeParms() { color = p.fadeColor, blendInTime = time / 2f, blendOutTime = time / 2f, duration = 0f });
		Destroy(fader, time + 0.1f);
	}

	void Update()
	{
		float dt = Time.deltaTime;
		// Trigger zones are clicked in the meta world, while it takes input and no override runs.
		if (Input.GetMouseButtonUp(0) && GardenGame.Instance().mGameState == GameState.Meta && !WorldInteraction.IsNonInteractiveMode && GetActiveOverride() == null)
		{
			RaycastHit hit;
			if (Physics.Raycast(myCamera.ScreenPointToRay(Input.mousePosition), out hit))
			{
				CameraOverrideTrigger trigger = hit.collider.GetComponent<CameraOverrideTrigger>();
				if (trigger)
				{
					trigger.DoOverride();
				}
			}
		}

		if (targetNode)
		{
			Quaternion nodeRot = targetNode.transform.rotation;
			if (!arrived)
			{
				travel = travelTime > 0f ? Mathf.Min(1f, travel + dt / travelTime) : 1f;
			}
			float t = Mathf.SmoothStep(0f, 1f, travel);
			basePos = Vector3.Lerp(fromPos, targetNode.transform.position - nodeRot * Vector3.forward * defaultDistance, t);
			baseRot = Quaternion.Slerp(fromRot, nodeRot, t);
			baseFOV = Mathf.Lerp(fromFOV, defaultFOV, t);
			if (!arrived && travel >= 1f)
			{
				arrived = true;
				targetNode.SetVisited();
				targetNode.pointsOfInterest.ForEach(p => p.OnGainedFocus());
			}
		}

		Vector3 pos = basePos;
		Quaternion rot = baseRot;
		float fov = baseFOV;
		foreach (CameraOverrideInstance o in overrides.ToArray())
		{
			if (Tick(o, dt))
			{
				overrides.Remove(o);
				o.finishedOverride = true;
				o.isBlendingInOrOut = false;
				if (o.parms.activateCinematicMode)
				{
					CinematicMode.SetActive(false);
				}
				if (o.onOverrideFinished != null)
				{
					o.onOverrideFinished();
				}
				continue;
			}
			// Blends in from where the camera was when it started, and out to what lies below it.
			CameraOverrideParms p = o.parms;
			bool blendingIn = o.overrideTimeLeft != ENDED;
			float w = Mathf.Clamp(blendingIn ? (p.blendInTime > 0f ? 1f - o.blendInTimeLeft / p.blendInTime : 1f) : (p.blendOutTime > 0f ? o.blendOutTimeLeft / p.blendOutTime : 0f), 0f, 1f);
			w = p.doFadeInsteadOfMove ? (w < 0.5f ? 0f : 1f) : Mathf.SmoothStep(0f, 1f, w);
			Transform target = o.targetTransform;
			Quaternion r = (p.orientToTargetTransform && target ? target.rotation : baseRot) * Quaternion.Euler(p.rotationOffset);
			Vector3 v = (target ? target.position : o.targetLocation) - r * Vector3.forward * (p.distanceOverride > 0f ? p.distanceOverride : defaultDistance)
				+ r * new Vector3(p.cameraSpaceOffset.x, p.cameraSpaceOffset.y, 0f);
			pos = Vector3.Lerp(blendingIn ? o.startLocation : pos, v, w);
			rot = Quaternion.Slerp(blendingIn ? o.startRotation : rot, r, w);
			fov = Mathf.Lerp(blendingIn ? o.startFOV : fov, p.FOVOverride > 0f ? p.FOVOverride : defaultFOV, w);
		}
		transform.SetPositionAndRotation(pos, rot);
		// The free camera zooms the camera while it flies it.
		if (!CinematicCamera.m_Enabled)
		{
			myCamera.fieldOfView = fov;
		}
	}

	/// <summary>
	/// Counts down one override; true once it has blended out. Every override is held a full frame
	/// before its blend-out advances.
	/// </summary>
	bool Tick(CameraOverrideInstance o, float dt)
	{
		bool held = o.heldAFrame;
		o.heldAFrame = true;
		if (o.overrideTimeLeft == ENDED)
		{
			if (held)
			{
				o.blendOutTimeLeft -= dt;
			}
			return held && o.blendOutTimeLeft <= 0f;
		}
		if (o.blendInTimeLeft > 0f)
		{
			o.blendInTimeLeft = Mathf.Max(0f, o.blendInTimeLeft - dt);
		}
		else if (o.parms.overrideTime > 0f && (o.overrideTimeLeft -= dt) <= 0f)
		{
			End(o);
		}
		// An overrideTime of 0 holds until the override is ended.
		o.isBlendingInOrOut = o.blendInTimeLeft > 0f || o.overrideTimeLeft == ENDED;
		return false;
	}
}
