/*
 * Checks the world camera in two ways. One test plays the real game and reads show output around
 * the planter zoom and the free camera toggle. The other tests build a bare rig with World() and
 * step the engine by hand. World() resets the engine and the cinematic state, adds a UI manager,
 * and puts a tagged camera under a rig that holds MetaWorldCamera. Each test that builds the rig
 * calls Engine.Reset at its end.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	[Fact]
	public void TriggerZoomEndsOnBackAndTheFreeCameraHandsTheWorldCameraBack()
	{
		var run = new GameRun();
		string output = run.Play(GameRun.Welcome, "key L", "key O", "key V", "key E",
			"click PlayButton", "wait 4", "click ArrowToPathA", "wait 3", "click PlanterZoom", "wait 2", "show",
			"click ZoomBackButton", "wait 2", "show", "key LeftShift+RightShift", "wait 1", "show", "key LeftShift+RightShift", "wait 1", "show",
			"click ArrowToStart", "wait 3", "click BoardPlayButton", "wait 3", "show");

		// shows[1] is after the planter zoom, [2] after Back, [3] with the free camera on, [4]
		// with it toggled off, and [5] after walking back to the start and pressing play.
		string[] shows = output.Split("\nstate: ");
		Assert.Contains("world: at NavNode_PathA(1);", shows[1]);
		Assert.Contains("MetaScreen: [ZoomBackButton]", shows[1]);
		Assert.Contains("MetaInventoryScreen:", shows[1]);
		Assert.DoesNotContain("ZoomBackButton", shows[2]);
		Assert.DoesNotContain("MetaInventoryScreen:", shows[2]);
		Assert.Contains("gui: Mode: FreeMovement", shows[3]);
		// With the free camera off, no gui: line is printed at all.
		Assert.DoesNotContain("gui:", shows[4]);
		Assert.DoesNotContain("error: ", output);
		Assert.StartsWith("PregamePowerupSelect", shows[5]);
		Assert.Contains("world: at StartNode;", shows[5]);
	}

	// The game object, the UI manager and the world camera rig, without a scene.
	static MetaWorldCamera World()
	{
		InProcess.Game();
		// The cinematic state is reset here as well as after the bubble test, so each rig starts
		// with no cinematic active.
		CinematicMode.StaticReset();
		new GameObject("UI").AddComponent<UIManager>();
		GameObject rig = new GameObject("Rig"), cam = new GameObject("Main Camera");
		// The MainCamera tag lets main-camera lookups find this camera; the parenting lets later
		// asserts check its local position and rotation on the rig.
		cam.tag = "MainCamera";
		cam.transform.SetParent(rig.transform);
		MetaWorldCamera world = rig.AddComponent<MetaWorldCamera>();
		world.myCamera = cam.AddComponent<Camera>();
		// One step lets the components start before the test records the starting field of view.
		Engine.Step(0.1f);
		return world;
	}

	[Fact]
	public void FreeCameraZoomsWhileFlyingAndGivesTheCameraBackAtItsPlaceOnTheRig()
	{
		MetaWorldCamera world = World();
		Transform cam = world.myCamera.transform;
		float fov = world.myCamera.fieldOfView;
		try
		{
			CinematicCamera.Toggle();
			// Both keys stay held through the twenty 0.1 s steps, two simulated seconds, which
			// must carry the camera more than one unit off the rig.
			InputFeed.Press(KeyCode.W);
			InputFeed.Press(KeyCode.X);
			for (int i = 0; i < 20; i++) Engine.Step(0.1f);
			Assert.True(Vector3.Distance(cam.position, world.transform.position) > 1f);
			// Each frame zooms further in from the last.
			Assert.True(world.myCamera.fieldOfView < 30f, "fov " + world.myCamera.fieldOfView);

			// After toggling back, two steps are given before checking that the camera is
			// re-parented with zero local offset and rotation and its first field of view to three
			// decimals.
			CinematicCamera.Toggle();
			Engine.Step(0.1f);
			Engine.Step(0.1f);
			Assert.Same(world.transform, cam.parent);
			Assert.Equal(Vector3.zero, cam.localPosition);
			Assert.Equal(Quaternion.identity, cam.localRotation);
			Assert.Equal(fov, world.myCamera.fieldOfView, 3);
		}
		finally
		{
			Engine.Reset();
		}
	}

	[Fact]
	public void HigherPriorityOverrideLeadsAndEachEndsWithItsCallback()
	{
		MetaWorldCamera world = World();
		var low = new CameraOverrideParms { priority = 1, FOVOverride = 30f, blendOutTime = 0.2f, activateCinematicMode = false };
		var high = new CameraOverrideParms { priority = 2, FOVOverride = 50f, blendOutTime = 0.2f, activateCinematicMode = false };
		string done = "";
		world.AddCameraOverride(high, null, () => done += "high ");
		world.AddCameraOverride(low, null, () => done += "low ");
		// The priority 2 override leads even though it was added first, and the other one waits.
		Assert.Same(high, world.GetActiveOverride().parms);
		Engine.Step(0.1f);
		Assert.Equal(50f, world.myCamera.fieldOfView, 3);

		// Ending high hands the lead to low at once; high's callback has run by the end of five
		// 0.1 s steps, which is longer than its 0.2 s blend out.
		world.EndCameraOverride(high);
		Assert.Same(low, world.GetActiveOverride().parms);
		for (int i = 0; i < 5; i++) Engine.Step(0.1f);
		Assert.Equal("high ", done);
		Assert.Equal(30f, world.myCamera.fieldOfView, 3);

		world.EndCameraOverride(low);
		for (int i = 0; i < 5; i++) Engine.Step(0.1f);
		Assert.Equal("high low ", done);
		Assert.Null(world.GetActiveOverride());
		// With no override left, the field of view returns to 60, the camera's default.
		Assert.Equal(60f, world.myCamera.fieldOfView, 3);
		Engine.Reset();
	}

	[Fact]
	public void BubbleHidesOnlyWhileTheLatestCinematicAsksToHideIt()
	{
		World();
		var bubble = new GameObject("ThoughtBubble").AddComponent<ThoughtBubble>();
		bubble.mainChild = new GameObject("Bubble").transform;
		bubble.mainChild.SetParent(bubble.transform);
		bubble.bubbleChildren = new[] { bubble.mainChild };
		bubble.gameObject.SetActive(true);
		try
		{
			Engine.Step(0.1f);
			Assert.True(bubble.mainChild.gameObject.activeSelf);
			// Setting the third argument to false in a second SetActive call shows the bubble
			// again while the mode stays active, so only the latest call decides.
			CinematicMode.SetActive(true, false, true);
			Engine.Step(0.1f);
			Assert.False(bubble.mainChild.gameObject.activeSelf);
			CinematicMode.SetActive(true, false, false);
			Engine.Step(0.1f);
			Assert.True(CinematicMode.IsActive);
			Assert.True(bubble.mainChild.gameObject.activeSelf);
			CinematicMode.SetActive(true, false, true);
			Engine.Step(0.1f);
			Assert.False(bubble.mainChild.gameObject.activeSelf);
		}
		finally
		{
			CinematicMode.StaticReset();
			Engine.Reset();
		}
	}
}
