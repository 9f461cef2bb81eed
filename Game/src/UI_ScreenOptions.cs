using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Options screen: shows the GameOptions values in its controls and applies each change through
/// GameOptions, which saves it. The volume sliders run 0..100 percent.
/// </summary>
public class UI_ScreenOptions : UIScreen_Base
{
    public Dropdown resolution;
    public Toggle fullscreen;
    public Dropdown quality;
    public Slider sfxVolume;
    public Slider musicVolume;

    List<Resolution> resolutions = new List<Resolution>();
    // Set while OnEnable fills the controls, so their change events apply nothing.
    bool refreshing;

    void Awake()
    {
        resolution.onValueChanged.AddListener(OnResolutionChanged);
        fullscreen.onValueChanged.AddListener(OnFullscreenChanged);
        quality.onValueChanged.AddListener(OnQualityChanged);
        sfxVolume.onValueChanged.AddListener(OnSFXVolumeChanged);
        musicVolume.onValueChanged.AddListener(OnMusicVolumeChanged);
    }

    void OnEnable()
    {
        refreshing = true;
        // The size in effect, which a change in this session has already set.
        int width = Screen.width, height = Screen.height;
        int shown = 0;
        List<string> labels = new List<string>();
        resolutions.Clear();
        // One entry per size; the list repeats sizes for each refresh rate.
        foreach (Resolution r in Screen.resolutions)
        {
            string label = r.width + " x " + r.height;
            if (labels.Contains(label))
            {
                continue;
            }
            if (r.width == width && r.height == height)
            {
                shown = labels.Count;
            }
            labels.Add(label);
            resolutions.Add(r);
        }
        resolution.ClearOptions();
        resolution.AddOptions(labels);
        resolution.value = shown;

        quality.ClearOptions();
        quality.AddOptions(new List<string>(QualitySettings.names));
        quality.value = GameOptions.GetQualityLevel();
        fullscreen.isOn = GameOptions.GetFullscreen();
        sfxVolume.maxValue = musicVolume.maxValue = 100;
        sfxVolume.value = GameOptions.GetSFXVolume();
        musicVolume.value = GameOptions.GetMusicVolume();
        refreshing = false;

        SelectDefaultButton();
    }

    void OnResolutionChanged(int index)
    {
        if (!refreshing)
        {
            GameOptions.SetResolution(resolutions[index]);
        }
    }

    void OnFullscreenChanged(bool on)
    {
        if (!refreshing)
        {
            GameOptions.SetFullscreen(on);
        }
    }

    void OnQualityChanged(int index)
    {
        if (!refreshing)
        {
            GameOptions.SetQualityLevel(index);
        }
    }

    void OnSFXVolumeChanged(float percent)
    {
        if (!refreshing)
        {
            GameOptions.SetSFXVolume(percent);
        }
    }

    void OnMusicVolumeChanged(float percent)
    {
        if (!refreshing)
        {
            GameOptions.SetMusicVolume(percent);
        }
    }

    public void OnBTN_Back()
    {
        gameObject.SetActive(false);
    }
}
