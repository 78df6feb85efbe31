/*
 * Fires an enemy's projectile managers. Awake scales the speed and the delays for difficulty.
 * Update detonates the sprite in a full ring when it gets close in SpreadDetonate mode, and calls
 * FirePrimaryWeapons once the sprite is on screen if m_FireAutomatically is set.
 * FirePrimaryWeapons applies the burst cooldown, range and screen checks, then runs FireOneShot
 * m_ShotsPerBurst times, either directly or through Invoke. FireOneShot spawns projectiles
 * according to m_PrimaryWeaponAction. The spawn, detonate and disable handlers reset, cancel and
 * clear pending work on the managers.
 */
#region

using UnityEngine;

#endregion

[RequireComponent(typeof (SpriteBase))]
public class EnemyPrimaryWeaponController : MonoBehaviour
{
	/// <summary>
	/// If left empty, Awake fills this from the ProjectileManagers found in the children.
	/// </summary>
	public ProjectileManager[] m_PrimaryWeapons;
	public ProjectileAction m_PrimaryWeaponAction;
	/// <summary>
	/// When false, Update skips firing, but the SpreadDetonate proximity check still runs.
	/// </summary>
	public bool m_FireAutomatically = true;
	/// <summary>
	/// With a value of zero or less, the whole burst fires within one FirePrimaryWeapons call
	/// instead of being spread out through Invoke.
	/// </summary>
	public float m_ShotGap;
	public float m_WeaponSpeed = 0.25f;
	public float m_TargetRange = 10.0f;
    public int m_ShotsPerBurst = 1;
    public float m_BurstDelay = 1.0f;
    /// <summary>
    /// Used only by Aim. A positive value spawns through ManualSpawnAimed toward the player;
    /// otherwise the projectile goes straight along the sprite's direction.
    /// </summary>
    public float m_MaxAimDeviation;

	/// <summary>
	/// Forward, SpreadForward and ForwardAlternate use the sprite's Direction. The
	/// ProjectileManager variants use each manager's own transform.forward, and Drop scales the
	/// manager's m_Velocity.
	/// </summary>
	public enum ProjectileAction
	{
		Aim,
		Forward,
		Drop,
		SpreadForward,
		SpreadDetonate,
		ForwardAlternate,
		SpreadAimed,
		ProjectileManagerForward,
		ProjectileManagerForwardAlternate,
		ProjectileManagerSpreadForward
	}

	/// <summary>
	/// Scene time of the last burst. A value of 0 means none has happened yet, so the first
	/// eligible call fires at once.
	/// </summary>
	private float m_PrimaryWeaponLastBurst;
	public float m_SpreadAngle;
	public int m_ShotsPerSpread;
	/// <summary>
	/// Update detonates the sprite once the player is at or inside this distance.
	/// </summary>
	public float m_DetonateProximity; // Used in SpreadDetonate
	private int m_CurrentAlternateIndex;
	[HideInInspector] public SpriteBase m_SpriteBase;
	private Transform m_Transform;
	/// <summary>
	/// Incremented for each shot scheduled and decremented inside FireOneShot as projectiles are
	/// spawned. Spawn resets it to 0.
	/// </summary>
	private int m_InvokedShotsPending = 0;

	private void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_Transform = transform;
		if ((m_PrimaryWeapons == null) || (m_PrimaryWeapons.Length == 0))
		{
			m_PrimaryWeapons = GetComponentsInChildren<ProjectileManager>();
		}
		// For example, a speed of 0.25 with a difficulty multiplier of 2 gives 0.25 + 0.25 * 0.2 =
		// 0.3. This runs only in Awake, so respawns do not compound it.
		m_WeaponSpeed += m_WeaponSpeed*(MissionSpawnManager.DifficultyMultiplier*0.1f);
		m_ShotGap = EnemyShip.OffsetWeaponDelaysforDifficulty(m_ShotGap);
		m_BurstDelay = EnemyShip.OffsetWeaponDelaysforDifficulty(m_BurstDelay);

		m_SpriteBase.OnSpriteDetonate += m_SpriteBase_OnSpriteDetonate;
		m_SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
	}

	private void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		// Clearing the burst time lets each spawn fire immediately, and ResetAutoSpawn restarts
		// each manager's own spawning.
		m_PrimaryWeaponLastBurst = 0;
		m_CurrentAlternateIndex = 0;
		m_InvokedShotsPending = 0;
		
		if (m_PrimaryWeapons != null)
		{
			for (int i = 0; i < m_PrimaryWeapons.Length; i++)
			{
				m_PrimaryWeapons[i].ResetAutoSpawn();
			}
		}

	}

	private void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		if (m_PrimaryWeapons != null)
		{
			for (int i = 0; i < m_PrimaryWeapons.Length; i++)
			{
				// Cancels the managers' pending triggers so that a detonated sprite stops
				// producing projectiles.
				m_PrimaryWeapons[i].CancelTriggers();
			}
		}
	}

	private void Start()
	{
	}

	public int InvokedShotsPending
	{
		get
		{
			return m_InvokedShotsPending;
		}
	}

	/// <summary>
	/// Leaves the burst time and the pending count untouched.
	/// </summary>
	public void ResetAll()
	{
		if (m_PrimaryWeapons != null)
		{
			for (int i = 0; i < m_PrimaryWeapons.Length; i++)
			{
				m_PrimaryWeapons[i].ResetAll();
			}
		}
		m_CurrentAlternateIndex = 0;
	}

	private float GetDistanceFromTarget(Transform target)
	{
		return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y),
		                        new Vector2(target.position.x, target.position.y));
	}

	private void Update()
	{
		// In SpreadDetonate mode, each enabled manager spawns a 360-degree ring of m_TotalWeapons
		// projectiles from the sprite's position, at the magnitude of the manager's own velocity,
		// and then the sprite detonates.
		if ((m_PrimaryWeaponAction == ProjectileAction.SpreadDetonate) && (PlayerShip.mSelf != null) &&
		    (GetDistanceFromTarget(PlayerShip.mSelf.m_Transform) <= m_DetonateProximity))
		{
			if (m_PrimaryWeapons != null)
			{
				for (int i = 0; i < m_PrimaryWeapons.Length; i++)
				{
					if (m_PrimaryWeapons[i].enabled)
					{
						m_PrimaryWeapons[i].SpawnSpread(
							(m_SpriteBase.Direction.normalized*m_PrimaryWeapons[i].m_Velocity.magnitude), 360,
							m_PrimaryWeapons[i].m_TotalWeapons, m_SpriteBase.m_Transform.position);
					}
				}
				// Increment the level stats for kills by explosion
				if ((m_SpriteBase.m_LayerName == "Enemy") | (m_SpriteBase.m_LayerName == "EnemyBoss"))
				{
					// Only a sprite that has already entered the screen adds to the kill counts
					// and the leaderboard.
					if (m_SpriteBase.m_HasEnteredScreen)
					{
						LevelManager.mSceneInfo.m_EnemiesKilled++;
						LevelManager.mPlayerInfo.m_TotalKills++;
						SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.kills, 1.0f);
					}
				}
				// Detonation happens only inside the null check on m_PrimaryWeapons.
				m_SpriteBase.Detonate();
			}
		}

		if (m_FireAutomatically && (m_PrimaryWeapons != null) && m_SpriteBase.m_HasEnteredScreen)
		{
			FirePrimaryWeapons();
		}
	}

	public void FirePrimaryWeapons()
	{
		// FirePrimaryWeapons is public, so this check stops calls made from elsewhere while the
		// component is disabled.
		if (!enabled)
		{
			return;
		}
		bool shouldFire = false;
		if (m_BurstDelay > 0.0f)
		{
			if (m_PrimaryWeaponLastBurst > 0.0f)
			{
				// For example, with the last burst at 4.0 and a delay of 1.0, the next burst needs
				// a scene time greater than 5.0.
				if ((m_PrimaryWeaponLastBurst + m_BurstDelay) < LevelManager.mSceneInfo.m_Time)
				{
					shouldFire = true;
				}
			}
			else
			{
				shouldFire = true;
			}
		}
		else
		{
			shouldFire = true;
		}
		// When a check fails, the timestamp is not updated, so the burst is tried again on the
		// next call.
		if (shouldFire && IsPlayerInRange && m_SpriteBase.IsInScreenBounds)
		{
			if (m_BurstDelay > 0.0f)
			{
				m_PrimaryWeaponLastBurst = LevelManager.mSceneInfo.m_Time;
				for (int i = 0; i < m_ShotsPerBurst; i++)
				{
					m_InvokedShotsPending++;
					// For example, 3 shots with a gap of 0.5 are invoked at 0, 0.5 and 1.0
					// seconds. With a gap of 0, all three fire right here.
					if(m_ShotGap > 0){
						Invoke("FireOneShot", (m_ShotGap * i));
					}else {
						FireOneShot();
					}
				}
			}
			else
			{
				// Without a cooldown, every passing call schedules another full burst.
				for (int i = 0; i < m_ShotsPerBurst; i++)
				{
					m_InvokedShotsPending++;
					if(m_ShotGap > 0){
					Invoke("FireOneShot", (m_ShotGap * i));
					} else {
						FireOneShot();
					}
				}
			}
		}
	}

	private bool IsPlayerInRange
	{
		get
		{
			// A range of 0 means unlimited range. Otherwise the player must exist and be within
			// m_TargetRange in 2D.
			return ((m_TargetRange == 0.0f) ||
			        ((PlayerShip.mSelf != null) &&
			         (SharedCode.CalculateDistance2D(PlayerShip.mSelf.m_Transform.position,
			                                         m_Transform.position) <= m_TargetRange)));
		}
	}
	
	public void FireOneShot()
	{
		if (m_PrimaryWeapons != null)
		{
			// Moves the index forward past disabled managers, taking at most Length steps. If
			// every manager is disabled, the index goes full circle back to where it started and
			// nothing fires.
			if (m_PrimaryWeaponAction == ProjectileAction.ForwardAlternate ||
			    m_PrimaryWeaponAction == ProjectileAction.ProjectileManagerForwardAlternate)
			{
				for (int n = 0; n < m_PrimaryWeapons.Length && !m_PrimaryWeapons[m_CurrentAlternateIndex].enabled; n++)
				{
					m_CurrentAlternateIndex = (m_CurrentAlternateIndex + 1) % m_PrimaryWeapons.Length;
				}
			}
			// The non-alternate modes spawn from every enabled manager on each shot.
			for (int i = 0; i < m_PrimaryWeapons.Length; i++)
			{
				if (m_PrimaryWeapons[i].enabled)
				{
					switch (m_PrimaryWeaponAction)
					{
							case ProjectileAction.Aim:
							{
								// With no player present, Aim spawns nothing but still decrements
								// the pending count.
								if (PlayerShip.mSelf != null && PlayerShip.mSelf.transform != null)
								{
			                        if (m_MaxAimDeviation > 0.0f)
			                        {
				                        m_PrimaryWeapons[i].ManualSpawnAimed(PlayerShip.mSelf.transform.position,
				                                                             m_PrimaryWeapons[i].m_Transform.position,
				                                                             m_WeaponSpeed,
				                                                             SharedCode.CalculateAngleFromVelocity3D(m_SpriteBase.Direction),
				                                                             m_MaxAimDeviation);
			                        }
			                        else
			                        {
				                        m_PrimaryWeapons[i].ManualSpawn(m_SpriteBase.Direction.normalized*m_WeaponSpeed,
				                                                        m_PrimaryWeapons[i].m_Transform.position);
			                        }
								}
								m_InvokedShotsPending--;
			                   break;
							}
						case ProjectileAction.Forward:
		                        m_PrimaryWeapons[i].ManualSpawn(m_SpriteBase.Direction.normalized*m_WeaponSpeed,
		                                                        m_PrimaryWeapons[i].m_Transform.position);
								m_InvokedShotsPending--;
		                        break;
		                   case ProjectileAction.ProjectileManagerForward:
		                        m_PrimaryWeapons[i].ManualSpawn(m_PrimaryWeapons[i].m_Transform.forward.normalized*m_WeaponSpeed,
		                                                        m_PrimaryWeapons[i].m_Transform.position);
								m_InvokedShotsPending--;
		                        break;
						case ProjectileAction.Drop:
			                     // Scales the manager's own velocity rather than a unit direction.
			                     // For example, a velocity of (0,-2,0) with a speed of 0.25 gives
			                     // (0,-0.5,0).
			                     m_PrimaryWeapons[i].ManualSpawn(m_PrimaryWeapons[i].m_Velocity*m_WeaponSpeed,
			                                                     m_PrimaryWeapons[i].m_Transform.position);
								m_InvokedShotsPending--;
			                    break;
						case ProjectileAction.SpreadForward:
			                    m_PrimaryWeapons[i].SpawnSpread(
			                                                    (m_SpriteBase.Direction.normalized*m_WeaponSpeed),
			                                                    m_SpreadAngle, m_ShotsPerSpread,
			                                                    m_PrimaryWeapons[i].m_Transform.position);
								m_InvokedShotsPending--;
			                    break;
		                   case ProjectileAction.ProjectileManagerSpreadForward:
		                        m_PrimaryWeapons[i].SpawnSpread(
		                                                        (m_PrimaryWeapons[i].m_Transform.forward.normalized*m_WeaponSpeed),
		                                                        m_SpreadAngle, m_ShotsPerSpread,
		                                                        m_PrimaryWeapons[i].m_Transform.position);
								m_InvokedShotsPending--;
		                        break;
						case ProjectileAction.SpreadAimed:
		                        // Aims the centre of the spread along the normalized vector from
		                        // this manager to the player.
		                        if (PlayerShip.mSelf != null)
		                        {
		                        m_PrimaryWeapons[i].SpawnSpread(
		                            ((PlayerShip.mSelf.transform.position - m_PrimaryWeapons[i].m_Transform.position).
                                	normalized * m_WeaponSpeed),
		                            m_SpreadAngle, m_ShotsPerSpread,
		                            m_PrimaryWeapons[i].m_Transform.position);
		                        }
								m_InvokedShotsPending--;
		                        break;
						case ProjectileAction.ForwardAlternate:
		                        // Only the manager at the index fires, and then the index wraps
		                        // forward. With 3 managers the order is 0, 1, 2, 0. The return
		                        // ends the shot after that single projectile.
		                        if (m_CurrentAlternateIndex == i)
		                        {
		                            m_PrimaryWeapons[i].ManualSpawn(m_SpriteBase.Direction.normalized*m_WeaponSpeed,
                                	m_PrimaryWeapons[i].m_Transform.position);

		                            if (m_CurrentAlternateIndex < m_PrimaryWeapons.Length - 1)
		                            {
		                                m_CurrentAlternateIndex++;
		                            }
		                            else
		                            {
		                                m_CurrentAlternateIndex = 0;
		                            }
									m_InvokedShotsPending--;
		                            return;
		                        }
		                        break;
		                   case ProjectileAction.ProjectileManagerForwardAlternate:
		                        // Follows the same rotation as ForwardAlternate, but fires along
		                        // the manager's own forward axis.
		                        if (m_CurrentAlternateIndex == i)
		                        {
		                            m_PrimaryWeapons[i].ManualSpawn(m_PrimaryWeapons[i].m_Transform.forward.normalized*m_WeaponSpeed,
		                                                            m_PrimaryWeapons[i].m_Transform.position);
		               
		                            if (m_CurrentAlternateIndex < m_PrimaryWeapons.Length - 1)
		                            {
		                                m_CurrentAlternateIndex++;
		                            }
		                            else
		                            {
		                                m_CurrentAlternateIndex = 0;
		                            }
									m_InvokedShotsPending--;
		                            return;
		                        }
		                        break;
						}
				}
			}
		}
	}

	void OnDisable()
	{
		// Cancels the pending invokes on each non-null manager, and then on this component's
		// scheduled FireOneShot calls.
		if (m_PrimaryWeapons != null)
		{
			for (int i = 0; i < m_PrimaryWeapons.Length; i++)
			{
				if (m_PrimaryWeapons[i] != null)
				{
					m_PrimaryWeapons[i].CancelInvoke();
				}
			}
		}
		CancelInvoke();
	}
}
