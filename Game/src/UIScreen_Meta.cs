/*
 * Drives the meta-world HUD around camera override zooms. It subscribes to the camera's
 * override-start and blend-out events to track the active trigger zoom, and shows a back button
 * while an override with a trigger owner is active and not blending. A hint button appears once a
 * delay runs out: 20 seconds after each new zoom, 60 seconds after a hint is shown. It opens the
 * meta inventory screen for triggers that ask for it and unsubscribes from the camera on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_Meta : MonoBehaviour
{
    private GardenGame game;
	public GameObject cameraBackBtn;
		
	public GameObject mBtnRoot;

	public GameObject mHintPrefab;
	public GameObject mHintButton;

	/// <summary>
	/// Set when an override with a trigger owner starts, and cleared when that same override starts
	/// blending out; null means no trigger zoom.
	/// </summary>
	private CameraOverrideInstance mActiveTriggerZoom;

	float mHintStart;
	float mHintTimer = 20f;

	public List<UI_CheckpointButton> mCheckpoints = new List<UI_CheckpointButton>();

	void Start()
	{	
		MetaWorldCamera.Instance().OnCameraOverrideBlendOutStart += OnCameraOverrideBlendOutStart;
		MetaWorldCamera.Instance().OnCameraOverrideStarted += OnCameraTriggerActivated;
		cameraBackBtn.SetActive(false);


		for(int i = 0; i < mCheckpoints.Count; i++)
		{
			UI_CheckpointButton ck = mCheckpoints[i];
			
			// Looks up each checkpoint's node by scene object name; a missing object leaves mNav
			// unset rather than failing.
			GameObject nodeObj = GameObject.Find( mCheckpoints[i].mNodeName );

			if ( nodeObj )
				ck.mNav = nodeObj.GetComponent<NavNode>();
		}

		mHintButton.SetActive( false );

		foreach(UI_CheckpointButton ck in mCheckpoints)
		{
			ck.Initalize();
		}
	}

	public void BTN_Hint()
	{
		mHintButton.SetActive( false );

		mHintTimer = 60f;
		mHintStart = Time.time;
		
		//display hint 

		if(mActiveTriggerZoom != null)
		{
			mActiveTriggerZoom.triggerOwner.SpawnHint(mHintPrefab);
		}
	}
	
    // Update is called once per frame
    void Update()
    {
		if(MetaWorldCamera.Instance().GetActiveOverride() != null && mActiveTriggerZoom != null)
		{
			if(mActiveTriggerZoom.triggerOwner.mHintImage != null)
			{
				// The button appears only when the trigger's hint image is visible (alpha not
				// zero) and the delay since mHintStart has passed, e.g. 20 seconds after zooming
				// in.
				if ( mActiveTriggerZoom.triggerOwner.mHintImage.color.a != 0f && Time.time - mHintStart > mHintTimer )
				{
					mHintButton.SetActive( true );
				}
			}
		}
		
		UpdateCameraTriggerBackBtn();


		bool debug = Debug.isDebugBuild;
		
		if ( debug && Input.GetKeyDown(KeyCode.S) && mActiveTriggerZoom != null )
			if ( mActiveTriggerZoom.triggerOwner.mPlanters != null )
				mActiveTriggerZoom.triggerOwner.mPlanters.DoCheatSolve();
    }

    public void OnCameraZoomBack()
    {
        MetaWorldCamera mwc = MetaWorldCamera.Instance();
        if(mwc)
        {
            mwc.ExitCameraTrigger();
        }
    }

	public void OnCameraTriggerActivated(CameraOverrideInstance overrideInstance)
	{
		if(overrideInstance.triggerOwner)
		{
			mHintStart = Time.time;
			mHintTimer = 20f;
			mActiveTriggerZoom = overrideInstance;
			UpdateMetaInventoryScreen();
		}
	}

	public void OnCameraOverrideBlendOutStart(CameraOverrideInstance instance)
	{
		// Only the tracked zoom clears state, so other overrides blending out leave the hint state
		// alone.
		if(instance == mActiveTriggerZoom)
		{
			mActiveTriggerZoom = null;
			UpdateMetaInventoryScreen();

			mHintButton.SetActive( false );
		}
	}

    private void UpdateCameraTriggerBackBtn()
    {
		MetaWorldCamera mwc = MetaWorldCamera.Instance();

		CameraOverrideInstance activeOverride = MetaWorldCamera.Instance().GetActiveOverride();
        bool enableTriggerUI = (activeOverride != null && activeOverride.triggerOwner != null && !mwc.IsDoingBlend);

        if(enableTriggerUI != cameraBackBtn.gameObject.activeSelf)
        {
            cameraBackBtn.SetActive(enableTriggerUI);
        }
    }

    private void UpdateMetaInventoryScreen()
    {
        MetaWorldCamera mwc = MetaWorldCamera.Instance();

        if(mActiveTriggerZoom != null && mActiveTriggerZoom.triggerOwner && mActiveTriggerZoom.triggerOwner.showInventoryScreen)
        {
			UIManager.Instance().ActivateMetaInventoryScreen();
        }
    }

	void OnDestroy()
	{
		if(MetaWorldCamera.Instance() != null)
		{
			MetaWorldCamera.Instance().OnCameraOverrideStarted -= OnCameraTriggerActivated;
			MetaWorldCamera.Instance().OnCameraOverrideBlendOutStart -= OnCameraOverrideBlendOutStart;
		}
	}

	void OnEnable()
	{
		UpdateCameraTriggerBackBtn();
	}
	
}
