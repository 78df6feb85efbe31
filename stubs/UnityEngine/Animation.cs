// Stand-in for the engine (UnityEngine): Animation as plain state; a played clip counts as playing for
// its length (unless it clamps forever), nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal float m_Length = 1f;
		internal AnimationClip(string name, float length = 1f) { m_Name = name; m_Length = length; }
	}

	public sealed class AnimationState
	{
		internal string m_Name;
		internal float m_Length = 1f;
		public float speed { get; set; } = 1f;
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationState> m_States = new List<AnimationState>();
		string m_Playing;
		float m_StartedAt;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		internal override void OnCloned() { m_States = new List<AnimationState>(m_States); }

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States) if (s.m_Name == name) return s;
				if (clip == null || clip.name != name) return null;
				AnimationState state = new AnimationState { m_Name = name, m_Length = clip.m_Length };
				m_States.Add(state);
				return state;
			}
		}

		/// <summary>Used by the player to give the animation a named clip.</summary>
		internal void AddClip(AnimationClip c) { m_States.Add(new AnimationState { m_Name = c.name, m_Length = c.m_Length }); if (clip == null) clip = c; }

		public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }

		public bool Play() { if (clip == null) return false; Start(clip.name); return true; }
		/// <summary>
		/// CrossFade switches to the named animation at once with no blend here, unlike Unity,
		/// where the default fade lasts 0.3 seconds.
		/// </summary>
		public void CrossFade(string name) { Start(name); }
		void Start(string name) { m_Playing = name; m_StartedAt = Time.time; }
		public void Stop() { m_Playing = null; }
		public void Rewind() { m_StartedAt = Time.time; }
		public void Rewind(string name) { if (m_Playing == name) m_StartedAt = Time.time; }

		public bool IsPlaying(string name)
		{
			if (m_Playing != name) return false;
			AnimationState s = this[name];
			float length = s != null ? s.m_Length / System.Math.Max(s.speed, 1e-4f) : 1f;
			return wrapMode == WrapMode.ClampForever || Time.time - m_StartedAt < length;
		}
	}
}
