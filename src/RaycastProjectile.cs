/*
 * Moves by m_Velocity every unpaused frame and destroys its own object timeOut seconds after
 * Start, turning off any child emitter first. Detonate places a copy of hitParticles at the hit
 * point.
 */
using UnityEngine;

public class RaycastProjectile : MonoBehaviour
{
	public ParticleEmitter hitParticles;
	public Vector3 m_Velocity;
	Transform m_LocalTransform;
	
	void Start ()
	{
		m_LocalTransform = transform;
		// timeOut is read here, so only its value at Start matters.
		Invoke("Kill", timeOut);
	}
	
	public void Detonate(Vector3 position, Quaternion rotation)
	{
		Instantiate(hitParticles, position, rotation);
		hitParticles.emit = true;
	}
	
	void Update ()
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}
		m_LocalTransform.position += m_Velocity * Time.deltaTime;
	}

	public float timeOut = 0.5f;
	void Kill()
	{
		ParticleEmitter l_ParticleEmitter = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
		if(l_ParticleEmitter)
		{
			l_ParticleEmitter.emit = false;
		}
		Destroy(gameObject);
	}
}
