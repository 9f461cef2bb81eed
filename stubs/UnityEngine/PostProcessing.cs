// Unity engine stand-in: post-processing volume and profile (state only).
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
	public class PostProcessEffectSettings : ScriptableObject
	{
		public bool active = true;
	}

	public sealed class PostProcessProfile : ScriptableObject
	{
		public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
		{
			foreach (PostProcessEffectSettings s in settings) if (s is T t) { outSetting = t; return true; }
			outSetting = null;
			return false;
		}
		public T AddSettings<T>() where T : PostProcessEffectSettings
		{
			T s = CreateInstance<T>();
			settings.Add(s);
			return s;
		}
	}

	public sealed class PostProcessVolume : MonoBehaviour
	{
		public PostProcessProfile sharedProfile;
		public bool isGlobal;
		public float weight = 1f;
		public float priority;
		public PostProcessProfile profile { get { return sharedProfile; } set { sharedProfile = value; } }
	}
}
