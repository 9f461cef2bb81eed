// The game's assets, built once in code with blank placeholder art: piece prefabs and their definitions, the
// game definition, patterns, and the Resources prefabs the code loads ("Prefabs/GameState" with GardenGame,
// the meta Inventory and WorldInteraction; "Prefabs/LoadingTransitionCamera"; "Prefabs/IconRenderRig").
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Launcher
{
	/// <summary>
	/// Every built object lives in static fields, so the whole set is made once per run and shared
	/// by all callers.
	/// </summary>
	public static class Assets
	{
		/// <summary>
		/// Shared by every piece's MeshRenderer; the mosaic-completed material is a copy of it, so
		/// changing that copy leaves the pieces unchanged.
		/// </summary>
		public static readonly Material Mat = new Material(Shader.Find("Standard"));
		/// <summary>
		/// Keyed by prefab name, and a repeated name replaces the earlier piece; StartPiece and the
		/// lookups in Make throw KeyNotFoundException for a name that has not been built yet.
		/// </summary>
		public static readonly Dictionary<string, GamePiece> Pieces = new Dictionary<string, GamePiece>();
		public static GameDefinition GameDef;
		public static GamePieceDefinition[] Gems;
		public static HexPattern MetaPattern;
		/// <summary>
		/// Every definition made by Def, in creation order; Make copies it into boardDefs, so its
		/// order up to that copy fixes each board definition's index.
		/// </summary>
		static readonly List<GamePieceDefinition> defs = new List<GamePieceDefinition>();
		static GameObject gameState, fade, iconRig;

		/// <summary>
		/// Make runs only while gameState is null, so a second call registers the same three
		/// prefabs again without rebuilding anything.
		/// </summary>
		public static void Register()
		{
			if (!gameState) Make();
			Engine.RegisterResource("Prefabs/GameState", gameState);
			Engine.RegisterResource("Prefabs/LoadingTransitionCamera", fade);
			Engine.RegisterResource("Prefabs/IconRenderRig", iconRig);
		}

		// A blank prefab (effects, highlights, markers).
		public static GameObject Fx(string name) { return Build.Prefab(name, null); }

		/// <summary>
		/// p is assigned inside the Build.Prefab callback, and the lines after it rely on that
		/// callback having run; extra runs after mType and pointValue are set but before
		/// pieceDefinition exists, so it can override the first two but must not use the third.
		/// </summary>
		static T Piece<T>(string name, PieceType type, int points = 0, Action<T> extra = null) where T : GamePiece
		{
			T p = null;
			Build.Prefab(name, go =>
			{
				p = go.AddComponent<T>();
				p.mType = type;
				p.pointValue = points;
				go.AddComponent<MeshRenderer>().sharedMaterial = Mat;
				extra?.Invoke(p);
			});
			p.pieceDefinition = Def(name, p);
			Pieces[name] = p;
			return p;
		}

		/// <summary>
		/// placeOn is copied into a new list, so the later Add calls on Water, Egg, WildCard and
		/// EndlessSeeds change only their own definition; each definition starts with stackHeight
		/// 0.5 and energyCost 10.
		/// </summary>
		static GamePieceDefinition Def(string name, GamePiece spawn, params PieceType[] placeOn)
		{
			var d = Build.Asset<GamePieceDefinition>(name);
			d.spawnPrefab = spawn;
			d.displayName = name;
			d.description = name;
			d.stackHeight = 0.5f;
			d.energyCost = 10;
			d.inventoryPlacementPieceTypes = new List<PieceType>(placeOn);
			defs.Add(d);
			return d;
		}

		/// <summary>
		/// qr holds flat q,r pairs, and an odd last value is dropped by the integer division; for
		/// example Triangle3 (0,0,1,0,0,1) gives three cells at (0,0), (1,0) and (0,1), all of the
		/// one given type.
		/// </summary>
		static HexPattern Pattern(string name, PieceType type, params int[] qr)
		{
			var p = Build.Asset<HexPattern>(name);
			p.cells = new HexPattern.Cell[qr.Length / 2];
			for (int i = 0; i < p.cells.Length; i++) p.cells[i] = new HexPattern.Cell { offset = new GridCoordAxial(qr[2 * i], qr[2 * i + 1]), type = type };
			return p;
		}

		/// <summary>
		/// Looks the piece up by name, so it must come after that piece is built.
		/// </summary>
		static BoardStartPiece StartPiece(string piece, int count) { return new BoardStartPiece { piecePrefab = Pieces[piece], spawnCount = count }; }

		static void Make()
		{
			// Board pieces; their definitions' order is the save file's piece index (allGameplayPieceDefs).
			GamePiece dirt = Piece<GamePiece>("Dirt", PieceType.Dirt);
			var plants = new GamePiece_Plant[6];
			// Point values by level, so Plant1 is worth 10 and Plant6 is worth 120.
			int[] points = { 10, 20, 30, 50, 80, 120 };
			// Six growth levels, each growing into the next; the seedling glows, the grown plant has fruit.
			for (int i = 0; i < 6; i++)
				plants[i] = Piece<GamePiece_Plant>("Plant" + (i + 1), PieceType.BulbSeedling, points[i], p =>
				{
					if (i == 0) p.gameObject.AddComponent<SeedGlow>();
					if (i < 5) return;
					// The fruit is a child of the level-six plant, and PlantFruit gets that
					// child's transform.
					p.myFruit = Build.Obj("Fruit", p.transform);
					p.gameObject.AddComponent<PlantFruit>().fruit = p.myFruit.transform;
				});
			// Links level 1 to 2 and so on up to 5 to 6; Plant6 has no next level.
			for (int i = 0; i < 5; i++) plants[i].nextPlantLevelPrefab = plants[i + 1];
			GamePiece water = Piece<GamePiece>("Water", PieceType.Water, 5);
			// Water can also be placed on Dirt, and addCount is 2.
			water.pieceDefinition.inventoryPlacementPieceTypes.Add(PieceType.Dirt);
			water.pieceDefinition.addCount = 2;
			Piece<GamePiece>("Rock", PieceType.Rock);
			Piece<GamePiece>("RollingStone", PieceType.RollingStone, 0, p => p.bCanBeSelected = true);
			var monoliths = new GamePiece_Monolith[3];
			// 50 << i gives 50, 100 and 200 points for levels 1 to 3.
			for (int i = 0; i < 3; i++) monoliths[i] = Piece<GamePiece_Monolith>("Monolith" + (i + 1), PieceType.Monolith, 50 << i, p => p.mLevel = i + 1);
			// Monolith1 combines into Monolith2's definition and Monolith2 into Monolith3's;
			// Monolith3 has no combined prefab.
			monoliths[0].combinedPrefab = monoliths[1].pieceDefinition;
			monoliths[1].combinedPrefab = monoliths[2].pieceDefinition;
			Piece<GamePiece>("RabbitHole", PieceType.RabbitHole);
			// The creatures are griefers: a griefer pair meeting, a beam or a rabbit digging away takes them off the board.
			var leave = new ActionObject { kind = ActionObject.Kind.Destroy };
			foreach (string n in new[] { "Rabbit", "Armadillo" })
			{
				GamePiece c = n == "Rabbit" ? Piece<Rabbit>(n, PieceType.Griefer) : Piece<GamePiece_Armadillo>(n, PieceType.Griefer);
				c.pieceDefinition.eventActions = new[] {
					new GameplayEventActionLink { eventType = GameplayEventType.grieferCollide, actionList = Build.List("Collide", new ActionObject { kind = ActionObject.Kind.Wait, seconds = 0.5f }, leave) },
					new GameplayEventActionLink { eventType = GameplayEventType.FlyAway, actionList = Build.List("FlyAway", leave) },
					new GameplayEventActionLink { eventType = GameplayEventType.CustomEventName, customEventName = "DigAway", actionList = Build.List("DigAway", leave) } };
			}
			// Both rewards have a spawnChance of 1.
			Piece<GamePiece_Egg>("Egg", PieceType.Unspecified, 0, p => p.rewardPossibilities = new[] {
				new GamePiece_Egg.RewardPossibility { type = GamePiece_Egg.RewardType.Flower3, spawnChance = 1f },
				new GamePiece_Egg.RewardPossibility { type = GamePiece_Egg.RewardType.ExtraTurns, spawnChance = 1f } });
			// The wild card shows its uses left with the three children of its model.
			Piece<GamePiece_WildCard>("WildCard", PieceType.Unspecified, 0, p =>
			{
				Transform model = Build.Obj("Model", p.transform).transform;
				for (int i = 0; i < 3; i++) Build.Obj("Use" + i, model);
			});
			Piece<GamePiece_EndlessSeeds>("EndlessSeeds", PieceType.Unspecified, 0, p => p.fxPrefab = Fx("SeedsFx"));
			var pickup = Piece<GamePiece_Pickup>("Pickup", PieceType.Unspecified);
			GamePieceDefinition seeds = Def("Seeds", plants[0], PieceType.Dirt);
			pickup.itemDefinition = seeds;
			// Egg and WildCard can also be placed on Dirt.
			foreach (string n in new[] { "Egg", "WildCard" }) Pieces[n].pieceDefinition.inventoryPlacementPieceTypes.Add(PieceType.Dirt);
			// Endless seeds go under a plant and grow it.
			Pieces["EndlessSeeds"].pieceDefinition.inventoryPlacementPieceTypes.Add(PieceType.BulbSeedling);
			// The snapshot holds 21 definitions in this order: Dirt, Plant1 to Plant6, Water,
			// Rock, RollingStone, Monolith1 to Monolith3, RabbitHole, Rabbit, Armadillo, Egg,
			// WildCard, EndlessSeeds, Pickup and Seeds. A piece inserted above this line shifts
			// the index of every definition after it; the gems and meta pieces below are left out.
			GamePieceDefinition[] boardDefs = defs.ToArray();

			// Meta pieces: the gems (names are their meta inventory save keys), the bulb and its plant.
			Gems = new GamePieceDefinition[3];
			string[] gemNames = { "RedTriGemPickup", "BlueTriGemPickup", "YellowTriGemPickup" };
			// Each gem's type is Meta_GemRed plus i, which relies on the red, blue and yellow gem
			// types following one another in that order in PieceType.
			for (int i = 0; i < 3; i++) Gems[i] = Piece<GamePiece>(gemNames[i], (PieceType)((int)PieceType.Meta_GemRed + i)).pieceDefinition;
			GamePiece metaPlant = Piece<GamePiece_Plant_Meta>("MetaPlant", PieceType.MetaPlant);
			// MetaPlant is built first so the bulb can point to it as its growth replacement.
			Piece<GamePiece_MetaBulb>("MetaBulb", PieceType.MetaBulb, 0, p => p.growthReplacementPrefab = metaPlant);

			GameDefinition d = GameDef = Build.Asset<GameDefinition>("GameDefinition");
			d.mDirtPrefab = dirt;
			d.mWaterPrefab = water;
			d.mMonolithPrefab = monoliths[0];
			d.mMonolithPrefab2 = monoliths[1];
			d.mMonolithPrefab3 = monoliths[2];
			d.mRabbitPrefab = Pieces["Rabbit"];
			d.mRabbitHolePrefab = Pieces["RabbitHole"];
			d.mArmadilloPrefab = Pieces["Armadillo"];
			d.mPlantPrefabs = Array.ConvertAll(plants, p => (GamePiece)p);
			// Rabbits start in round 2 and armadillos in round 3. For both, the chance starts at
			// 0.1, rises by 0.1 and is capped at 0.5, with a post-spawn reset chance of 0.05.
			d.rabbitStartRound = 2;
			d.rabbitChanceStart = d.armadilloChanceStart = 0.1f;
			d.rabbitChanceIncrease = d.armadilloChanceIncrease = 0.1f;
			d.rabbitChanceMax = d.armadilloChanceMax = 0.5f;
			d.rabbitPostSpawnResetChance = d.armadilloPostSpawnResetChance = 0.05f;
			d.armadilloStartRound = 3;
			// The starting counts add up to eight pieces: 2 + 1 + 1 + 1 + 1 + 2.
			d.gameStartPieces = new[] { StartPiece("Plant1", 2), StartPiece("RollingStone", 1), StartPiece("Rock", 1), StartPiece("Pickup", 1), StartPiece("Egg", 1), StartPiece("Monolith1", 2) };
			d.dailyRewardPieces = new[] { StartPiece("WildCard", 1) };
			d.rewardItem = Gems[0];
			d.turnsPerGame = 5;
			d.pointsPerGem = 100;

			var patterns = Build.Asset<PatternCollection>("Patterns");
			patterns.patterns = new[] { Pattern("Line3", PieceType.Unspecified, 0, 0, 1, 0, 2, 0), Pattern("Triangle3", PieceType.Unspecified, 0, 0, 1, 0, 0, 1) };
			MetaPattern = Pattern("MetaLine4", PieceType.BulbSeedling, 0, 0, 0, 1, 0, 2, 0, 3);

			GamePieceDefinition[] powerups = { water.pieceDefinition, Pieces["EndlessSeeds"].pieceDefinition, Pieces["WildCard"].pieceDefinition, Pieces["Egg"].pieceDefinition };
			var mixer = new AudioMixer { name = "Mixer" };
			// Music is 44100 × 60 samples at 44100 Hz, which is 60 seconds; the effect clip is
			// 22050 samples, which is half a second.
			AudioClip music = AudioClip.Create("WorldMusic", 44100 * 60, 1, 44100, false), sfx = AudioClip.Create("Sfx", 22050, 1, 44100, false);
			GameObject audio = Build.Prefab("AudioManager", go =>
			{
				var a = go.AddComponent<AudioManager>();
				a.musicSource = go.AddComponent<AudioSource>();
				a.sfxSource = go.AddComponent<AudioSource>();
				a.positionalSource = Build.Obj("Positional", go.transform).AddComponent<AudioSource>();
				a.worldMusic = music;
				// One effect clip serves every sound slot.
				a.waterPlacedClip = a.rollStoneClip = a.meterCountUpClip = a.gemEarnedClip = a.plantWateredClip = a.errorClip = sfx;
			});
			GameObject powerupInventory = Build.Prefab("PowerupInventory", go =>
			{
				var inv = go.AddComponent<Inventory>();
				inv.persistInventory = true;
				inv.inventorySaveID = "pow_";
				// The capacity equals the four power-ups.
				inv.maxItemCount = powerups.Length;
			});
			GameObject arrow = Build.Prefab("HintArrow", go => go.AddComponent<HintArrow>());

			gameState = Build.Prefab("GameState", go =>
			{
				var g = go.AddComponent<GardenGame>();
				g.defaultGameDef = d;
				g.allGameplayPieceDefs = boardDefs;
				g.allMetaInventoryItemPossibilities = Gems;
				g.allPowerupItems = powerups;
				// The cheat items are water, seeds, endless seeds, the wild card and the egg.
				g.mDebugCheatItems = new[] { water.pieceDefinition, seeds, powerups[1], powerups[2], powerups[3] };
				g.powerupInventoryPrefab = powerupInventory.GetComponent<Inventory>();
				g.audioManagerPrefab = audio.GetComponent<AudioManager>();
				g.audioMixer = mixer;
				g.defaultMixerGroup = new AudioMixerGroup { name = "Master", audioMixer = mixer };
				g.sfxMixerGroup = new AudioMixerGroup { name = "SFX", audioMixer = mixer };
				g.musicMixerGroup = new AudioMixerGroup { name = "Music", audioMixer = mixer };
				g.mPlaceItemClip = sfx;
				g.patterns = patterns;
				g.pickupPrefab = pickup;
				g.mDebugPrefab = Pieces["Rock"];
				g.dragTargetPrefab = Build.Prefab("GemDragTarget", t => t.AddComponent<GemTableDragTarget>()).GetComponent<GemTableDragTarget>();
				g.scoreTextPrefab = Build.Prefab("ScoreText", t => t.AddComponent<TextMesh>()).GetComponent<TextMesh>();
				g.bonusLineRendererFXPrefab = Build.Prefab("Beam", t => t.AddComponent<LineRenderer>()).GetComponent<LineRenderer>();
				g.mosaicGemCompletedMaterial = new Material(Mat);
				// This is set before the reflection loop, which fills only GameObject fields that
				// are still null, so these keep the arrow prefab.
				g.hintArrowPrefab = g.hintArrow_CommitPrefab = arrow;
				// Every other effect and highlight prefab is a blank one named after its field.
				foreach (FieldInfo f in typeof(GardenGame).GetFields())
					if (f.FieldType == typeof(GameObject) && f.GetValue(g) == null) f.SetValue(g, Fx(f.Name));
				// This second Inventory is the meta inventory; unlike the power-up inventory it
				// gets no save ID here.
				var meta = go.AddComponent<Inventory>();
				meta.persistInventory = true;
				go.AddComponent<WorldInteraction>();
				// Debug builds show the hovered piece's cell, beside the WorldInteraction it reads.
				if (Debug.isDebugBuild) go.AddComponent<GridDebugGUI>();
			});

			fade = Build.Prefab("LoadingTransitionCamera", go =>
			{
				// Depth 100 makes this camera render after cameras with a lower depth, so the fade
				// overlay is drawn over them.
				go.AddComponent<Camera>().depth = 100;
				// The overlay is a UI Image child, which ScreenFadeManager tints and enables.
				go.AddComponent<ScreenFadeManager>().fadeImage = Build.UI("Fade", go.transform).AddComponent<Image>();
			});
			iconRig = Build.Prefab("IconRenderRig", go =>
			{
				go.transform.position = new Vector3(0f, -100f, 0f);
				GameObject c = Build.Obj("IconCamera", go.transform);
				Camera cam = c.AddComponent<Camera>();
				// Icons render into a 64 × 64 texture with a 16-bit depth buffer.
				cam.targetTexture = new RenderTexture(64, 64, 16);
				c.AddComponent<GamePieceIconManager>().renderCamera = cam;
			});
		}
	}
}
