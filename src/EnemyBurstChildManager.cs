using UnityEngine;

//Typical setup, the enemy ship that sits on top of a carrier. The carrier ship has an EnemyShip component, plus this class attached. The Expoisions GameObject has an EnemyShipManager that can spawn the top ship explosion version. Finally, this script spawns the afterburn ship. The Carrier spawn window is larger than the enemy so that the afterburn GameObject spawns as the enemy is about to leave the screen. We use non-- bounded projectiles so that the afterburn units just move forever. This works with either using this script to spawn all the other units and just using the single unit as the afterburn, or we can just manuallyy spawn the afterburn using this script explictly. 

//NOTE: Keep in mind that if the manager is attached to the object itself, so in the above setup, just keeping this script on the top ship GameObject, we have to make sure that the object is active when it spawns something.

public class EnemyBurstChildManager : MonoBehaviour 
{
	//--public
	public EnemyShip m_EnemyShipPrefab;
	public int m_TotalEnemyShips;
	public Vector3 m_SpawnOffset;
	
	[HideInInspector]
	public Transform m_Transform;
	
	[HideInInspector]
	public EnemyShip[] m_EnemyShips;
	
	
	//--private
	private Vector3[] m_SpreadVelocities;
	private bool m_HasAudioClip;
	private float m_LastSpawn;
	private float m_ChildSpeed;
	
	
	private void Awake()
	{
		m_Transform = transform;
		
		if(m_EnemyShipPrefab != null)
		{
			m_EnemyShips = new EnemyShip[m_TotalEnemyShips];
			
			//instantiate and inactivate all the enemy ships
			for(int i = 0; i < m_TotalEnemyShips; i++)
			{
				m_EnemyShips[i] = (EnemyShip)GameObject.Instantiate(m_EnemyShipPrefab);
				
				m_EnemyShips[i].m_SpriteBase.Kill();
				m_EnemyShips[i].ResetAll();
			}
			
			// Children keep the prefab's speed; spawns only change their direction.
			m_ChildSpeed = m_EnemyShipPrefab.m_ShipDirection.magnitude;
		}
		
		m_HasAudioClip = audio != null && audio.clip != null;
		
		// Sized to the pool, so a burst can use at most one velocity per pooled ship.
		m_SpreadVelocities = new Vector3[m_EnemyShips.Length];
		
		
	}
	
	
	
	private void OnDrawGizmosSelected() 
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, transform.forward);
	}
	
	private void Start() 
	{

	}
	
	private void Update() 
	{
		
	}
	
	public bool AreAllEnemyShipsAvailable()
	{
		for(int i = 0; i < m_EnemyShips.Length; i++)
		{
			if(m_EnemyShips[i].m_SpriteBase.m_Available == false)
			{
				return false;
			}
		}
		
		return true;
	}
	
	public void ResetAll()
	{
		for(int i = 0; i < m_EnemyShips.Length; i++)
		{
			m_EnemyShips[i].m_SpriteBase.Kill();
			m_EnemyShips[i].ResetAll();
		}
	
		m_LastSpawn = 0f;
	}
	
	
	public void SpawnSpread(Vector3 direction, float spreadAngleInDegrees, int unitsToLaunch)
	{
		SpawnSpread(direction, spreadAngleInDegrees, unitsToLaunch, m_Transform.position);
	}
	
	public void SpawnSpread(Vector3 direction, float spreadAngleInDegrees, int unitsToLaunch, Vector3 launchPosition)
	{
		SpawnSpread(direction, spreadAngleInDegrees, unitsToLaunch, launchPosition, 0.0f);
	}
	
	/// <summary>
	/// Unavailable ships are skipped, so fewer than unitsToLaunch may launch. The k-th launched
	/// ship gets velocity k and a start delay of k times unitSpawnGap, e.g. 0, 0.5, 1.0 for a gap
	/// of 0.5.
	/// </summary>
	public void SpawnSpread(Vector3 direction, float spreadAngleInDegrees, int unitsToLaunch, Vector3 launchPosition, float unitSpawnGap)
	{
		SharedCode.GetSpreadVelocities(direction.normalized * m_ChildSpeed, unitsToLaunch, spreadAngleInDegrees, ref m_SpreadVelocities);
			
		int k = 0;
		
		for(int i = 0; i < m_EnemyShips.Length; i++)
		{
			if(m_EnemyShips[i].m_SpriteBase.m_Available == true)
			{
				m_EnemyShips[i].m_SpawnSource = m_Transform;
				
				m_EnemyShips[i].Spawn(launchPosition + m_SpawnOffset, unitSpawnGap * k, m_SpreadVelocities[k]);
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
				
				PlayAudioClip();

				k++;
				unitsToLaunch--;
				
				// A non-positive count still launches one ship because the check comes after the
				// first spawn.
				if(unitsToLaunch <= 0)
				{
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Every ship gets the same velocity and turns to face it; only the start delay differs per
	/// ship.
	/// </summary>
	public void SpawnManual(Vector3 velocity, int shotsToFire, float unitGap, Vector3 launchPosition)
	{
	
		int k = 0;
		
		for(int i = 0; i < m_EnemyShips.Length; i++)
		{
			if(m_EnemyShips[i].m_SpriteBase.m_Available == true)
			{
				m_EnemyShips[i].m_SpawnSource = m_Transform;
				
				m_EnemyShips[i].Spawn(launchPosition + m_SpawnOffset, unitGap * k);
				m_EnemyShips[i].m_SpriteBase.SetDirection(velocity);
				m_EnemyShips[i].m_SpriteBase.FaceCurrentDirection();
				
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
				
				PlayAudioClip();

				k++;
				shotsToFire--;
				
				if(shotsToFire <= 0)
				{
					break;
				}
			}
		}
	}
	
	
	private void PlayAudioClip()
	{
		if(m_HasAudioClip && SharedCode.GameOptions.mSoundOn)
		{
			audio.Play();
		}	
	}
	
	private void OnDisable()
	{
		CancelInvoke();
	}
}
