/*
 * Drives one laser mount on the player ship and fires its LaserBeam on a timer while the player
 * holds fire. Awake stores each mount in a static array indexed by its type, and reads the
 * per-modifier damage bonus. ApplyModsToProjectiles reads the current weapon set's modifier counts
 * and applies them in order: it decides whether this mount is active, tilts the side mounts, sets
 * beam damage, width and emitter strength, and computes the firing interval. Update then fires
 * only when the mount is active, the game is playing, and the interval has elapsed since the last
 * shot.
 */
using UnityEngine;

public class WeaponMount_Lasers : MonoBehaviour 
{
	public enum WeaponMount_LaserType
	{
		/// <summary>
		/// Length is not a real mount. It is the number of mounts, used to size
		/// mWeaponMount_Lasers.
		/// </summary>
		Front, TopSide, BottomSide, Length
	}
	public WeaponMount_LaserType m_WeaponMount_LaserType;
	
	#region Private Variables
		// speed in seconds at which lasers will fire
		private float m_DefaultSpeed = 0.5f;
		// how long to fire each laser
		private float m_FireDuration = 0.1f;
		
		[HideInInspector]
		private float m_SpawnDelay = 0.1f;
		
		/// <summary>
		/// The damage per modifier of 5 is replaced in Awake by the value that UniversalProjectile
		/// returns.
		/// </summary>
		private int m_BaseDamage = 20;
		private int m_DamagePerModifier = 5;
		
		private float m_BaseBeamWidth = 0.2f;
	#endregion
	
    #region Public Variables
	
		public LaserBeam m_LaserBeam;
	#endregion
	
	#region CachedComponentsandPrivateVars
		// cached just for performance
		private Transform m_Transform;
	
		// cached transform for the laserbeam that it controls
		private Transform m_LaserTransform;
		
		// what time did it spawn
		private float m_LastSpawn;
		
		private Vector3 m_InitialOffset;
		
		private Quaternion m_InitialBeamRotation;
		
		private Quaternion m_InitialRotation;
		
		[HideInInspector]public bool m_HasWarheads = false;
	#endregion
	
	#region ReducedDamageFromModPerDuration
		public static float mReducedDamagePerDurationMod = 0.03f;
	#endregion
	
    void Awake()
    {
		// cache the transform for performance
		m_Transform = transform;	
		
		// This rotation is captured before any tilt is applied, so ApplyModsToProjectiles can
		// always tilt from the same starting pose.
		m_InitialRotation = m_Transform.localRotation;
		
		// A later mount of the same type overwrites the earlier entry in the array.
		mWeaponMount_Lasers[(int)m_WeaponMount_LaserType] = this;
		
		m_DamagePerModifier = UniversalProjectile.GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_Laser_Damage);
    }
	
	void OnEnable()
	{
        // The beam's active state mirrors this component's enabled state.
        if (m_LaserBeam != null && m_LaserBeam.gameObject != null)
		  m_LaserBeam.gameObject.SetActive(true);
	}
	
	void OnDisable()
	{ 
        if (m_LaserBeam != null && m_LaserBeam.gameObject != null)
    		m_LaserBeam.gameObject.SetActive(false);
	}
	
    public void Initialize()
    {
		// make sure we can spawn right away
		m_LastSpawn = 0;
    }
    
	// Use this for initialization
    void Start()
    {
		m_InitialBeamRotation = m_Transform.localRotation;
		
		m_LaserBeam.Reset();
		
		m_LaserBeam.m_ApplyPoints = true;
    }
	
	public void ApplyModsToProjectiles()
	{
		Reset();
		
		int _rearLaserSets = 0;
		int _laserDamageMods = 0;
		int _laserDurationMods = 0;
		int _laserTilt = 0;
		
		_rearLaserSets = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Laser];
		_laserDamageMods = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Laser_Damage];
		_laserDurationMods = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Laser_Duration];
		// The tilt count is the laser spread enhancer ("+2 degrees spread, 2 or more lasers required").
		_laserTilt = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Laser_Spread];
		
		float angledLength = 2.5f;		
		
		// The rotation is reset first so that repeated calls replace the tilt instead of adding to
		// it.
		m_Transform.localRotation = m_InitialRotation;
		
		switch (m_WeaponMount_LaserType)
		{
		case WeaponMount_LaserType.Front:
			// Rear set counts map to mounts as follows: 0 gives none, 1 gives Front only, 2 gives
			// TopSide and BottomSide only, and 3 or more gives all three.
			m_HasWarheads = (_rearLaserSets == 1) || (_rearLaserSets > 2);
			break;
		case WeaponMount_LaserType.TopSide:	
			m_HasWarheads = (_rearLaserSets > 1);
			
			if (m_HasWarheads && _laserTilt > 0)
			{
				// Tilt is 2.5 degrees per spread modifier around local X, upward here and downward
				// on BottomSide. For example, 2 modifiers give -5 here and +5 below.
				m_Transform.localRotation = m_InitialRotation * Quaternion.Euler(new Vector3(_laserTilt * -angledLength, 0, 0));
			}
			
			break;
		case WeaponMount_LaserType.BottomSide:
			m_HasWarheads = (_rearLaserSets > 1);
			
			if (m_HasWarheads && _laserTilt > 0)
			{		
				m_Transform.localRotation = m_InitialRotation * Quaternion.Euler(new Vector3(_laserTilt * angledLength, 0, 0));
			}
			
			break;
		}
		
		m_LaserBeam.InitializeForward();
		
        // For example, with 5 per modifier and 3 damage modifiers, damage is 20+15=35.
        m_LaserBeam.m_Damage = m_BaseDamage + m_DamagePerModifier * _laserDamageMods;
		
		// update the max beam width if needed
		m_LaserBeam.m_MaxBeamWidth = m_BaseBeamWidth + (0.025f*((float)_laserDamageMods));
		
		m_LaserBeam.m_FireEmitterMagnitude = 1 + (0.1f*((float)_laserDamageMods));
        
        // Each duration modifier removes 3% of damage, and the int cast truncates. For example, 35
        // × (1-0.06) = 32.9, which becomes 32.
        if (_laserDurationMods > 0)
           m_LaserBeam.m_Damage = (int)(m_LaserBeam.m_Damage*(1f - (((float)_laserDurationMods)*mReducedDamagePerDurationMod)));
		
		// The interval shrinks by 0.5/max for each duration modifier. For example, with a max of 5
		// and 2 modifiers, the interval is 0.6-0.2 = 0.4 s. At the max count it equals the 0.1 s
		// fire duration, so shots run back to back.
		m_SpawnDelay = m_DefaultSpeed + m_FireDuration - (((float)_laserDurationMods)*(m_DefaultSpeed / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Laser_Duration, false)));
	}
	
	// Update is called once per frame
	void Update () 
    {
		if (PauseButton.mGamePaused || !m_HasWarheads || LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing)
            return;
		
		// The comparison uses the level's scene time, not Time.time. It is a strict less-than, so
		// a shot needs more than m_SpawnDelay seconds since m_LastSpawn.
		if ((m_SpawnDelay + m_LastSpawn < LevelManager.mSceneInfo.m_Time) && (PlayerShip.mSelf.m_IsPlayerFiring))
		{ 
            PlayerShip.mSelf.PlayAudio_LaserCannon();
			
			// fire projectile here
			m_LaserBeam.Fire(m_FireDuration);
			
			// remember when it spawned
			m_LastSpawn = LevelManager.mSceneInfo.m_Time;
		}
	}
    
    public void Reset()
    {
        // The beam is reset before m_LastSpawn is cleared, which lets the next eligible Update
        // fire at once.
        m_LaserBeam.Reset();
        
        Initialize();
    }
	
	public static WeaponMount_Lasers[] mWeaponMount_Lasers = new WeaponMount_Lasers[(int)WeaponMount_LaserType.Length];
}
