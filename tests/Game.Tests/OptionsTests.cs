/*
 * Checks that values set on the options screen reach the save file and come back on the next
 * start. It also checks in process that the GameOptions volume setters drive the audio mixer and
 * store their values. Db reads a mixer parameter in decibels and fails the test if the parameter
 * is missing.
 */
using System;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	[Fact]
	public void OptionsAreSavedAndReadAgainOnTheNextStart()
	{
		var run = new GameRun();
		string first = run.Play(GameRun.Welcome, "click OptionsButton", "show",
			"set SfxVolumeSlider 50", "set MusicVolumeSlider 20", "set QualityDropdown 1", "set ResolutionDropdown 0", "set FullscreenToggle false", "click OptionsBackButton", "click OptionsButton", "show");
		string second = run.Play("click OptionsButton", "show");

		string[] shows = first.Split("> show");
		// These are the defaults on a first start: a 1920 x 1080 label, fullscreen on, Ultra
		// quality and both volumes at 100.
		Assert.Contains("OptionsScreen: Title=\"Options\" Label=\"1920 x 1080\" FullscreenToggle=on Label=\"Ultra\" SfxVolumeSlider=100 MusicVolumeSlider=100", shows[1]);
		Assert.Contains("Label=\"1280 x 720\" FullscreenToggle=off", shows[2]);
		Assert.Contains("Setting quality level: Low", first);
		var save = SaveTests.ReadSave(run);
		Assert.Equal((50, 20, 1), (save.intValues["SoundFX"], save.intValues["Music"], save.intValues["quality"]));
		// Only the text before the first "> " prompt is searched, so the stored Low quality must
		// be applied while the game loads, before any command runs.
		Assert.Contains("Setting quality level: Low", second.Substring(0, second.IndexOf("> ")));
		Assert.Contains("Label=\"1280 x 720\" FullscreenToggle=off Label=\"Low\" SfxVolumeSlider=50 MusicVolumeSlider=20", second);
	}

	[Fact]
	public void VolumesReachTheMixerAlongTheirCurveAndAreStored()
	{
		var mixer = InProcess.Game().audioMixer;
		float Db(string name) { float v; Assert.True(mixer.GetFloat(name, out v)); return v; }

		GameOptions.SetSFXVolume(50);
		GameOptions.SetMusicVolume(0);
		// A volume of 50 maps to -80 + 80 * sqrt(0.75), about -10.7 dB, while a music volume of 0
		// gives -80 dB on both the Music and PhonographMusic groups.
		Assert.Equal(-80f + 80f * MathF.Sqrt(0.75f), Db("SoundFX"), 3);
		Assert.Equal(-80f, Db("Music"), 3);
		Assert.Equal(-80f, Db("PhonographMusic"), 3);
		Assert.Equal((50, 0), (SaveGame.GetInt("SoundFX", -1), SaveGame.GetInt("Music", -1)));

		GameOptions.SetSFXVolume(100);
		GameOptions.SetMusicVolume(150, false);
		// Full volume is 0 dB.
		Assert.Equal(0f, Db("SoundFX"), 3);
		Assert.Equal(0f, Db("Music"), 3);
		// Music volume 150 still reaches the mixer as 0 dB, but GetMusicVolume returns the 150
		// that was passed in.
		Assert.Equal(150, GameOptions.GetMusicVolume());
		Engine.Reset();
	}
}
