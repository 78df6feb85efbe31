/*
 * Particle trail whose emitter is turned off in Awake. While m_Emit is set, it emits
 * m_ParticleCount particles every frame.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleEmitter))]
public class ReflectionTrail : MonoBehaviour
{
	ParticleEmitter m_ParticleEmitter;
	[HideInInspector]
	public Transform m_Transform;
	[HideInInspector]
	public bool m_Emit;
	public int m_ParticleCount;
	
	void Awake ()
	{
		m_ParticleEmitter = GetComponent<ParticleEmitter>();
		m_ParticleEmitter.emit = false;

		m_Transform = transform;
	}
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		if(m_Emit && m_ParticleCount > 0)
		{
			m_ParticleEmitter.Emit(m_ParticleCount);
		}
	}
}
