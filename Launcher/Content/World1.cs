// Scene "World1", the meta world: two NavNodes joined by MetaArrows, the camera rig, and
//  - StartNode: the board (PointOfInterest_GameBoard "BoardArea" with its world HexGrid of dirt cells, Play
//    button "BoardPlayButton"; its end-of-round executor unlocks the garden node and the guide creature, and
//    says so on the text overlay), the guide creature "Fen" with its ThoughtBubble, a creature mover, a meta bulb
//    and a meta pattern table;
//  - NavNode_PathA(1) (the garden): gem planters "GemTable" (PlanterCollectionUnlock "IntroUnlock_AOE", which
//    unlocks the "Gazebo" and shows it on the unlock overlay) and "PatternGemTable" (MetaPatternUnlock), the daily mosaic "MosaicTable"
//    (PCTriGridUnlock "DailyMosaic"), the camera trigger zone "PlanterZoom", a creature mover and small visuals.
// Object names follow the game's save keys (scene + name, see SaveGame.SetTutorialSaveKeys).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using B = Launcher.Build;
using K = ActionObject.Kind;

namespace Launcher
{
	public static class World1
	{
		public static void Build()
		{
			NavNode start = Node("StartNode", 0f, true), garden = Node("NavNode_PathA(1)", 40f, false);

			// The rig first: its Update (arrival, focus) runs before the board's.
			GameObject rig = B.Obj("MetaCamera");
			rig.transform.SetPositionAndRotation(start.transform.position - start.transform.forward * 20f, start.transform.rotation);
			GameObject cam = B.Obj("Main Camera", rig.transform);
			cam.tag = "MainCamera";
			var mwc = rig.AddComponent<MetaWorldCamera>();
			mwc.myCamera = cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>();
			mwc.targetNode = start;
			// Debug builds show the frame rate (the game object shows the hovered piece's cell).
			if (Debug.isDebugBuild) cam.AddComponent<FPSCounter>();

			Transform board = Obj("BoardArea", null).transform, park = Obj("GardenArea", null, 40f).transform;
			Link(start, garden, Obj("ArrowToPathA", board, 9f, 0.5f));
			Link(garden, start, Obj("ArrowToStart", park, -9f, 0.5f));

			// The board: a radius-2 hex of dirt cells on the world grid; the round builds its own grid there.
			HexGrid grid = Obj("WorldGrid", board).AddComponent<HexGrid>();
			var poi = board.gameObject.AddComponent<PointOfInterest_GameBoard>();
			poi.worldGrid = grid;
			poi.gameDefFile = Assets.GameDef;
			poi.overrideTarget = board;
			poi.gamePieces = new List<GamePiece>();
			for (int q = -2; q <= 2; q++)
				for (int r = Mathf.Max(-2, -q - 2); r <= Mathf.Min(2, 2 - q); r++)
					poi.gamePieces.Add(Cell(grid, Object.Instantiate(Assets.Pieces["Dirt"], grid.transform), q, r));
			Cell(grid, Object.Instantiate(Assets.Pieces["MetaBulb"], grid.transform), 3, -1);
			var table = Cell(grid, Obj("MetaPatternTable", grid.transform).AddComponent<GamePiece_MetaPatternTable>(), -3, 1);
			table.desiredPattern = Assets.MetaPattern;
			table.activatedChild = Obj("Activated", table.transform).transform;
			table.activatedChild.gameObject.SetActive(false);
			Button play = B.Button("BoardPlayButton", board, poi.OnPressPlay, "Play");
			play.transform.localPosition = new Vector3(0f, 2f, -4f);
			poi.playButton = play.gameObject;
			start.pointsOfInterest.Add(poi);
			poi.tempEndGameExecutor = Exec(Obj("Board1_Unlock_AOE", board), B.List("Board1Unlock",
				// The first round's end says that the garden is open.
				new ActionObject { kind = K.ShowText, text = "GARDEN_PATH_OPEN", conditions = new[] { new ActionObjectCondition { saveKey = "guideCreature", invert = true } } },
				new ActionObject { kind = K.Unlock, target = garden }, new ActionObject { kind = K.SetSaveInt, text = "guideCreature", value = 1 }));

			// The guide creature, the global object variable "GuideCreature"; its bubble (which hides itself on waking) shows the energy.
			GameObject fen = Obj("Fen", board, 5f, 0f, -3f);
			fen.AddComponent<RegisterGameObjectVariable>().variableName = "GuideCreature";
			GuideCreature creature = poi.gameGuideCreature = fen.AddComponent<GuideCreature>();
			creature.animator = fen.AddComponent<Animator>();
			var bubble = Obj("ThoughtBubble", fen.transform, 0f, 3f).AddComponent<ThoughtBubble>();
			bubble.mainChild = Obj("Bubble", bubble.transform).transform;
			bubble.bubbleChildren = new[] { Obj("Puff1", bubble.transform).transform, Obj("Puff2", bubble.transform).transform };
			GameObject energy = Obj("EnergyText", bubble.mainChild);
			bubble.textRenderer = energy.AddComponent<TextMesh>();
			energy.AddComponent<MeshRenderer>();
			bubble.textureRenderer = Obj("Picture", bubble.mainChild);
			bubble.zoomAO = B.List("PatternZoom", new ActionObject { kind = K.CameraOverride,
				cameraParms = new CameraOverrideParms { overrideTime = 1.5f, blendInTime = 0.5f, blendOutTime = 0.5f, activateCinematicMode = false } });
			ActionObjectList move = B.List("MoveCreature", new ActionObject { kind = K.MoveTo, targetName = "GuideCreature", destinationName = "creatureTarget", seconds = 1f });
			Mover("FenSpotBoard", board, 5f, -3f, start, creature, move);
			Mover("FenSpotGarden", park, 0f, -4f, garden, creature, move);

			// The garden: gem tables, the daily mosaic and the trigger zone that zooms onto them.
			GameObject gazebo = Obj("Gazebo", park, 0f, 0f, 5f), model = Obj("GazeboModel", gazebo.transform);
			model.SetActive(false);
			var intro = Unlock<PlanterCollectionUnlock>("IntroUnlock_AOE", park, Planter("GemTable", park, -5f, 0f, PieceType.Meta_GemRed, PieceType.Meta_GemRed),
				B.List("IntroUnlock", new ActionObject { kind = K.Unlock, target = gazebo.AddComponent<UnlockableWorldObject>() }, Show(model),
				new ActionObject { kind = K.ShowUnlock, target = model, text = "UNLOCK_HEADER", argument = "UNLOCK_GAZEBO", description = "UNLOCK_GAZEBO_DESC" }));
			GameObject reward = Obj("PatternReward", park, 5f, 0f, 2f), mosaicReward = Obj("MosaicReward", park, 0f, 0f, -2f);
			reward.SetActive(false);
			mosaicReward.SetActive(false);
			var pattern = Obj("PatternUnlock_AOE", park, 5f).AddComponent<MetaPatternUnlock>();
			pattern.planters = new[] { Planter("PatternGemTable", park, 5f, 0f, PieceType.Meta_GemBlue) };
			pattern.aolSequencePerPlanter = new ActionListParameterPair[0];
			pattern.targetAOLExecutor = Exec(pattern.gameObject, B.List("PatternUnlock", Show(reward)));
			var types = new PieceType[8];
			System.Array.Fill(types, PieceType.Empty);
			var mosaic = Planter("MosaicTable", park, -3f, -1f, types);
			var daily = Unlock<PCTriGridUnlock>("DailyMosaic", park, mosaic, B.List("DailyMosaic", Show(mosaicReward)));
			daily.GridCenter = mosaic.transform;
			daily.previewRoot = Obj("MosaicPreview", park, 0f, 1f, -4f);
			daily.blanks = Assets.Fx("MosaicBlank");
			// One hint a gem kind, named after the gem.
			for (int i = 0; i < 3; i++) daily.pieceTypeCount.Add(new PCTriGridUnlock.PieceCount { count = 1, type = (PieceType)((int)PieceType.Meta_GemRed + i), hint = Assets.Fx(Assets.Gems[i].name + "Hint") });
			daily.gemCount = 3;
			daily.blankCount = 2;
			GameObject zone = Obj("PlanterZoom", park);
			zone.AddComponent<BoxCollider>().size = new Vector3(12f, 1f, 6f);
			zone.AddComponent<CameraOverrideTrigger>().mPlanters = intro;
			Obj("Exclamation", park, -9f, 2f).AddComponent<ExclamationPoint>().gameObject.AddComponent<MeshRenderer>();
			GameObject candle = Obj("Candle", park, 0f, 1f, 5f);
			candle.AddComponent<Light>();
			candle.AddComponent<Candle_Flicker>();
		}

		static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = B.Obj(name, parent);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		// Nodes look down at their spot from the camera's default distance.
		static NavNode Node(string name, float x, bool open)
		{
			GameObject go = B.Obj(name);
			go.transform.SetPositionAndRotation(new Vector3(x, 0f, 0f), Quaternion.Euler(50f, 0f, 0f));
			NavNode n = go.AddComponent<NavNode>();
			n.unlockedByDefault = open;
			return n;
		}

		static void Link(NavNode from, NavNode to, GameObject go)
		{
			var mesh = go.AddComponent<MeshRenderer>();
			mesh.sharedMaterial = Assets.Mat;
			go.AddComponent<BoxCollider>();
			var arrow = go.AddComponent<MetaArrow>();
			arrow.arrowMesh = mesh;
			arrow.highlightObjectPrefab = Assets.Fx("ArrowHighlight");
			from.connections.Add(new NavNodeConnection { to = to, arrow = arrow });
		}

		static T Cell<T>(HexGrid grid, T piece, int q, int r) where T : GamePiece
		{
			piece.name = piece.name.Replace("(Clone)", "");
			piece.gridLocation = new GridCoordAxial(q, r);
			piece.transform.localPosition = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(piece.gridLocation), GridUtilities.GRID_RADIUS);
			return piece;
		}

		static ActionObject Show(GameObject go) { return new ActionObject { kind = K.SetActive, target = go }; }

		static ActionListParameterPair[] Seq(ActionObjectList l) { return new[] { new ActionListParameterPair { actionList = l } }; }

		static ActionObjectExecutor Exec(GameObject go, ActionObjectList l)
		{
			var e = go.AddComponent<ActionObjectExecutor>();
			e.actionLists = Seq(l);
			return e;
		}

		static void Mover(string name, Transform area, float x, float z, NavNode node, GuideCreature creature, ActionObjectList move)
		{
			var m = Obj(name, area, x, 0f, z).AddComponent<PointofInterest_CreatureMover>();
			m.creatureToMove = creature;
			m.movementAOLSequence = Seq(move);
			m.arrivalAOLSequence = new ActionListParameterPair[0];
			node.pointsOfInterest.Add(m);
		}

		// A gem table: one slot per wanted gem type (Empty: any), in a row a tri-grid step apart.
		static GamePiece_Planter Planter(string name, Transform area, float x, float z, params PieceType[] want)
		{
			var p = Obj(name, area, x, 0f, z).AddComponent<GamePiece_Planter>();
			for (int i = 0; i < want.Length; i++) p.childSlots.Add(Obj(name + "Slot" + i, p.transform, i * 0.866f).transform);
			p.desiredPieceTypes.AddRange(want);
			return p;
		}

		// A planter collection on its own object, with the executor it runs once every gem is right.
		static T Unlock<T>(string name, Transform area, GamePiece_Planter planter, ActionObjectList list) where T : PlanterCollectionUnlock
		{
			GameObject go = Obj(name, area, planter.transform.localPosition.x, 0f, planter.transform.localPosition.z);
			T u = go.AddComponent<T>();
			u.planters = new[] { planter };
			u.aolSequencePerPlanter = new ActionListParameterPair[0];
			u.targetAOLExecutor = Exec(go, list);
			return u;
		}
	}
}
