// Stand-in for the engine (UnityEngine): TextMesh, ParticleEmitter, ParticleSystem as plain state.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class ParticleEmitter : Component
	{
		internal int m_Emitted;
		public bool emit { get; set; } = true;
		public float maxEmission { get; set; } = 10f;
		public float maxSize { get; set; } = 1f;
		public Vector3 rndVelocity { get; set; }
		public void Emit(int count) { m_Emitted += count; }
		public void ClearParticles() { m_Emitted = 0; }
	}

	public sealed class ParticleSystem : Component
	{
		internal bool m_Playing;
		public bool loop { get; set; } = true;
		public void Play() { m_Playing = true; }
		/// <summary>
		/// withChildren is ignored here, while Unity also plays the child particle systems.
		/// </summary>
		public void Play(bool withChildren) { m_Playing = true; }
		public void Stop() { m_Playing = false; }
	}
}
