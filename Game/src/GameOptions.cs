/*
 * Stores and applies player settings for screen mode, resolution, quality level, and sound effects
 * and music volume. LoadOptions must run first: it reads the current screen state and the saved
 * values through SaveGame, then applies each with saving turned off. The volume setters map a 0 to
 * 100 percent onto the mixer's -80 to 0 dB range with a quarter-circle curve, so loudness changes
 * slowly near full volume and steeply near zero.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour
{
    static bool m_Fullscreen;
    const float MAX_DB = 0f;
    const float MIN_DB = -80f;
    static Resolution m_Resolution;
    static bool initialized;

    const int DEFAULT_VOLUME_PERCENT = 100;
    static int sfxVolume;
    static int musicVolume;
    static int qualityLevel;

    public static void LoadOptions()
    {
        m_Fullscreen = Screen.fullScreen;
        m_Resolution = Screen.currentResolution;
        Debug.Log("Resolution at load: " + m_Resolution);

        sfxVolume = SaveGame.GetInt("SoundFX", DEFAULT_VOLUME_PERCENT);
        SetSFXVolume(sfxVolume, false);

        musicVolume = SaveGame.GetInt("Music", DEFAULT_VOLUME_PERCENT);
        SetMusicVolume(musicVolume, false);

        initialized = true;

        // The quality default reuses the volume default of 100, which SetQualityLevel clamps to
        // the highest defined quality level.
        qualityLevel = SaveGame.GetInt("quality", DEFAULT_VOLUME_PERCENT);
        SetQualityLevel(qualityLevel, false);
    }

    public static Resolution GetCurrentResolution()
    {
        return m_Resolution;
    }

    public static bool GetFullscreen()
    {
        return m_Fullscreen;
    }

    public static int GetQualityLevel()
    {
        return qualityLevel;
    }

    public static void SetResolution(Resolution res)
    {
        Screen.SetResolution(res.width, res.height, m_Fullscreen);
        // Keeps the stored fullscreen flag and leaves m_Resolution unchanged.
        PlayerPrefs.Save();
    }

    public static void SetFullscreen(bool fullscreen)
    {
        Screen.fullScreen = fullscreen;
        m_Fullscreen = fullscreen;
    }

    public static void SetQualityLevel(int qualityLevel, bool save = true)
    {
        int highestLevel = QualitySettings.names.Length - 1;
        int idx = Mathf.Clamp(qualityLevel, 0, highestLevel);
        // The parameter hides the static field, so the clamped value is written to the parameter
        // and, through the class name, to the static.
        qualityLevel = idx;
        GameOptions.qualityLevel = idx;
        Debug.Log("Setting quality level: " + QualitySettings.names[qualityLevel]);

        QualitySettings.SetQualityLevel(idx);

        if (save)
        {
            SaveGame.SetInt("quality", idx);
        }
    }

    public static int GetSFXVolume()
    {
        return sfxVolume;
    }

    public static int GetMusicVolume()
    {
        return musicVolume;
    }

    public static void SetSFXVolume(float percent, bool doSave = true)
    {
        // The volumes are controlled in exponential dB.
        // Pick a function to move through the appropriate level of dBs.
        float decibels = 0f;

        sfxVolume = (int)percent;
        SaveGame.SetInt("SoundFX", (int)percent, doSave);

        // Any percent above 100 gives 0 dB, the same as 100 percent.
        if (percent > 100)
        {
            decibels = Mathf.Lerp(0f, 0f, (percent - 100f) / (100f - 1f));
        }
        else
        {
            percent /= 100f;

            // Worked example for 50 percent: p 0.5, b -0.5, h = sqrt(0.75) ≈ 0.866, giving about
            // -10.7 dB. A percent of 0 gives -80 dB and 100 gives 0 dB.
            float b = percent - 1f;
            float h = Mathf.Sqrt(1f - b * b);

            decibels = Mathf.Lerp(MIN_DB, MAX_DB, h);
        }

        // SetFloat returns false when the mixer has no exposed parameter with that name, which is
        // what the log reports.
        bool result = GardenGame.Instance().audioMixer.SetFloat("SoundFX", decibels);
        if (!result)
        {
            Debug.Log("WHY");
        }
    }

    public static void SetMusicVolume(float percent, bool doSave = true)
    {
        // The volumes are controlled in exponential dB.
        // Pick a function to move through the appropriate level of dBs.
        float decibels = 0f;

        musicVolume = (int)percent;
        SaveGame.SetInt("Music", (int)percent, doSave);

        if (percent > 100)
        {
            decibels = Mathf.Lerp(0f, 0f, (percent - 100f) / (100f - 1f));
        }
        else
        {
            percent /= 100f;

            float b = percent - 1f;
            float h = Mathf.Sqrt(1f - b * b);

            decibels = Mathf.Lerp(MIN_DB, MAX_DB, h);
        }

        bool result = GardenGame.Instance().audioMixer.SetFloat("Music", decibels);
        // The phonograph channel gets the same level, but only the Music call's result is checked.
        GardenGame.Instance().audioMixer.SetFloat("PhonographMusic", decibels);
        if (!result)
        {
            Debug.Log("WHY");
        }
    }
}
