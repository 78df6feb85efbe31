/*
 * Drives an enemy's laser beams. Update fires automatically in the Auto and AutoAlternate modes
 * once the sprite has entered the screen and the game is in the Playing state. FireLasers applies
 * the burst cooldown, the player-range check and the screen-bounds check, then uses Invoke to
 * schedule m_LaserShotsPerBurst calls to FireOneShot. Each shot fires either every beam or only
 * the beam at a rotating index. Spawn clears the timer, index and pending count, detonation resets
 * the beams, and OnDisable cancels queued invokes.
 */
#region

using UnityEngine;

#endregion

[RequireComponent(typeof (SpriteBase))]
public class EnemyLaserWeaponController : MonoBehaviour
{
	/// <summary>
	/// If left empty in the inspector, Awake fills this with every LaserBeam found in the children.
	/// </summary>
	public LaserBeam[] m_LaserBeams;
	public LaserAction m_LaserAction;

	public enum LaserAction
	{
		Auto,
		Manual,
		AutoAlternate,
		ManualAlternate
	}

	/// <summary>
	/// Shot i of a burst is invoked after m_LaserShotGap * i seconds. For example, a gap of 0.2
	/// with 3 shots gives delays of 0, 0.2 and 0.4.
	/// </summary>
	public float m_LaserShotGap;
	public float m_TargetRange = 10.0f;
	public int m_LaserShotsPerBurst = 1;
	/// <summary>
	/// A value of zero or less turns off the cooldown, so every call to FireLasers that passes the
	/// range and bounds checks schedules a full burst.
	/// </summary>
	public float m_LaserBurstDelay = 3.0f;
	public float m_LaserShotDuration = 0.1f;
	private float m_PrimaryWeaponLastBurst;
	/// <summary>
	/// Scene time of the last burst. A value of 0 means no burst has happened yet, so the first
	/// eligible call fires at once.
	/// </summary>
	private float m_LaserLastBurst;
	/// <summary>
	/// Index of the next beam to fire in the alternate modes. It wraps back to 0 after the last
	/// beam.
	/// </summary>
	private int m_CurrentAlternateIndex;
	[HideInInspector] public SpriteBase m_SpriteBase;
	private Transform m_Transform;
	/// <summary>
	/// Incremented once for each shot scheduled through Invoke and read through
	/// InvokedShotsPending.
	/// </summary>
	private int m_InvokedShotsPending = 0;

	private void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_Transform = transform;
		if ((m_LaserBeams == null) || (m_LaserBeams.Length == 0))
		{
			m_LaserBeams = GetComponentsInChildren<LaserBeam>();
		}
		// GetComponent cannot come back empty here because RequireComponent forces a SpriteBase
		// onto the object.
		m_SpriteBase.OnSpriteKill += m_SpriteBase_OnSpriteKill;
		m_SpriteBase.OnSpriteDetonate += m_SpriteBase_OnSpriteDetonate;
		m_SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
	}

	/// <summary>
	/// Clears the burst time so that each spawn can fire straight away, starting from the first
	/// beam.
	/// </summary>
	private void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		m_LaserLastBurst = 0;
		m_CurrentAlternateIndex = 0;
		m_InvokedShotsPending = 0;
	}

	private void m_SpriteBase_OnSpriteKill(SpriteBase sender)
	{
	}

	private void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		if (m_LaserBeams != null)
		{
			for (int i = 0; i < m_LaserBeams.Length; i++)
			{
				m_LaserBeams[i].Reset();
			}
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// Unlike the spawn handler, this leaves m_LaserLastBurst alone, so a running burst cooldown
	/// carries over.
	/// </summary>
	public void ResetAll()
	{
		if (m_LaserBeams != null)
		{
			for (int i = 0; i < m_LaserBeams.Length; i++)
			{
				m_LaserBeams[i].Reset();
			}
		}
		m_CurrentAlternateIndex = 0;
		m_InvokedShotsPending = 0;
	}

	private float GetDistanceFromTarget(Transform target)
	{
		return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y),
		                        new Vector2(target.position.x, target.position.y));
	}

	private bool IsPlayerInRange
	{
		get
		{
			// A range of 0 means unlimited range. Otherwise a player instance must exist within
			// the 2D distance, so with no player and a nonzero range this is false.
			return ((m_TargetRange == 0.0f) ||
			        ((PlayerShip.mSelf != null) &&
			         (SharedCode.CalculateDistance2D(PlayerShip.mSelf.m_Transform.position,
			                                         m_Transform.position) <= m_TargetRange)));
		}
	}

	public int InvokedShotsPending
	{
		get
		{
			return m_InvokedShotsPending;
		}
	}

	private void Update()
	{
		// A null PlayerShip does not block firing. Only a player that exists and is dead does.
		if (PauseButton.mGamePaused || ((PlayerShip.mSelf != null) && (PlayerShip.mSelf.m_IsAlive == false)) ||
		    (LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing))
		{
			return;
		}
		// The Manual modes are never fired from here.
		if (((m_LaserAction == LaserAction.Auto)
		     |
		     (m_LaserAction == LaserAction.AutoAlternate)) &&
		    (m_LaserBeams != null) && m_SpriteBase.m_HasEnteredScreen)
		{
			FireLasers();
		}
	}

	public void FireLasers()
	{
		bool shouldFire = false;
		if (m_LaserBurstDelay > 0.0f)
		{
			if (m_LaserLastBurst > 0.0f)
			{
				// For example, with the last burst at 10 and a delay of 3, firing resumes only
				// once the scene time is strictly greater than 13.
				if ((m_LaserLastBurst + m_LaserBurstDelay) < LevelManager.mSceneInfo.m_Time)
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
		// When the range or bounds check fails, m_LaserLastBurst is not updated, so the burst is
		// tried again on the next call.
		if (shouldFire && IsPlayerInRange && m_SpriteBase.IsInScreenBounds)
		{
			if (m_LaserBurstDelay > 0.0f)
			{
				m_LaserLastBurst = LevelManager.mSceneInfo.m_Time;
				for (int i = 0; i < m_LaserShotsPerBurst; i++)
				{
					m_InvokedShotsPending++;
					Invoke("FireOneShot", (m_LaserShotGap * i));
				}
			}
			else
			{
				for (int i = 0; i < m_LaserShotsPerBurst; i++)
				{
					m_InvokedShotsPending++;
					Invoke("FireOneShot", (m_LaserShotGap * i));
				}
			}
		}
	}

	/// <summary>
	/// Invoke calls this method by its name string, so renaming it stops the scheduled shots.
	/// </summary>
	public void FireOneShot()
	{
		FireLasers(m_LaserShotDuration);
	}

	/// <summary>
	/// In the alternate modes only the beam at m_CurrentAlternateIndex fires, and then the index
	/// advances. With 3 beams the order is 0, 1, 2, 0. The other modes fire every beam.
	/// </summary>
	public void FireLasers(float shotDuration)
	{
		switch (m_LaserAction)
		{
			case LaserAction.AutoAlternate:
			case LaserAction.ManualAlternate:
				if (m_LaserBeams != null)
				{
					for (int i = 0; i < m_LaserBeams.Length; i++)
					{
						if (i == m_CurrentAlternateIndex)
						{
							m_LaserBeams[i].Fire(shotDuration);
							if (m_CurrentAlternateIndex < m_LaserBeams.Length - 1)
							{
								m_CurrentAlternateIndex++;
							}
							else
							{
								m_CurrentAlternateIndex = 0;
							}
							break;
						}
					}
				}
				break;
			default:
				if (m_LaserBeams != null)
				{
					for (int i = 0; i < m_LaserBeams.Length; i++)
					{
						m_LaserBeams[i].Fire(shotDuration);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Chooses beams the same way as FireLasers(float), but hands the gap to each beam's InvokeFire
	/// instead of firing at once.
	/// </summary>
	public void FireInvokedLasers(float laserShotGap, float shotDuration)
	{
		switch (m_LaserAction)
		{
			case LaserAction.AutoAlternate:
			case LaserAction.ManualAlternate:
				if (m_LaserBeams != null)
				{
					for (int i = 0; i < m_LaserBeams.Length; i++)
					{
						if (i == m_CurrentAlternateIndex)
						{
							m_LaserBeams[i].InvokeFire(laserShotGap, shotDuration);
							if (m_CurrentAlternateIndex < m_LaserBeams.Length - 1)
							{
								m_CurrentAlternateIndex++;
							}
							else
							{
								m_CurrentAlternateIndex = 0;
							}
							break;
						}
					}
				}
				break;
			default:
				if (m_LaserBeams != null)
				{
					for (int i = 0; i < m_LaserBeams.Length; i++)
					{
						m_LaserBeams[i].InvokeFire(laserShotGap, shotDuration);
					}
				}
				break;
		}
	}

	void OnDisable()
	{
		// Cancels every pending FireOneShot invoke on this component.
		CancelInvoke();
	}
}
