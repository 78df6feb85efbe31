using UnityEngine;

/// <summary>
/// Shared particle effects of a mission. Each effect type has one emitter instance that is moved to
/// where the effect is wanted and emits a burst there, so any number of explosions can show at once
/// without creating objects during play.
/// </summary>
public class ParticleSpawnManager : MonoBehaviour
{
	public enum Emitters
	{
		None,
		SmallExplosion,
		
		Length
	}
	
	public enum HTSpriteSheetEmitters
	{
		None,
		Explosion,
		
		Length
	}
	
	public static ParticleSpawnManager mSelf;
	
	// prefabs indexed by Emitters / HTSpriteSheetEmitters; None has no prefab
	public ParticleEmitter[] m_EmitterPrefabs;
	public ParticleEmitter[] m_HTSpriteSheetEmitterPrefabs;
	
	private ParticleEmitter[] m_Emitters = new ParticleEmitter[(int)Emitters.Length];
	private ParticleEmitter[] m_HTSpriteSheetEmitters = new ParticleEmitter[(int)HTSpriteSheetEmitters.Length];
	
	void Awake()
	{
		mSelf = this;
	}
	
	void OnDestroy()
	{
		if(mSelf == this)
		{
			mSelf = null;
		}
	}
	
	/// <summary>
	/// Creates up front the emitters the scene's sprites and laser beams detonate or hit with.
	/// </summary>
	public void CreateInstances(SpriteBase[] sprites)
	{
		for(int i = 0; i < sprites.Length; i++)
		{
			GetInstance(m_EmitterPrefabs, m_Emitters, (int)sprites[i].m_DetonationEmitter1);
			GetInstance(m_EmitterPrefabs, m_Emitters, (int)sprites[i].m_DetonationEmitter2);
			GetInstance(m_HTSpriteSheetEmitterPrefabs, m_HTSpriteSheetEmitters, (int)sprites[i].m_DetonationEmitterHT);
		}
		for(int i = 0; i < LaserBeam.mLaserBeams.Count; i++)
		{
			if(LaserBeam.mLaserBeams[i] != null)
			{
				GetInstance(m_EmitterPrefabs, m_Emitters, (int)LaserBeam.mLaserBeams[i].m_HitEmitter);
			}
		}
	}
	
	public static void SpawnEmitter(Emitters emitter, int count, Vector3 position)
	{
		if(mSelf != null)
		{
			Emit(mSelf.GetInstance(mSelf.m_EmitterPrefabs, mSelf.m_Emitters, (int)emitter), count, position);
		}
	}
	
	public static void SpawnHTSpriteSheetEmitter(HTSpriteSheetEmitters emitter, Vector3 position)
	{
		if(mSelf != null)
		{
			Emit(mSelf.GetInstance(mSelf.m_HTSpriteSheetEmitterPrefabs, mSelf.m_HTSpriteSheetEmitters, (int)emitter), 1, position);
		}
	}
	
	private static void Emit(ParticleEmitter instance, int count, Vector3 position)
	{
		if(instance != null)
		{
			instance.transform.position = position;
			instance.Emit(count);
		}
	}
	
	private ParticleEmitter GetInstance(ParticleEmitter[] prefabs, ParticleEmitter[] instances, int index)
	{
		if(index <= 0 || index >= instances.Length || prefabs == null || index >= prefabs.Length || prefabs[index] == null)
		{
			return null;
		}
		if(instances[index] == null)
		{
			instances[index] = (ParticleEmitter)Instantiate(prefabs[index]);
			instances[index].transform.parent = transform;
			instances[index].emit = false;
		}
		return instances[index];
	}
}
