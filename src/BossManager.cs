/*
 * Keeps a fixed set of boss ships made from one prefab and launches them either on a random timer
 * or on demand. Awake builds the ship array with every ship inactive. Start and each automatic
 * launch restart the timer from the scene clock, and Update calls AutoSpawn once the random
 * interval has passed and the game is not paused. Both spawn paths pick a random point inside the
 * object's mesh bounds and give each unit to the first ship whose sprite is marked available. The
 * health properties and the reset, pause and resume methods all walk the same array, so they
 * depend on Awake having filled it.
 */
using System;
using UnityEngine;
using static SharedCode;
using System.Xml.Serialization;

public class BossManager : MonoBehaviour
{
	public enum SpawnType
	{
		Automatic,
		Manual
	}

	/// <summary>
	/// Manual is the default, so the timer checked in Update stays idle unless a scene sets
	/// Automatic.
	/// </summary>
	public SpawnType m_SpawnType = SpawnType.Manual;
	public EnemyBossShip m_EnemyBossShipPrefab;
	public static int mActiveMiniBosses = 0;
	/// <summary>
	/// Number of ships launched per spawn call. Each unit is placed one m_UnitOffset further along
	/// than the previous one and is delayed by m_UnitSpawnGap times its index.
	/// </summary>
	public int m_UnitsPerSpawn = 1;
	public int m_TotalEnemies;
	public float m_UnitSpawnGap;
	public Vector2 m_UnitOffset;
	[HideInInspector]
	public EnemyBossShip[] m_EnemyBossShips;
	/// <summary>
	/// Scene time of the last launch or timer reset. The next automatic spawn is due once scene
	/// time passes this value plus m_SpawnTime.
	/// </summary>
	private float m_LastSpawn = 0f;
	public float m_minSpawnTime = 1f;
	public float m_maxSpawnTime = 2f;

	private MeshRenderer m_MeshRenderer;

	private float m_SpawnTime;

	private void Awake()
	{
		m_MeshRenderer = GetComponent<MeshRenderer>();
		// The array length is fixed here, so m_TotalEnemies caps how many boss ships can be out at
		// once. A value of zero leaves the array empty, and every spawn then finds no ship.
		m_EnemyBossShips = new EnemyBossShip[m_TotalEnemies];
		for (int i = 0; i < m_TotalEnemies; i++)
		{
			m_EnemyBossShips[i] = (EnemyBossShip)Instantiate(m_EnemyBossShipPrefab);

			m_EnemyBossShips[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Maps Missions 6, 12 and so on up to 48 to entries 0 through 7 of EnemyList's boss manager
	/// array; for example, Mission18 clones entry 2. Any other mission returns null, so callers
	/// must handle a mission with no boss.
	/// </summary>
	public static BossManager GetBossManagerForMission(MissionMap.Missions mission)
	{
		switch (mission)
		{
			case MissionMap.Missions.Mission6:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[0]);
			case MissionMap.Missions.Mission12:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[1]);
			case MissionMap.Missions.Mission18:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[2]);
			case MissionMap.Missions.Mission24:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[3]);
			case MissionMap.Missions.Mission30:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[4]);
			case MissionMap.Missions.Mission36:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[5]);
			case MissionMap.Missions.Mission42:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[6]);
			case MissionMap.Missions.Mission48:
				return (BossManager)Instantiate(EnemyList.mSelf.m_BossManagers[7]);
		}
		return null;
	}

	private void Start()
	{
		ResetAutoSpawn();
	}

	/// <summary>
	/// Only automatic managers restart the timer. The new interval is drawn between m_minSpawnTime
	/// and m_maxSpawnTime, which is 1 to 2 seconds with the defaults.
	/// </summary>
	private void ResetAutoSpawn()
	{
		if (m_SpawnType == SpawnType.Automatic)
		{
			m_LastSpawn = LevelManager.mSceneInfo.m_Time;
			m_SpawnTime = UnityEngine.Random.Range(m_minSpawnTime, m_maxSpawnTime);
		}
	}

	/// <summary>
	/// Sums the health of enabled main ship sprites only. Child ships are not included here, unlike
	/// in the percentage below.
	/// </summary>
	public int TotalCurrentBosssHealth
	{
		get
		{
			int totalHealth = 0;
			for(int i=0;i<m_EnemyBossShips.Length;i++)
			{
				if (m_EnemyBossShips[i].m_SpriteBase.enabled)
				{
					totalHealth += m_EnemyBossShips[i].m_SpriteBase.m_Health;
				}
			}
			return totalHealth;
		}
	}

	/// <summary>
	/// Adds health and max health over every enabled ship and its enabled children, then divides.
	/// For example, a ship at 30/100 with a child at 20/50 gives 50/150, about 0.33. Returns 0 when
	/// nothing is enabled or all health is gone, which also keeps the division away from zero.
	/// </summary>
	public float TotalCurrentBossHealthPercentage
	{
		get
		{
			int totalHealth = 0;
			int totalMaxHealth = 0;
			for (int i = 0; i < m_EnemyBossShips.Length; i++)
			{
				if (m_EnemyBossShips[i].m_SpriteBase.enabled)
				{
					totalHealth += m_EnemyBossShips[i].m_SpriteBase.m_Health;
					totalMaxHealth += m_EnemyBossShips[i].m_SpriteBase.m_MaxHealth;

					for (int e = 0; e < m_EnemyBossShips[i].m_EnemyShipChildren.Length; e++)
					{
						if (m_EnemyBossShips[i].m_EnemyShipChildren[e].m_SpriteBase.enabled)
						{
							totalHealth += m_EnemyBossShips[i].m_EnemyShipChildren[e].m_SpriteBase.m_Health;
							totalMaxHealth += m_EnemyBossShips[i].m_EnemyShipChildren[e].m_SpriteBase.m_MaxHealth;
						}
					}
				}
			}
			if (totalHealth <= 0 || totalMaxHealth <= 0)
			{
				return 0.0f;
			}
			return (float)totalHealth / (float)totalMaxHealth;
		}
	}

	/// <summary>
	/// Kills each ship's sprite before resetting the ship, then restarts the timer so the next
	/// automatic launch waits a full interval.
	/// </summary>
	public void ResetAll()
	{
		foreach (EnemyBossShip c in m_EnemyBossShips)
		{
			c.m_SpriteBase.Kill();
			c.ResetAll();
		}
		ResetAutoSpawn();
	}

	public void PauseAnimations()
	{
		foreach (EnemyBossShip c in m_EnemyBossShips)
		{
			if (c.gameObject.active)
			{
				c.PauseAnimation();
			}
		}
	}
	public void ResumeAnimations()
	{
		foreach (EnemyBossShip c in m_EnemyBossShips)
		{
			if (c.gameObject.active)
			{
				c.ResumeAnimation();
			}
		}
	}

	private void Update()
	{
		if (PauseButton.mGamePaused)
		{
			return;
		}
		// The timer is checked here and again inside AutoSpawn. ResetAutoSpawn runs even when
		// AutoSpawn declines, so a blocked launch waits a whole new interval.
		if (m_SpawnType == SpawnType.Automatic && LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
		{
			AutoSpawn();
			ResetAutoSpawn();
		}
	}

	/// <summary>
	/// Returns a random point inside the mesh renderer's world bounds, or the manager's own
	/// position when it has no MeshRenderer.
	/// </summary>
	Vector3 GetLaunchPosition()
	{
		Vector3 sp = transform.position;

		if (m_MeshRenderer != null)
		{
			sp = new Vector3(UnityEngine.Random.Range(m_MeshRenderer.bounds.min.x, m_MeshRenderer.bounds.max.x),
							UnityEngine.Random.Range(m_MeshRenderer.bounds.min.y, m_MeshRenderer.bounds.max.y),
							UnityEngine.Random.Range(m_MeshRenderer.bounds.min.z, m_MeshRenderer.bounds.max.z));
		}

		return sp;
	}

	public void AutoSpawn()
	{
		// Launches only while the player is alive, the mission is not complete and every ship is
		// available. A new wave therefore waits until the whole previous wave is free again.
		if (LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn && PlayerShip.mSelf.m_IsAlive && AreAllShipsAvailable() && !LevelManager.mSelf.IsMissionComplete)
		{
			Vector3 sp = GetLaunchPosition();
			for (int i = 0; i < m_UnitsPerSpawn; i++)
			{
				// The first available ship takes this unit. If none is free, the unit is skipped,
				// but the position offset still advances.
				foreach (EnemyBossShip c in m_EnemyBossShips)
				{
					if (c.m_SpriteBase.m_Available)
					{
						// Unit i starts after a delay of i * m_UnitSpawnGap; with a gap of 0.5,
						// the third unit (i = 2) waits 1.0.
						c.Spawn(sp, i * m_UnitSpawnGap);
						m_LastSpawn = LevelManager.mSceneInfo.m_Time;
						break;
					}
				}

				sp.x += m_UnitOffset.x;
				sp.y += m_UnitOffset.y;
			}
		}
	}

	/// <summary>
	/// Uses the same launch loop as AutoSpawn but skips the timer, player and availability checks,
	/// so it can launch while some ships are still out.
	/// </summary>
	public void ManualSpawn()
	{
		Vector3 sp = GetLaunchPosition();
		for(int i=0;i<m_UnitsPerSpawn;i++)
		{
			foreach(EnemyBossShip c in m_EnemyBossShips)
			{
				if(c.m_SpriteBase.m_Available)
				{
					c.Spawn(sp, i * m_UnitSpawnGap);
					m_LastSpawn = LevelManager.mSceneInfo.m_Time;
					break;
				}
			}

			sp.x += m_UnitOffset.x;
			sp.y += m_UnitOffset.y;
		}
	}

	/// <summary>
	/// Returns true for an empty array.
	/// </summary>
	public bool AreAllShipsAvailable()
	{
		for (int i = 0; i < m_EnemyBossShips.Length; ++i)
		{
			if (!m_EnemyBossShips[i].m_SpriteBase.m_Available)
				return false;
		}

		return true;
	}

	private void OnDisable()
	{
		CancelInvoke();
	}
}
