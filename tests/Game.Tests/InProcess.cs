using System.IO;
using UnityEngine;

// In-process rule tests: a fresh engine on a data path of their own, and the start program's content
// (piece prefabs, game definition, the GameState prefab) without booting the game.
static class InProcess
{
	static readonly string dataPath = Directory.CreateTempSubdirectory("garden-unit").FullName;

	public static void Reset()
	{
		Engine.DataPath = dataPath;
		Engine.Reset();
		Launcher.Assets.Register();
	}

	// GardenGame made from "Prefabs/GameState" (with WorldInteraction and the meta Inventory), as the loader does.
	public static GardenGame Game()
	{
		Reset();
		return GardenGame.Instance();
	}
}
