using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
	/// <summary>A new player's first steps: accept the privacy policy and close the patch notes.</summary>
	public static readonly string[] Welcome = { "click AcceptPrivacyButton", "click ClosePatchNotesButton" };
	/// <summary>The start program's settings (environment variables).</summary>
	public readonly Dictionary<string, string> Settings = new Dictionary<string, string> { ["GARDEN_STEAM_USER"] = "tester" };

	public GameRun(bool debugBuild = false)
	{
		Settings["GARDEN_DEBUG_BUILD"] = debugBuild ? "1" : "0";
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
		return Run(script, null);
	}

	/// <summary>Runs the first steps, then the commands (then quit).</summary>
	public string Play(string[] first, params string[] commands)
	{
		return Play(first.Concat(commands).ToArray());
	}

	/// <summary>Types the commands (then quit) on standard input, one every pauseMs, as a player at the console.</summary>
	public string Type(int pauseMs, params string[] commands)
	{
		return Run(null, input =>
		{
			foreach (string c in commands.Append("quit"))
			{
				Thread.Sleep(pauseMs);
				input.WriteLine(c);
				input.Flush();
			}
		});
	}

	string Run(string script, Action<StreamWriter> type)
	{
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
		psi.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "Launcher.dll"));
		psi.ArgumentList.Add("--fast");
		if (script != null) psi.ArgumentList.Add(script);
		psi.Environment["GARDEN_DATA_PATH"] = DataPath;
		foreach (var s in Settings) psi.Environment[s.Key] = s.Value;
		using (Process p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			type?.Invoke(p.StandardInput);
			Assert.True(p.WaitForExit(120000), "the game did not end");
			return output.Result + err.Result;
		}
	}

	/// <summary>The lines of the last `show` output that start with prefix (e.g. "state:", "round:").</summary>
	public static string Last(string output, string prefix)
	{
		return output.Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.StartsWith(prefix)) ?? "";
	}
}
