// Stand-in for Unity's sound: AudioClip, AudioSource (playing state only, nothing heard) and AudioListener.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float endTime, oneShotEndTime;

		// Sound runs on real time, whatever Time.timeScale says.
		public bool isPlaying
		{
			get
			{
				float now = Time.realtimeSinceStartup;
				return (playing && (loop || now < endTime)) || now < oneShotEndTime;
			}
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			endTime = Time.realtimeSinceStartup + Duration(clip);
		}
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) oneShotEndTime = Math.Max(oneShotEndTime, Time.realtimeSinceStartup + Duration(clip));
		}
		public void Stop() { playing = false; oneShotEndTime = 0f; }
		float Duration(AudioClip c) { return pitch == 0f ? float.MaxValue : c.length / Math.Abs(pitch); }

		// As Unity: a temporary "One shot audio" object that goes once the clip has played.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}
}
