/*
 * Plays a repeating burst effect made of one primary particle explosion plus groups of emitters
 * that fly outward from this object's position. Awake creates every particle instance up front.
 * Start schedules the first Detonate one second later, and each Detonate schedules the next one
 * three seconds on. Between bursts, Update moves each BurstProjectile's emitters along their
 * velocities and stops each emitter when its duration runs out.
 */
using UnityEngine;

public class BurstExplosion : MonoBehaviour 
{
	public ParticleSystem m_PrimaryExplosionPrefab;
	private ParticleSystem m_PrimaryExplosion;
	public BurstProjectile[] m_BurstProjectiles;
		
	private Transform m_Transform;
	
	// Use this for initialization
	void Awake () 
	{
		m_Transform = transform;
		
		// Initialize has to run here, before the first Update, because UpdateParticles reads the
		// arrays it allocates.
		for (int i = 0; i < m_BurstProjectiles.Length; ++i)
		{
			m_BurstProjectiles[i].Initialize();
		}
		
		// The primary explosion is created once and reused on every burst. Looping is turned off
		// so that each Play gives a single blast, and parenting it makes it follow this object.
		m_PrimaryExplosion = (ParticleSystem) Instantiate(m_PrimaryExplosionPrefab);
		m_PrimaryExplosion.Stop();
		m_PrimaryExplosion.loop = false;
		m_PrimaryExplosion.transform.parent = m_Transform;
	}
	
	void Start()
	{
		Invoke("Detonate", 1f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		float _time = Time.time;
		float _deltaTime = Time.deltaTime;
		
		for (int i = 0; i < m_BurstProjectiles.Length; ++i)
		{
			m_BurstProjectiles[i].UpdateParticles(_time, _deltaTime);
		}
	}
	
	public void Detonate()
	{ 
		//// Play Lead Explosion
		m_PrimaryExplosion.Play(true);
	
		for (int i = 0; i < m_BurstProjectiles.Length; ++i)
		{
			m_BurstProjectiles[i].Detonate(m_Transform.position);
		}
		
		// Each call reschedules itself, so after the first call bursts repeat every 3 seconds.
		// Each burst also restarts any emitters still flying from the previous one.
		Invoke("Detonate", 3);
	}
}
/// <summary>
/// Holds a fixed pool of m_MaxParticles emitter instances that share one start time. Each emitter
/// has its own direction and its own lifetime.
/// </summary>
[System.Serializable]
public class BurstProjectile
{
	public ParticleSystem m_ParticleSystemPrefab;
	
	private ParticleSystem[] m_ParticleSystems;
	private Transform[] m_Transforms;
	private Vector3[] m_Velocities;
	public int m_MaxParticles;
	public float m_BurstSpeed;
	public MinMaxF m_Duration;
	
	private float m_StartTime;
	private float[] m_Durations;
	private bool[] m_Playing;
	
	private Transform m_Transform;
	
	/// <summary>
	/// Velocities are unit length, so this value is the distance from the origin at which each
	/// emitter starts.
	/// </summary>
	public float m_OriginOffset;
	
	public void Initialize()
	{
		m_ParticleSystems = new ParticleSystem[m_MaxParticles];
		m_Transforms = new Transform[m_MaxParticles];
		m_Velocities = new Vector3[m_MaxParticles];
		m_Durations = new float[m_MaxParticles];
		m_Playing = new bool[m_MaxParticles];
		
		for (int i = 0; i < m_MaxParticles; ++i)
		{
			m_ParticleSystems[i] = (ParticleSystem) Object.Instantiate(m_ParticleSystemPrefab);
			m_ParticleSystems[i].Stop();
			m_Transforms[i] = m_ParticleSystems[i].transform;
			// Lifetimes are drawn once per emitter, so an emitter keeps the same duration on every
			// later detonation.
			m_Durations[i] = m_Duration.RandomF;
		}
	}
	
	public void Detonate(Vector3 origin)
	{
		for (int i = 0; i < m_MaxParticles; ++i)
		{
			m_Velocities[i] = GetRandomVelocity();
			// For example, a velocity of (0,0,1) with an offset of 0.5 places the emitter 0.5
			// units along +z from the origin.
			m_Transforms[i].position = origin + (m_Velocities[i] * m_OriginOffset);
			m_ParticleSystems[i].Play();
			m_Playing[i] = true;
		}
		
		m_StartTime = Time.time;
	}
	
	/// <summary>
	/// The result always has length 1, because x2²+y1² = x1² = cos²(angle2D) and z² =
	/// sin²(angle2D).
	/// </summary>
	Vector3 GetRandomVelocity ()
	{
		float angle2D = Random.Range(0f, 360f);
		float angle3D = Random.Range(0f, 360f);
		
		float x1 = Mathf.Cos(angle2D);
		
		float y1 = x1 * Mathf.Sin(angle3D);
		float x2 = x1 * Mathf.Cos(angle3D);
		float z = Mathf.Sin(angle2D);
		
		return new Vector3(x2, y1, z);
	}
	
	public void UpdateParticles(float time, float deltaTime)
	{
		for (int i = 0; i < m_MaxParticles; ++i)
		{
			if (m_Playing[i])
			{
				// For example, with a start time of 10 and a duration of 2, the emitter moves at
				// time 11.5. At time 12 the test fails, so the emitter stops and stays stopped
				// until the next Detonate.
				if (m_StartTime + m_Durations[i] > time)
				{
					m_Transforms[i].Translate(m_Velocities[i] * deltaTime * m_BurstSpeed, Space.World);
				} else {
					m_ParticleSystems[i].Stop();
					m_Playing[i] = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Counts the emitters still flagged as playing. It returns 0 once every duration has elapsed.
	/// </summary>
	public int ActiveEmitters
	{
		get
		{
			int _activeEmitters = 0;
			for (int i = 0; i < m_MaxParticles; ++i)
				if (m_Playing[i])
					_activeEmitters++;
			
			return _activeEmitters;
		}
	}
}
