// Unity engine stand-in: audio components and mixer (no sound; they keep what the game sets).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { m_name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		double m_start = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		// Playing lasts for the clip's length (forever when looping).
		public bool isPlaying
		{
			get { return m_start >= 0 && clip != null && (loop || Time.s_time - m_start < clip.length); }
		}
		public void Play() { m_start = Time.s_time; }
		public void Stop() { m_start = -1; }
		/// <summary>
		/// Plays nothing and leaves isPlaying unchanged, unlike Unity, which plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> m_values = new Dictionary<string, float>();
		/// <summary>
		/// Accepts any name and returns true, unlike Unity, which returns false for a parameter the
		/// mixer does not expose.
		/// </summary>
		public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return m_values.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; }
	}
}
