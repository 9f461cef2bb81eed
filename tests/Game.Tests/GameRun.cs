using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the start program (Launcher) as its own process, as a player starts the game, on a data path
/// of this run's own, with commands as the player types them; frames run in simulated time (--fast).
/// Two plays on one GameRun are two starts of the game on the same save.
/// </summary>
public sealed class GameRun
{
	public readonly string DataPath = Directory.CreateTempSubdirectory("garden-test").FullName;
	readonly bool debugBuild;

	public GameRun(bool debugBuild = false)
	{
		this.debugBuild = debugBuild;
	}

	public string Path(string relative)
	{
		return System.IO.Path.Combine(DataPath, relative);
	}

	/// <summary>Runs the commands (then quit) and returns everything the program printed.</summary>
	public string Play(params string[] commands)
	{
		string script = Path("script-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllLines(script, commands.Append("quit"));
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
		psi.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "Launcher.dll"));
		psi.ArgumentList.Add("--fast");
		psi.ArgumentList.Add(script);
		psi.Environment["GARDEN_DATA_PATH"] = DataPath;
		psi.Environment["GARDEN_DEBUG_BUILD"] = debugBuild ? "1" : "0";
		psi.Environment["GARDEN_STEAM_USER"] = "tester";
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000), "the game did not end");
			return output + err.Result;
		}
	}

	/// <summary>The lines of the last `show` output that start with prefix (e.g. "state:", "round:").</summary>
	public static string Last(string output, string prefix)
	{
		return output.Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.StartsWith(prefix)) ?? "";
	}
}
