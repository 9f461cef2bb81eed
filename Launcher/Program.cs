// The start program: does the Unity player's part for the game on the engine stand-in. It registers the
// content, loads "Entry" (GameLoader boots the game), runs frames in real time and reads one command a line
// from the command file or standard input (read on a background thread, so frames keep running in real time),
// standing in for keyboard, mouse and screen. The game's Debug log lines are printed as they happen. It ends
// on `quit`, on Application.Quit (the game's exit buttons), or a second after the last command.
//
//   dotnet run --project Launcher -- [--fast] [commandFile]
//   --fast   simulated time: frames run only for the commands (wait, and the frames a command needs), then a
//            second after the last one, so a command file takes the same time on every run
// Settings (environment variables):
//   GARDEN_DATA_PATH     folder of the PlayerPrefs (options), analytics logs, and by default the Steam folder
//                        and tracker (default ~/.garden-data); two runs with the same folder continue the save
//   GARDEN_DEBUG_BUILD=1 a debug build (cheat keys, debug buttons and overlays)
//   GARDEN_VERSION       the game's version (default 1.0.0)
//   GARDEN_STEAM_PATH    the Steam folder (default <data path>/steam): the save is remote/<user>/ever_save.bin
//                        there, the leaderboard.txt is shared by its users
//   GARDEN_STEAM_USER    the Steam user (default: the system user)
//   GARDEN_TRACKER_PATH  the bug tracker's folder (default <data path>/tracker)
//   GARDEN_OFFLINE=1     the network is not reachable (Application.internetReachability)
//
// Commands (`help` prints them):
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Launcher
{
	public static class Program
	{
		public const string Help =
@"key <combo>           press keys for a frame: key Escape, key LeftShift+1, key LeftShift+LeftAlt+2 (KeyCode names)
click <name>          click the active object of that name: a UI button (when interactable and no full-screen
                      screen is drawn above it), or a world object (mouse on it: OnMouseDown/OnMouseUp, as
                      when the mouse ray hits its collider)
gui <text>            click the OnGUI button with that text
drag <cell> <cell>    mouse down on a board cell, move to the other, release (the same cell twice: a touch);
                      a cell is q,r or the name or type of its top piece (RollingStone, Dirt, Plant1...)
drop [display] <slot> <target>   drag the inventory item in that slot of a visible inventory display onto a
                      board cell, a world object or a UI object that takes drops (by name)
type <name> <text>    type text into the input field of that name (as the keyboard does, then leave it)
set <name> <value>    set the toggle (true/false), slider (number) or dropdown (option index) of that name
wait <seconds>        run frames
show                  the screen: game state, active UI with texts, the player message, world objects, the
                      daily mosaic's preview (garden in view), OnGUI lines, the board
quit                  Application.Quit (the game has saved as it goes)
help                  this list; lines starting with # are comments";

		public static int Main(string[] args)
		{
			bool fast = args.Contains("--fast");
			// The stand-in services (store, ads, bug tracker) are reached as online ones, unless GARDEN_OFFLINE=1.
			Engine.Reachability = Environment.GetEnvironmentVariable("GARDEN_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			string file = args.FirstOrDefault(a => a != "--fast");
			if (file != null && !File.Exists(file))
			{
				Console.WriteLine("no command file " + file);
				return 1;
			}
			bool echo = file != null || Console.IsInputRedirected;
			Console.WriteLine("data path: " + Engine.DataPath + (Engine.DebugBuild ? " (debug build)" : ""));
			var lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				using (TextReader r = file != null ? File.OpenText(file) : Console.In)
					for (string l; (l = r.ReadLine()) != null;) lines.Add(l);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			Player.Register();
			var player = new Player(!fast);
			player.Boot();
			while (!player.Done)
			{
				string line;
				// --fast: frames run only for the commands, so simulated time does not depend on how fast lines arrive.
				if (lines.TryTake(out line, fast ? Timeout.Infinite : 0))
				{
					if (echo && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Console.WriteLine("> " + line);
					Print(player.Execute(line));
				}
				else if (lines.IsCompleted)
				{
					player.Frames(1f);
					Print(player.Execute("quit"));
				}
				else player.Frame();
			}
			return 0;
		}

		static void Print(string s)
		{
			if (s.Length > 0) Console.WriteLine(s);
		}
	}
}
