// Registers the game's content with the engine stand-in: the scenes the code loads by name and the
// Resources prefabs (Assets). "Entry" is the first scene: the GameLoader, which boots the game, and a camera.
using UnityEngine;

namespace Launcher
{
	public static class Content
	{
		public static void Register()
		{
			Assets.Register();
			Engine.RegisterScene("Entry", Entry);
			Engine.RegisterScene("MenuScene", MenuScene.Build);
			Engine.RegisterScene("World1", World1.Build);
		}

		static void Entry()
		{
			Build.Obj("GameLoader").AddComponent<GameLoader>();
			GameObject cam = Build.Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
		}
	}
}
