/*
 * Once its sprite has entered the screen, has every enabled burst child manager drop
 * m_UnitsPerSpawn ships from the sprite's position, repeating every m_SpawnDelay seconds of scene
 * time. The managers are reset on each sprite spawn, and their invokes are cancelled on disable.
 */
using UnityEngine;

[RequireComponent (typeof(EnemyShip))]
public class EnemyDropChildController : MonoBehaviour 
{
	public EnemyBurstChildManager[] m_EnemyBurstChildManagers;
	public int m_UnitsPerSpawn = 1;
	public float m_UnitGap = 0.5f;
	public float m_SpawnDelay = 3f;
	public float m_VelocityDeviation = 0f;
	
	[HideInInspector]
	public SpriteBase m_SpriteBase;
	
	private Transform m_Transform;
	private float m_LastSpawn;

	
	
	
	private void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_Transform = transform;
		
		if(m_EnemyBurstChildManagers == null || m_EnemyBurstChildManagers.Length ==0)
		{
			m_EnemyBurstChildManagers = GetComponentsInChildren<EnemyBurstChildManager>();
		}
		
		
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(
			m_SpriteBase_OnSpriteSpawn);
	
	}
	
	private void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)
	{
		if(m_EnemyBurstChildManagers != null)
		{
			for(int i=0; i < m_EnemyBurstChildManagers.Length; i++)
			{
				m_EnemyBurstChildManagers[i].ResetAll();
			}
		}
	}
	
	
	private void Start() 
	{

	}
	
	public void ResetAll()
	{
		if(m_EnemyBurstChildManagers != null)
		{
			for(int i=0; i < m_EnemyBurstChildManagers.Length; i++)
			{
				m_EnemyBurstChildManagers[i].ResetAll();
			}
		}
	}
	
	private void Update() 
	{ 
		// The comparison is strict, so with m_LastSpawn 10 and m_SpawnDelay 3 the next drop waits
		// until scene time exceeds 13.
		if(m_SpriteBase != null && m_SpriteBase.m_HasEnteredScreen == true && m_LastSpawn + m_SpawnDelay < LevelManager.mSceneInfo.m_Time)
		{
			for(int i=0; i < m_EnemyBurstChildManagers.Length; i++)
			{
				if(m_EnemyBurstChildManagers[i].enabled)
				{
					// Units fly along each manager's own forward axis, and m_VelocityDeviation
					// serves as the spread angle, so at 0 they all share one direction; each unit
					// is delayed m_UnitGap times its launch order.
					m_EnemyBurstChildManagers[i].SpawnSpread(m_EnemyBurstChildManagers[i].m_Transform.forward, m_VelocityDeviation, m_UnitsPerSpawn, m_SpriteBase.m_Transform.position, m_UnitGap);
				}
			}
			
			// The timer restarts even if no manager was enabled or no ship was available.
			m_LastSpawn = LevelManager.mSceneInfo.m_Time;
		}
	}
	
	private void OnDisable()
	{
		if(m_EnemyBurstChildManagers != null)
		{
			for(int i=0; i < m_EnemyBurstChildManagers.Length; i++)
			{
				if(m_EnemyBurstChildManagers[i] != null)
				{
					m_EnemyBurstChildManagers[i].CancelInvoke();
				}
			}
		}
		
		CancelInvoke();
	}
	
}
