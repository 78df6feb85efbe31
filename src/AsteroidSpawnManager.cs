using UnityEngine;

/// <summary>
/// Asteroid field of a mission: the projectile managers below it launch the asteroids; a
/// restart or checkpoint clears them.
/// </summary>
public class AsteroidSpawnManager : MonoBehaviour
{
	private ProjectileManager[] m_ProjectileManagers;
	
	void Awake()
	{
		m_ProjectileManagers = GetComponentsInChildren<ProjectileManager>();
	}
	
	public void ResetAll()
	{
		for(int i = 0; i < m_ProjectileManagers.Length; i++)
		{
			m_ProjectileManagers[i].ResetAll();
		}
	}
}
