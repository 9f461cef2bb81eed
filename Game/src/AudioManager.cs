using UnityEngine;

/// <summary>
/// Audio event hub, made by GardenGame.Awake from its prefab. The world music plays on
/// musicSource (the launch screen plays the menu music itself), effects on sfxSource, and
/// effects placed in the world on positionalSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource sfxSource;
    public AudioSource positionalSource;

    public AudioClip worldMusic;
    public AudioClip waterPlacedClip;
    public AudioClip rollStoneClip;
    public AudioClip meterCountUpClip;
    public AudioClip gemEarnedClip;
    public AudioClip plantWateredClip;
    public AudioClip errorClip;

    static AudioManager live;

    public static AudioManager Instance()
    {
        return GardenGame.Instance().audioManager;
    }

    /// <summary>
    /// Sets the music to loop. A manager left from before a game reset is removed, so its music
    /// stops.
    /// </summary>
    public void Init()
    {
        if (live && live != this)
        {
            Destroy(live.gameObject);
        }
        live = this;
        musicSource.loop = true;
    }

    public void Event_EnteredMainMenu()
    {
        musicSource.Stop();
    }

    // Entering the world or ending a round: the world music plays on, started if it is not playing.
    public void Event_GameFinished()
    {
        if (!musicSource.isPlaying)
        {
            musicSource.clip = worldMusic;
            musicSource.Play();
        }
    }

    public void Event_WaterPlaced(GamePiece water)
    {
        PlayAt(waterPlacedClip, water.transform.position);
    }

    public void Event_RollStone(Vector3 position)
    {
        PlayAt(rollStoneClip, position);
    }

    public void Event_PlantWatered(Vector3 position)
    {
        PlayAt(plantWateredClip, position);
    }

    public void Event_MeterCountUp()
    {
        sfxSource.PlayOneShot(meterCountUpClip);
    }

    public void Event_GemEarned()
    {
        sfxSource.PlayOneShot(gemEarnedClip);
    }

    public void Event_Error()
    {
        sfxSource.PlayOneShot(errorClip);
    }

    void PlayAt(AudioClip clip, Vector3 position)
    {
        positionalSource.transform.position = position;
        positionalSource.PlayOneShot(clip);
    }
}
