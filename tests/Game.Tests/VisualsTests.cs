/*
 * Checks the debug overlays after a rock is dragged: the frame rate must lie between 25 and 35,
 * and the hovered piece line must give the rock's axial cell and its cube form.
 */
using System.Text.RegularExpressions;
using Xunit;

public class VisualsTests
{
	[Fact]
	public void DebugOverlaysShowTheFrameRateAndTheHoveredPiecesCell()
	{
		var run = new GameRun(debugBuild: true);
		string output = run.Play(GameRun.Welcome, "click PlayButton", "wait 4",
			"click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 3", "drag Rock Rock", "wait 1", "show");

		string gui = GameRun.Last(output, "gui:");
		Assert.InRange(int.Parse(Regex.Match(gui, @"(\d+) FPS").Groups[1].Value), 25, 35);
		Match rock = Regex.Match(GameRun.Last(output, "cells:"), @" (-?\d+),(-?\d+)=Rock");
		int q = int.Parse(rock.Groups[1].Value), r = int.Parse(rock.Groups[2].Value);
		// The cube form puts -q - r in the middle, so a rock at axial (2, -3) must read cube:(2,
		// 1, -3).
		Assert.Contains($"Type: Rock. axial: ({q}, {r}), cube:({q}, {-q - r}, {r})", gui);
	}
}
