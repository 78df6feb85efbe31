using UnityEngine;

/// <summary>
/// A chain of explosions over a large sprite (a boss): StartSequence(n) sets off n explosions at
/// random points of its meshes, one every m_Interval seconds, then raises OnSequenceComplete.
/// </summary>
public class MeshExplosionSequence : MonoBehaviour
{
	public delegate void OnSequenceComplete_EventHandler(MeshExplosionSequence sender);
	public event OnSequenceComplete_EventHandler OnSequenceComplete;
	
	public ParticleSpawnManager.Emitters m_Emitter = ParticleSpawnManager.Emitters.SmallExplosion;
	public int m_ParticleCount = 15;
	public float m_Interval = 0.15f;
	public AudioClip m_Audio_Explosion;
	
	private int m_Remaining;
	private float m_NextExplosion;
	
	public void StartSequence(int explosions)
	{
		m_Remaining = explosions;
		m_NextExplosion = Time.time;
	}
	
	void Update()
	{
		if(m_Remaining <= 0 || Time.time < m_NextExplosion)
		{
			return;
		}
		m_Remaining--;
		m_NextExplosion = Time.time + m_Interval;
		
		Vector3 position = transform.position;
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		if(renderers.Length > 0)
		{
			Bounds bounds = renderers[Random.Range(0, renderers.Length)].bounds;
			position = new Vector3(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y), 0);
		}
		ParticleSpawnManager.SpawnEmitter(m_Emitter, m_ParticleCount, position);
		if(m_Audio_Explosion != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Audio_Explosion, position, SharedCode.GameOptions.SoundVolume);
		}
		
		if(m_Remaining == 0 && OnSequenceComplete != null)
		{
			OnSequenceComplete(this);
		}
	}
}
