/*
 * Runs a board minigame from a point of interest in the world. While focused it offers a play
 * button; StartGame, optionally given a record to resume, blends the camera onto the board, spawns
 * a BoardHandler and hides the world's game pieces. The handler calls back NotifyGameFinished to
 * release the camera and NotifyGameExited to undo the setup, destroy the handler, return input to
 * worldGrid and run the end-of-round executor. hasFocus and activeGame gate the button, which
 * Update re-checks every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PointOfInterest_GameBoard : PointOfInterest
{
	public List<GamePiece> gamePieces;	// pieces to unlock
	public ActionObjectExecutor tempEndGameExecutor;	// hardcoded to show etc
	public ActionObjectExecutor endGameEnergyExecutor; // hardcoded to give back energy

	public Transform overrideTarget;

	public HexGrid worldGrid;

	bool hasFocus = false;
	bool activeGame = false;
	float cameraFOV = 16.5f;
	float cameraFOVShortAspect = 18.0f;

	BoardHandler boardInstance = null;
	public GameObject playButton;
	public GameDefinition gameDefFile;
	public GuideCreature gameGuideCreature;

	public override void OnGainedFocus()
	{
		hasFocus = true;
		base.OnGainedFocus();
		// The true argument lets GetComponentInChildren find the Button even while playButton is
		// inactive, so it takes UI selection before Update shows it.
		playButton.GetComponentInChildren<UnityEngine.UI.Button>(true).Select();

		gameGuideCreature.OnGainedFocus();
	}

	public override void OnLostFocus()
	{
		hasFocus = false;
		gameGuideCreature.OnLostFocus();
	}

	public void UpdatePlayButtonVisibility()
	{
		if (playButton)
		{
			playButton.SetActive(ShouldShowPlayButton());
		}
	}

	private bool ShouldShowPlayButton()
	{
		// This is evaluated every frame from Update, so the button hides as soon as any term turns
		// false. For example, it hides while an action list runs after focus is gained.
		return hasFocus && !CinematicMode.IsActive && !activeGame && !GamePiece.AnyGamePieceRunningActionObject() && ActionObjectEngine.globalAOLListsRunning == 0;
	}

	public void Update()
	{
		UpdatePlayButtonVisibility();
	}

	public void StartGame(BoardSerialization.GameRecord resumeGameRecord = null)
	{
		activeGame = true;
		// set new camera
		CameraOverrideParms overrideCam = new CameraOverrideParms();
		overrideCam.overrideTime = 0f;
		overrideCam.blendInTime = 2f;
		overrideCam.blendOutTime = 1.5f;
		// This id must match the one passed to EndCameraOverrideByID in NotifyGameFinished and
		// NotifyGameExited, or the override is never removed.
		overrideCam.overrideID = "gameCam";
		overrideCam.asyncrounousBlendOut = true;
		overrideCam.FOVOverride = cameraFOV;
		overrideCam.activateCinematicMode = false;
		overrideCam.priority = -1;

		// Non-mobile builds skip the aspect test and so always take the else branch, which uses
		// cameraFOVShortAspect.
		bool isWidescreenAspectRatio = false;
		if(Application.isMobilePlatform)
		{
			float curAspect = (float) Screen.width / (float) Screen.height;
			// For example, 1920x1080 gives 1.778, which counts as widescreen, while 1024x768 gives
			// 1.333, which does not.
			isWidescreenAspectRatio = curAspect + 0.01f >= 16f/9f;	// a tad of leeway for floating point math
		}

		if(isWidescreenAspectRatio)
		{
			// Widescreen keeps cameraFOV (16.5) and adds a distance and an offset. Any other
			// aspect only swaps the FOV to 18.
			overrideCam.distanceOverride = 27.86f;
			overrideCam.cameraSpaceOffset = new Vector2(-0.8f, 0f);
		}
		else
		{
			overrideCam.FOVOverride = cameraFOVShortAspect;
		}

		Transform target = overrideTarget ? overrideTarget : MetaWorldCamera.Instance().targetNode.transform;

		MetaWorldCamera.Instance().AddCameraOverride(overrideCam, target);

		// Passing the type list adds a BoardHandler while the object is created. A fresh handler
		// is made for each game and destroyed in NotifyGameExited.
		GameObject boardHandlerObj = new GameObject("BoardHandler", new Type[] { typeof(BoardHandler) });
		boardInstance = boardHandlerObj.GetComponent<BoardHandler>();
		boardInstance.transform.position = this.transform.position;
		// The callbacks are wired before StartRoundWithPieceTemplates, so they are already in
		// place when the round begins.
		boardInstance.onGameExited = NotifyGameExited;
		boardInstance.onGameFinished = NotifyGameFinished;
		boardInstance.StartRoundWithPieceTemplates(this, resumeGameRecord);

		// disable the other game in the scene
		foreach (GamePiece piece in gamePieces)
		{
			piece.gameObject.SetActive(false);
		}

		gameGuideCreature.OnGameStarted();
	}

	public void OnPressPlay()
	{
		StartGame(null);
	}

	public void NotifyGameFinished()
	{
		MetaWorldCamera.Instance().EndCameraOverrideByID("gameCam");
	}

	public void NotifyCreatureEnergyStarted()
	{
		if(endGameEnergyExecutor)
		{
			endGameEnergyExecutor.Execute();
		}
	}

	public void NotifyGameExited()
	{
		MetaWorldCamera.Instance().EndCameraOverrideByID("gameCam");
		activeGame = false;
		foreach (GamePiece piece in gamePieces)
		{
			piece.gameObject.SetActive(true);
		}

		UnityEngine.Object.Destroy(boardInstance.gameObject);
		// The button is forced on here, and Update re-checks ShouldShowPlayButton on the next
		// frame.
		playButton.SetActive(true);

		WorldInteraction.Instance().SetCurrentGrid(worldGrid);
		// station stuff
		worldGrid.DispatchGameplayEvent(GameplayEventType.GameRoundFinished);

		if (tempEndGameExecutor)
		{
			tempEndGameExecutor.Execute();
		}
	}
}
