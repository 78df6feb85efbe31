// Stand-in for the engine (UnityEngine): AudioSource and AudioClip; no sound is played, only the state kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float m_Length = 1f;
		internal AudioClip(string name, float length = 1f) { m_Name = name; m_Length = length; }
	}

	public sealed class AudioSource : Behaviour
	{
		internal static List<AudioClip> mPlayedAtPoint = new List<AudioClip>();
		bool m_Playing;
		float m_StartedAt;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		// A clip that does not loop ends after its length.
		public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.time - m_StartedAt < clip.m_Length); } }

		public void Play() { m_Playing = true; m_StartedAt = Time.time; }
		public void Pause() { m_Playing = false; }
		public void Stop() { m_Playing = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { mPlayedAtPoint.Add(clip); }
	}
}
