/*
 * Tracks a target each frame and, once close enough, has every enabled burst child manager fire a
 * spread of ships from this sprite's position, then detonates the sprite. The target is either the
 * player ship or the last active, on-screen sprite found in a matching layer. When the sprite
 * spawns, layer-based targets are cleared and all managers are reset. On disable, pending invokes
 * on the managers and on this component are cancelled.
 */
using UnityEngine;

//see notes in: EnemyBurstChildManager 

[RequireComponent (typeof(EnemyShip))]
public class EnemyBurstChildController : MonoBehaviour 
{
	public enum TargetType
	{
		PlayerShip,
		LayerName
	}
	
	//--public
	public TargetType m_TargetType;
	public EnemyBurstChildManager[] m_EnemyBurstChildManagers;
	public float m_SpreadAngle = 360f;
	public float m_DetonateProximity;
	public string m_TargetLayer;
	public SpriteBase m_Target;
	
	[HideInInspector]
	public SpriteBase m_SpriteBase;
	
	//--private
	private Transform m_Transform;

	
	
	
	private void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_Transform = transform;
		
		// Managers assigned in the inspector take priority; only a null or empty array falls back
		// to searching the children.
		if(m_EnemyBurstChildManagers == null || m_EnemyBurstChildManagers.Length ==0)
		{
			m_EnemyBurstChildManagers = GetComponentsInChildren<EnemyBurstChildManager>();
		}
		
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(
			m_SpriteBase_OnSpriteSpawn);
	}
	
	private void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)
	{
		// Only layer targets are cleared on respawn, which forces a fresh search; a player-ship
		// target is kept.
		if(m_TargetType == TargetType.LayerName)
		{
			m_Target = null;
		}
		ResetAll();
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
	

	/// <summary>
	/// Only x and y are compared, so depth differences never affect the proximity check.
	/// </summary>
	private float GetDistanceFromTarget(Transform target)
	{
		Vector2 pos1 = new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y);
		Vector2 pos2 = new Vector2(target.position.x, target.position.y);
		
		return Vector2.Distance(pos1, pos2);
	}
	
	private void Update() 
	{ 
		// A layer target that has gone inactive triggers a new search, but a player-ship target is
		// replaced only when it is null.
		if(m_Target == null || (m_TargetType == TargetType.LayerName && m_Target.active == false))
		{
			FindNextTarget();	
		}
		else
		{
			float dist = GetDistanceFromTarget(m_Target.m_Transform);
			
			// If m_DetonateProximity is left at 0, detonation needs a distance of exactly 0.
			if(dist <= m_DetonateProximity && m_EnemyBurstChildManagers != null)
			{
				//note, velocity is first overwritten by each spawn
				for(int i=0; i < m_EnemyBurstChildManagers.Length; i++)
				{
					if(m_EnemyBurstChildManagers[i].enabled)
					{
						// Each manager launches its full m_TotalEnemyShips along the sprite's
						// current direction; the default 360 degrees gives a full ring.
						m_EnemyBurstChildManagers[i].SpawnSpread(m_SpriteBase.Direction, m_SpreadAngle, m_EnemyBurstChildManagers[i].m_TotalEnemyShips, m_SpriteBase.m_Transform.position);
					}
					
				}
				
				// Kills count only for sprites on an enemy layer that have entered the screen.
				if((m_SpriteBase.m_LayerName == "Enemy" || m_SpriteBase.m_LayerName == "EnemyBoss") && m_SpriteBase.m_HasEnteredScreen == true)
				{
					//local
					LevelManager.mSceneInfo.m_EnemiesKilled += 1;
					
					//for the leadear board though, we need to keep track of this across missions
					LevelManager.mPlayerInfo.m_TotalKills += 1;
					
					
					SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.kills, 1f);
					
				}
				
				m_SpriteBase.Detonate();
			}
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
	
	
	private void FindNextTarget()
	{
		int len = 0;
		
		switch(m_TargetType)
		{
			case TargetType.PlayerShip:
				
				if(m_Target == null && PlayerShip.mSelf != null)
				{
					m_Target = PlayerShip.mSelf.m_SpriteBase;
				}
				
				break;
				
				
			case TargetType.LayerName:
				

				if(m_Target != null)
				{
					m_Target = null;	
				}
				
				
				len = SpriteBase.mAllSprites.Length;
				
				// The loop does not stop at the first match, so the last qualifying sprite in
				// mAllSprites becomes the target.
				for(int i = 0; i < len; i++)
				{
					if(SpriteBase.mAllSprites[i].m_HasEnteredScreen == true)
					{
						
						// An empty m_TargetLayer accepts sprites on any layer.
						if(m_TargetLayer == string.Empty || SpriteBase.mAllSprites[i].m_LayerName == m_TargetLayer)
						{
							if(SpriteBase.mAllSprites[i].active == true)
							{
								m_Target = SpriteBase.mAllSprites[i];	
							}	
						}
					}
				}
			
				break;
			
		}
		
		
	}
	
}
