/*
 * Free-flying camera driven by Rewired input. Toggle creates it by spawning an object at the
 * MetaWorldCamera camera's pose, reparenting that camera under it and calling Init, which swaps
 * player 0 to the "ScreenshotCam" map and sets the static flag. Toggling again reactivates
 * MetaWorldCamera, returns the camera there and destroys this object, whose OnDestroy restores the
 * "Default" map. Each LateUpdate smooths look input, moves with acceleration, a speed cap and
 * drag, turns with clamped pitch, and eases the field of view toward a zoom target.
 */
using UnityEngine;
using Rewired;

public class CinematicCamera : MonoBehaviour
{
	private static CinematicCamera instance;

	/// <summary>
	/// Static so Toggle can tell whether a cinematic camera is active; StaticReset and OnDestroy
	/// clear it.
	/// </summary>
	public static bool m_Enabled = false;

	Transform m_CameraPositionRoot;

	Camera m_Camera;

	Rewired.Player m_RewiredPlayer;

	Vector3 m_Velocity = new Vector3(0, 0, 0);
	public float maxVelocity = 5;
	public float acceleration = 10;
	public float drag = 2;


	float m_TargetFOV = 0;
	public float FOVMin = 5;
	float m_FOVMax = 60;

	float m_LookSpeed = 60;

	public float lookSmoothing = 0.75f;
	Vector2 m_LastLookDelta;
	
	public float m_MaxLookAhead = 3;
	Vector2 m_ThisFrameRelativeAngles;

	public enum CinematicMode
	{
		FreeMovement,
		FocusObject, //Not used
		
		CinematicModeCount,
	};

	float m_MsgTimeout;
	CinematicMode m_CameraMode;

	public static CinematicCamera Instance()
	{
		return instance;
	}

	public static void StaticReset()
	{
		m_Enabled = false;
	}

	public void Init()
	{
		instance = this;
		m_Camera = GetComponentInChildren<Camera>();
		m_CameraPositionRoot = transform;

		m_RewiredPlayer = ReInput.players.GetPlayer(0);
		m_RewiredPlayer.controllers.maps.SetMapsEnabled(true, "ScreenshotCam");
		m_RewiredPlayer.controllers.maps.SetMapsEnabled(false, "Default");
		SetMode(CinematicMode.FreeMovement);

		m_Enabled = true;
	}

	void LateUpdate()
	{
		// Null until Init runs, so an instance added without Init stays idle.
		if (m_RewiredPlayer == null)
		{
			return;
		}

		Vector2 lookInput = new Vector2(
			m_RewiredPlayer.GetAxis("CamLookHorizontal"),
			-m_RewiredPlayer.GetAxis("CamLookVertical")
			);

		// Exponential smoothing: with lookSmoothing 0.75, a step from 0 to 1 gives 0.25, then
		// 0.4375, then about 0.578.
		lookInput = m_LastLookDelta * lookSmoothing + (lookInput * (1 - lookSmoothing));
		m_LastLookDelta = lookInput;

		// A dead zone under 0.1, applied after the smoothed value is stored so the stored delta
		// still decays toward zero.
		if (lookInput.magnitude < 0.1f)
		{
			lookInput = Vector2.zero;
		}

		Vector2 moveInput = new Vector2(
			m_RewiredPlayer.GetAxis("CamMoveHorizontal"),
			m_RewiredPlayer.GetAxis("CamMoveVertical")
			);

		if (moveInput.magnitude > 0)
		{
			// Normalizing any nonzero input gives full speed for partial stick deflection and
			// stops diagonals being faster.
			moveInput.Normalize();
		}

		float moveUpDown = m_RewiredPlayer.GetAxis("CamMoveUpDown") * 0.5f;
		// Negated so a positive axis narrows the field of view; raw input is scaled by 500 degrees
		// per second.
		float zoom = -m_RewiredPlayer.GetAxisRaw("CamZoom") * 500 * Time.deltaTime;

		switch (m_CameraMode)
		{
		case CinematicMode.FreeMovement:
			UpdateMove(moveInput, moveUpDown);
			UpdateLook(transform, lookInput);
			break;
				
		case CinematicMode.FocusObject:
			//this camera mode us unused
			break;
		}

		// The target is the current field of view plus this frame's zoom, clamped to FOVMin..60,
		// then approached at a rate of deltaTime per frame.
		m_TargetFOV = Mathf.Clamp(m_Camera.fieldOfView + zoom, FOVMin, m_FOVMax);

		float zoomLerp = 1;
		m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, m_TargetFOV, Time.deltaTime * zoomLerp);
	}

	void UpdateMove(Vector2 moveInput, float moveUpDown)
	{
		Vector3 forwardsFlat = transform.forward;
		// Flattened so forward input stays horizontal whatever the pitch; vertical motion comes
		// only from moveUpDown along transform.up.
		forwardsFlat.y = 0;
		forwardsFlat.Normalize();

		Vector3 accelDir = moveInput.y * forwardsFlat + moveInput.x * transform.right + moveUpDown * transform.up;

		m_Velocity += accelDir * acceleration * Time.deltaTime;
		if (m_Velocity.magnitude > maxVelocity)
		{
			m_Velocity = m_Velocity.normalized * maxVelocity;
		}

		// Drag is applied after the cap: at 60 frames per second and drag 2, speed drops about
		// 3.3% per frame.
		m_Velocity *= (1 - Time.deltaTime * drag);

		transform.position += m_Velocity * Time.deltaTime;
	}

	public static float ClampAngles180(float angle)
	{ //Shouldnt be needed, but I'm getting erratic behavior on input, and suspect I have accel,decel,dir screwed up somewhere.  Easier to just ignore errors.
		// Unity reports Euler angles in 0..360; remapping to -180..180 lets the pitch clamp work,
		// so 350 becomes -10.
		while (angle > 180.0F)
		{
			angle -= 360.0F;
		}
		while (angle < -180.0F)
		{
			angle += 360.0F;
		}
		return angle;
	}

	void UpdateLook(Transform lookTransform, Vector2 lookInput)
	{
		lookInput *= m_LookSpeed * Time.deltaTime;
	
		Vector3 angles = lookTransform.rotation.eulerAngles;

		float pitch = ClampAngles180(angles.x + lookInput.y);
		float yaw = angles.y + lookInput.x;

		float downClamp = - 45;
		float upClamp = 65;
		// Pitch is held to -45..65 degrees, and roll is forced to zero when the rotation is
		// rebuilt.
		pitch = Mathf.Clamp(pitch, downClamp, upClamp);

		lookTransform.transform.rotation = Quaternion.Euler(pitch, yaw, 0);
	}

	void UpdateLook_RelativeToTarget(Vector2 lookInput)
	{
		// Turn speed scales from 5 to 45 with where the field of view lies between FOVMin and 60;
		// the relative angles ease toward the input and are added to the parent's angles to set
		// the child camera's rotation.
		float normT = (m_Camera.fieldOfView - FOVMin) / (m_FOVMax - FOVMin);
		float lookSpeedAdj = Mathf.Lerp(5, 45, normT);
		lookInput *= lookSpeedAdj;

		Transform parentAnchor = this.transform;
		Transform childCam = m_Camera.transform;

		Vector3 parentAngles = parentAnchor.rotation.eulerAngles;
		float parentPitch = parentAngles.x;

		Vector3 additionalAngles = new Vector2(lookInput.x, lookInput.y);
		m_ThisFrameRelativeAngles = Vector3.Lerp(m_ThisFrameRelativeAngles, additionalAngles, Time.deltaTime * 2.5f);
		
		float pitch = ClampAngles180(parentPitch + m_ThisFrameRelativeAngles.y);
		float yaw = parentAngles.y + m_ThisFrameRelativeAngles.x;

		Vector3 relativeAngles = new Vector2(yaw, pitch);

		Quaternion q = Quaternion.Euler(relativeAngles.y, relativeAngles.x, 0);
		childCam.rotation = q;
	}

	public void SetMode(CinematicMode newMode)
	{
		m_CameraMode = newMode;

		switch (newMode)
		{
		case CinematicMode.FreeMovement:
			break;

		case CinematicMode.FocusObject:
			break;
		}

		// OnGUI shows the mode label for 2 seconds after each change.
		m_MsgTimeout = Time.time + 2.0f;
	}

	public void OnGUI()
	{

		if (Time.time < m_MsgTimeout)
		{
			GUILayout.Label("Mode: " + m_CameraMode);
		}
	}

	void OnDestroy()
	{
		m_Enabled = false;
		if (m_RewiredPlayer != null)
		{
			m_RewiredPlayer.controllers.maps.SetMapsEnabled(false, "ScreenshotCam");
			m_RewiredPlayer.controllers.maps.SetMapsEnabled(true, "Default");
		}
	}

	public static void Toggle()
	{
		if (m_Enabled)
		{
			MetaWorldCamera.Instance().gameObject.SetActive(true);
			// The camera goes back at its place on the rig, wherever it flew.
			Instance().m_Camera.transform.SetParent(MetaWorldCamera.Instance().transform, false);
			// Destroying the object runs OnDestroy, which clears m_Enabled and restores the
			// Default input map.
			Destroy(Instance().gameObject);
		}
		else
		{
			Transform cameraTransform = MetaWorldCamera.Instance().myCamera.transform;
			GameObject cinematicCameraObject = new GameObject("cinematicCam");
			instance = cinematicCameraObject.AddComponent<CinematicCamera>();
			instance.transform.SetPositionAndRotation(cameraTransform.position, cameraTransform.rotation);
				
			// Keeping the world pose leaves the camera at the new root's origin with identity
			// local rotation, since the root was given the same pose.
			cameraTransform.SetParent(instance.transform, true);

			instance.Init();
		}

	}
}
