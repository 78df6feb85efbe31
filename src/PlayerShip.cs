/*
 * Drives the player's ship in a Unity scene. Awake builds pools of cannon, missile and gunner
 * projectiles, creates effect emitters and the two spiral blast managers, loads per-profile
 * control settings and picks the camera used for screen mapping. Each FixedUpdate reads touch,
 * mouse, thumbstick or tilt input according to the static control style, turns it into a per-frame
 * world offset kept inside the screen clipping, tilts the ship, and sets the firing flag while
 * movement input is held. Update runs the shield and gunner timers, their six-step flicker
 * fade-outs, and health and armor regeneration against the level's scene time. Other code triggers
 * respawns, pickups, shields, gunners and blasts through the public methods, and reaches the most
 * recently awakened instance through the static mSelf.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(SpriteBase))]
public class PlayerShip : MonoBehaviour {
	
	/// <summary>
	/// Order matters here: m_SpriteBase and m_Transform must be cached first because the pool,
	/// blast and shield setup below read them, and m_Shield must be assigned in the inspector or
	/// the renderer lookup throws.
	/// </summary>
	void Awake() {
		m_SpriteBase = GetComponent<SpriteBase>();
		m_Transform = transform;
		m_startingRotation = m_Transform.rotation;
		
		m_WeaponButtonPress = (ParticleEmitter)GameObject.Instantiate(m_WeaponButtonPressPrefab);
		m_WeaponButtonPress.emit = false;
		
		m_WeaponMount_Lasers = GetComponentsInChildren<WeaponMount_Lasers>();
		
		// create all our cannon projectiles we'll use later
		m_UniversalProjectiles_Cannon = new UniversalProjectile[m_TotalProjectiles];
		for(int i = 0; i < m_TotalProjectiles; i++) {
			m_UniversalProjectiles_Cannon[i] = (UniversalProjectile)GameObject.Instantiate(m_ProjectilePrefab);
			m_UniversalProjectiles_Cannon[i].m_ProjectileType = UniversalProjectile.ProjectileType.Cannon;
			// Kill is called on each pooled instance as soon as it is created, before any firing
			// code draws from the array.
			m_UniversalProjectiles_Cannon[i].m_Projectile.Kill();
		}
		
		// create all our missile projectiles we'll use later
		m_UniversalProjectiles_Missile = new UniversalProjectile[m_TotalMissiles];
		for(int i = 0; i < m_TotalMissiles; i++) {
			m_UniversalProjectiles_Missile[i] = (UniversalProjectile)GameObject.Instantiate(m_MissileProjectilePrefab);
			m_UniversalProjectiles_Missile[i].m_ProjectileType = UniversalProjectile.ProjectileType.Missile;
			m_UniversalProjectiles_Missile[i].m_Projectile.Kill();
		}
		
		// create all our gunner projectiles we'll use later
		m_UniversalProjectiles_Gunner = new UniversalProjectile[m_TotalGunnerProjectiles];
		for(int i = 0; i < m_TotalGunnerProjectiles; i++) {
			m_UniversalProjectiles_Gunner[i] = (UniversalProjectile)GameObject.Instantiate(m_GunnerProjectilePrefab);
			m_UniversalProjectiles_Gunner[i].m_ProjectileType = UniversalProjectile.ProjectileType.Gunner;
			m_UniversalProjectiles_Gunner[i].m_Projectile.Kill();
		}
		
		// setup vars
		m_DefaultShieldTimeout = PlayerShieldMeter3D.mShieldDurationPerBlock * 3;
		// Shield and gunner durations start at three meter blocks' worth. EnableShield and
		// EnableGunner later recompute them with the player's extra purchased blocks.
		m_ShieldTimeout = m_DefaultShieldTimeout;
		m_DefaultGunnerTimeout = PlayerGunnerMeter3D.mGunnerDurationPerBlock * 3;
		m_GunnerTimeout = m_DefaultGunnerTimeout;
		// Base max health is the health per meter block times the default Health item count.
		// CombinedMaxHealth adds the purchased blocks on top of this.
		m_SpriteBase.m_MaxHealth = PlayerHealthMeter3D.mHealthPerBlock * AttributeLine.DefaultItems(AttributeLine.AttributeType.Health);
		
		// instantiate multi projectiles
		m_SpiralFireBlast = (ProjectileManager)GameObject.Instantiate(m_SpiralFireBlastPrefab, m_Transform.position, m_Transform.rotation);
		// Both spiral managers are parented to the ship, so they follow its position between
		// shots.
		m_SpiralFireBlast.transform.parent = m_Transform;
		
		m_SpiralIceBlast = (ProjectileManager)GameObject.Instantiate(m_SpiralIceBlastPrefab, m_Transform.position, m_Transform.rotation);
		m_SpiralIceBlast.transform.parent = m_Transform;
		
		m_StartPosition = m_Transform.position;
		
		// shield
		m_ShieldRenderers = m_Shield.GetComponentsInChildren<MeshRenderer>();
		
		// nuke blast
		m_NukeBlastRing = (ParticleEmitter)GameObject.Instantiate(m_NukePrefab);
		m_NukeBlastRing.emit = false;
		
		// force blast
		m_ForceBlastRing = (ParticleEmitter)GameObject.Instantiate(m_ForceBlastPrefab);
		m_ForceBlastRing.emit = false;
		
		// The static reference is set here, so Start and the timeout properties, which read mSelf,
		// depend on Awake having run first.
		mSelf = this;
		
		m_PlayerShipGunners = GetComponentsInChildren<PlayerShipGunner>();
		
		// Gunners start hidden. ToggleGunners needs m_PlayerShipGunners from the line above and at
		// least two gunner children.
		ToggleGunners(false);
		
		m_ShieldComponent = m_Shield.GetComponentInChildren<ForceField>();
		
		m_Shield.SetActive(false);
		
		// load control settings
		LoadControlSettings();
		
		// Writes the just-loaded style back to PlayerPrefs, so a profile with no saved key ends up
		// storing the Swipe default.
		SetControlStyle(mControlStyle);
		
		// this should be in start, but needs to be done here to reset and ensure timings for your mission spawning
		m_SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
		
		// camera stuff
		SetCameraForTag(m_CameraTag);
	}
	
	/// <summary>
	/// Resolves the camera used for all world-to-screen conversions in movement and clipping.
	/// </summary>
	public void SetCameraForTag(string camerTag) {
		m_CameraTag = camerTag;
		
		GameObject goCamera = GameObject.FindGameObjectWithTag(m_CameraTag);
		if(goCamera==null) {
			// With no object carrying the tag, the first camera Unity lists is used instead.
			m_Camera = Camera.allCameras[0];
		} else {
			m_Camera = goCamera.GetComponent<Camera>();
		}
	}
	
	public int DecrementGold(int damage) {
		PlayerHUD3D.ShowGoldDecrease(damage);
		// The shortfall is measured against gold before the deduction. For example, damage 30 with
		// 20 gold gives remainingDamage 10, gold goes to -10 and is clamped to 0, and 10 is
		// returned. Damage 5 with 20 gold gives -15, so 0 is returned and 15 gold remains.
		int remainingDamage = damage - LevelManager.mPlayerInfo.m_Gold;
		LevelManager.mPlayerInfo.IncrementGold(-damage);
		// cannot have negative gold
		if(LevelManager.mPlayerInfo.m_Gold < 0) {
			LevelManager.mPlayerInfo.m_Gold = 0;
		}

		PlayerHUD3D.UpdateGoldCaption();
		
		if(remainingDamage > 0) {
			return remainingDamage;
		} else {
			return 0;
		}
	}
	
	// Control Styles
	public static ControlStyle mControlStyle = ControlStyle.Swipe;
	public enum ControlStyle {
		Touch,
		Swipe,
		Thumbstick,
		Accelerometer
	}
	
	public static float mUserSetMoveSpeed = ControlType.mDefaultMoveSpeed;
	public static float mHealthRegenDelay = 1.0f;
	public static float mMovementSpeedOffset = 55;
	public static float mRotationSpeedOffset = 40;
	
	private const int missilesPerShot = 8;
	private const float missileSpeed = 0.12f;
	
	public static void LoadControlSettings() {
		// Both settings are keyed per profile by appending the current profile name, so switching
		// profiles changes which saved values load.
		mControlStyle = (ControlStyle)PlayerPrefs.GetInt("ControlStyle_" + Profiles.mCurrentProfile, (int)ControlStyle.Swipe);
		mUserSetMoveSpeed = PlayerPrefs.GetFloat("UserSetMoveSpeed_" + Profiles.mCurrentProfile, ControlType.mDefaultMoveSpeed);
	}
	
	public static PlayerShip mSelf;
	
	void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)  {
		StartPlayerSpawn();
	}
	
	public float ShieldTotalTimeout {
		get {
			// Boost is a fraction added on top of the base timeout. A 20 second timeout with
			// m_ShieldBoost 0.5 lasts 30 seconds. The boost is read from mSelf rather than this
			// instance.
			return m_ShieldTimeout + m_ShieldTimeout * mSelf.m_ShieldBoost;
		}
	}
	
	public float GunnerTotalTimeout {
		get  {
			return m_GunnerTimeout + m_GunnerTimeout * mSelf.m_TurretBoost;
		}
	}
	
	public void ToggleGunners(bool enabled) {
		// Only indexes 0 and 1 are toggled, whatever the length of the array.
		m_PlayerShipGunners[0].gameObject.SetActive(enabled);
		m_PlayerShipGunners[1].gameObject.SetActive(enabled);
	}

	public static void SetControlStyle (ControlStyle style)  {
		mControlStyle = style;
		PlayerPrefs.SetInt("ControlStyle_" + Profiles.mCurrentProfile, (int)style);
	}
	
	public static void SetMoveSpeed(float speed) {
		mUserSetMoveSpeed = speed;
		PlayerPrefs.SetFloat("UserSetMoveSpeed_" + Profiles.mCurrentProfile, speed);
	}
	
	// MOVEMENT VARIABLES
	private float m_MoveSpeed = 0.07f;
	private float maxXTiltRotation = 0.25f;
	private float m_TiltSpeedX = 0.04f;
	private Vector2 m_TouchOffset = new Vector2(-135, 0);
	public float m_ThumbIntenstityDeadZone = 0.25f;
	private Quaternion m_startingRotation;
	
	[HideInInspector]
	public SpriteBase m_SpriteBase;
	private Vector3 m_StartPosition;
	
	public Thumbstick3D m_MovementStick;
	
	public ProjectileManager m_SpiralFireBlastPrefab;
	private ProjectileManager m_SpiralFireBlast;
	
	public ProjectileManager m_SpiralIceBlastPrefab;
	private ProjectileManager m_SpiralIceBlast;
	
	[HideInInspector]
	public Transform m_Transform;
	
	[HideInInspector]
	public float m_IgnoreInputUntil = 0;
	[HideInInspector]
	public bool m_IsAlive=false;
	[HideInInspector]
	public int m_ColliderEnableCounter = 0;
	[HideInInspector]
	public int m_ShieldFadeOutCounter = 0;
	[HideInInspector]
	public float m_ShieldFadeOutStarted = 0;
	private int m_GunnerFadeOutCounter = 0;
	private float m_GunnerFadeOutStarted = 0;
	public GameObject m_Shield;
	[HideInInspector]
	public ForceField m_ShieldComponent;
	[HideInInspector]
	public float m_DefaultShieldTimeout;
	[HideInInspector]
	public float m_ShieldTimeout;
	[HideInInspector]
	public float m_ShieldStartTime;
	[HideInInspector]
	public bool m_GoldShieldEnabled;
	
	[HideInInspector]
	public float m_DefaultGunnerTimeout;
	[HideInInspector]
	public float m_GunnerTimeout;
	[HideInInspector]
	public float m_GunnerStartTime;
	
	[HideInInspector]
	public int m_Armor;
	
	// boosts
	[HideInInspector]
	public int m_DamageBoost = 0;
	[HideInInspector]
	public float m_ResistanceBoost = 0;
	[HideInInspector]
	public float m_AptitudeBoost = 0;
	[HideInInspector]
	public float m_ShieldBoost;
	[HideInInspector]
	public float m_TurretBoost = 0;
	[HideInInspector]
	public float m_FortuneBoost = 0;
	[HideInInspector]
	public int m_RegenerationRate = 0;
	private float m_NextHealthRegen;
	[HideInInspector]
	public int m_GravitationalPull = 0;
	
	private MeshRenderer[] m_ShieldRenderers;
	
	private Vector2 m_InitialTouchLocation;
	private Vector2 m_InitialTouchOffset;
	
	private bool m_LastMouseButtonState;
	private int m_LastTouchCount;
	[HideInInspector]
	public int m_MovementFingerIndex = -1;
	
	// NUKE
	public ParticleEmitter m_NukePrefab;
	private ParticleEmitter m_NukeBlastRing;
	public AudioClip m_NukeBlastClip;
	
	// FORCE
	public ParticleEmitter m_ForceBlastPrefab;
	private ParticleEmitter m_ForceBlastRing;
	
	private int m_MaxNukeDamageEmitters = 10;
	
	private PlayerShipGunner[] m_PlayerShipGunners;
	
	// projectiles
	public UniversalProjectile m_ProjectilePrefab;
	[HideInInspector]
	public UniversalProjectile[] m_UniversalProjectiles_Cannon;
	public int m_TotalProjectiles;
	
	public UniversalProjectile m_MissileProjectilePrefab;
	[HideInInspector]
	public UniversalProjectile[] m_UniversalProjectiles_Missile;
	public int m_TotalMissiles;
	
	public UniversalProjectile m_GunnerProjectilePrefab;
	[HideInInspector]
	public UniversalProjectile[] m_UniversalProjectiles_Gunner;
	public int m_TotalGunnerProjectiles;
	
	public ParticleEmitter m_WeaponButtonPressPrefab;
	[HideInInspector]
	public ParticleEmitter m_WeaponButtonPress;
	
	// Weapon Audio
	public AudioClip m_CannonFire;
	public AudioClip m_LaserCannonFire;
	public AudioClip m_RocketLaunch;
	public AudioClip m_GunnerFire;
	
	// Use/Equip Audio
	public AudioClip m_ShieldEnable;
	public AudioClip m_ShieldDisable;
	
	public AudioClip m_TurretEnable;
	public AudioClip m_TurretDisable;
	
	public AudioClip m_HealthRefill;
	
	// LAYOUT
	
	public WeaponMount[] m_WeaponMounts;
	[HideInInspector]
	public WeaponMount_Lasers[] m_WeaponMount_Lasers;
	
	// camera used in touch combat (in case of split screen);
	public string m_CameraTag;
	private Camera m_Camera;
	
	[HideInInspector]
	public bool m_IsPlayerFiring;
	
	public void ShowButtonPress(Vector3 position) {
		m_WeaponButtonPress.transform.position = position;
		m_WeaponButtonPress.Emit(100);
	}
	
	public void PlayAudio_Cannon() {
		if(m_CannonFire!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_CannonFire, Vector3.zero, SharedCode.GameOptions.SoundVolume*0.075f);
		}
	}
	
	public void PlayAudio_LaserCannon() {
		if(m_LaserCannonFire!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_LaserCannonFire, Vector3.zero, SharedCode.GameOptions.SoundVolume*0.1f);
		}
	}
	
	public void PlayAudio_Gunner() {
		if(m_GunnerFire!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_GunnerFire, Vector3.zero, SharedCode.GameOptions.SoundVolume*0.075f);
		}
	}
	
	public void PlayAudio_RocketLaunch() {
		if(m_RocketLaunch!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_RocketLaunch, Vector3.zero, SharedCode.GameOptions.SoundVolume*0.05f);
		}
	}
	
	public void PlayAudio_ShieldEnable() {
		if(m_ShieldEnable!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_ShieldEnable, Vector3.zero, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void PlayAudio_ShieldDisable() {
		if(m_ShieldDisable!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_ShieldDisable, Vector3.zero, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void PlayAudio_TurretEnable() {
		if(m_TurretEnable!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_TurretEnable, Vector3.zero, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void PlayAudio_TurretDisable() {
		if(m_TurretDisable!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_TurretDisable, Vector3.zero, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void PlayAudio_HealthRefill() {
		if(m_HealthRefill!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_HealthRefill, Vector3.zero, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public bool GunnersActive {
		get {
			// Reports the first gunner's GameObject state only. ToggleGunners keeps indexes 0 and
			// 1 in step.
			return m_PlayerShipGunners[0].active;
		}
	}
	
	void Start () {
		// The on-screen stick is shown only when the control style is Thumbstick.
		if(mSelf.m_MovementStick!=null) {
			mSelf.m_MovementStick.gameObject.SetActive(mControlStyle==ControlStyle.Thumbstick);
		}
	}
	
	public void ResetPosition() {
		m_Transform.position = m_StartPosition;
	}
	
	public void ResetRotation() {
		m_Transform.rotation = m_startingRotation;
	}
	
	void Update () {
		// Timers and regeneration freeze while paused or outside the Playing state. They also
		// freeze while the ship is dead, unless the respawn blink is still counting down.
		if( PauseButton.mGamePaused ||
			LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing) {
			return;
		}
		if (!m_IsAlive && m_ColliderEnableCounter <= 0)  {
			return;
		}
		
		// The gold shield has no timer and no fade-out. It stays up until EnableShield toggles it
		// off or DisableShield runs.
		if (!m_GoldShieldEnabled) {
			UpdateShieldFadeOutCountdown();
			UpdateShieldTimer();
		}
		UpdateGunnerFadeOutCountdown();
		UpdateGunnerTimer();
		UpdateRegeneration();
	}

	private void UpdateRegeneration () {
		// Health is refilled first, and armor only once health is full. The next-tick time
		// advances only when something was restored. When both are full, the first damage taken
		// regenerates on the very next frame instead of waiting mHealthRegenDelay.
		if (m_RegenerationRate > 0)  {
			if (m_NextHealthRegen < LevelManager.mSceneInfo.m_Time)  {
				if (m_SpriteBase.m_Health < CombinedMaxHealth) {
					m_SpriteBase.m_Health = Mathf.Clamp(m_SpriteBase.m_Health + m_RegenerationRate, 0, CombinedMaxHealth);
					PlayerHealthMeter3D.mSelf.UpdateBlocks();
					m_NextHealthRegen = LevelManager.mSceneInfo.m_Time  + mHealthRegenDelay;
				}  else if (m_Armor < CombinedMaxArmor) {
					m_Armor = Mathf.Clamp(m_Armor + m_RegenerationRate, 0, CombinedMaxArmor);
					PlayerArmorMeter3D.mSelf.UpdateBlocks();
					m_NextHealthRegen = LevelManager.mSceneInfo.m_Time  + mHealthRegenDelay;
				}
			}
		}
	}
	
	void FixedUpdate() {
		// Firing is cleared at the start of every physics step and set again only if movement
		// input is found below.
		m_IsPlayerFiring = false;
		
		if(PauseButton.mGamePaused ||
		   LevelManager.mSelf.m_GameState == LevelManager.GameState.Over) {
			// Dropping the tracked finger here means the next touch after a pause or game over is
			// picked afresh.
			m_MovementFingerIndex = -1;
			m_LastTouchCount = 0;
			return;
		}

		// Input is dropped while the ship is dead and not blinking, and also while
		// m_IgnoreInputUntil is set and still ahead. The clear below runs only when neither holds.
		if(( !(m_IsAlive || m_ColliderEnableCounter > 0) )
			|| (m_IgnoreInputUntil > 0 && m_IgnoreInputUntil > LevelManager.mSceneInfo.m_Time)) {
			m_MovementFingerIndex = -1;
			m_LastTouchCount = 0;
			return;
		}
		// Clearing the hold-off once it has expired makes the check above cheap on later frames.
		m_IgnoreInputUntil = 0;
		
		bool moveUp = false;
		bool moveDown = false;
		bool moveLeft = false;
		bool moveRight = false;
		
		Vector2 touchPosition = Input.mousePosition;
		Vector3 realDiff = new Vector3();
		Vector3 currentPosition = Vector3.zero;
		
		// Touch input counts before the mouse button. The Swipe and Touch branches later replace
		// this with a per-finger decision.
		bool touchStarted = (Input.touchCount>0 || Input.GetMouseButton(0));
		
		float deltaTime = Time.deltaTime;
		
		bool isTouchesEmpty = true;
		
		// Horizontal speed is 35% higher than vertical. Both scale with the player's saved
		// move-speed setting.
		float moveSpeed = (m_MoveSpeed * mUserSetMoveSpeed) * 1.35f;
		float moveSpeed2 = m_MoveSpeed * mUserSetMoveSpeed;

		switch(mControlStyle) {
			// Tilt control always counts as active input, so the ship moves and fires every step
			// in this mode.
			case ControlStyle.Accelerometer: {
				isTouchesEmpty = false;
				m_MovementFingerIndex = -1;
				
				Vector3 accel = Input.acceleration.normalized;
				
				moveSpeed *= SharedCode.GameOptions.mInvertForward ? -accel.y : accel.y;
				
				float roll = SharedCode.GetRollDegreesForInputAcceleration(Input.acceleration);
				
				// Vertical speed follows how far the device roll is from the user's calibrated
				// tilt angle, capped at 90 degrees. For example, a tilt angle of 30 and a roll of
				// 75 give (30-75)/90 = -0.5, so the ship moves down at half of moveSpeed2.
				float amount = (SharedCode.GameOptions.mTiltAngle - roll) / 90;
				moveSpeed2 *= Mathf.Clamp(amount, -1, 1);
				
				// The sign picks the direction flag and the magnitude is made positive. The
				// movement block below reapplies the sign from the flags.
				if(moveSpeed>0) {
					moveRight = true;
				} else if(moveSpeed<0) {
					moveLeft = true;
					moveSpeed *= -1;
				}
				
				if(moveSpeed2>0) {
					moveUp = true;
				} else if(moveSpeed2<0) {
					moveDown = true;
					moveSpeed2 *= -1;
				}
				break;
			}
			case ControlStyle.Thumbstick: {
				if(m_MovementStick!=null) {
					// Thumbstick speeds use 40% of the user setting before the stick deflection
					// scales them.
					moveSpeed = (m_MoveSpeed * (mUserSetMoveSpeed*0.4f)) * 1.35f;
					moveSpeed2 = m_MoveSpeed * (mUserSetMoveSpeed*0.4f);
					
					// A stick fingerId of -1 means no finger is on the stick, which stops movement
					// and firing.
					isTouchesEmpty = (m_MovementStick.m_fingerId==-1); 
					m_MovementFingerIndex = m_MovementStick.m_fingerId;
					
					moveSpeed *= m_MovementStick.m_CurrentDirection.x;
					moveSpeed2 *= m_MovementStick.m_CurrentDirection.y;

					if(moveSpeed>0) {
						moveRight = true;
					} else if(moveSpeed<0) {
						moveLeft = true;
						moveSpeed *= -1;
					}
					
					if(moveSpeed2>0) {
						moveUp = true;
					} else if(moveSpeed2<0) {
						moveDown = true;
						moveSpeed2 *= -1;
					}
				}
				break;
			}
			case ControlStyle.Swipe: {
				// Uses the finger already tracked for movement if it is still down. Otherwise it
				// takes the first touch outside the pause and weapon buttons, so a thumb on a
				// weapon button never steers.
				if(Input.touchCount>0) {
					touchStarted = false;
					
					bool didFindTouch = false;
					Touch fndTouch = Input.GetTouch(0);
					int touchCount = Input.touchCount;
					// A tracked finger that has lifted is not replaced in this loop, because the
					// else-if only runs while no finger is tracked. The tracking is cleared below,
					// and a new finger is adopted the following step.
					for(int i = 0; i < touchCount; i++) {
						fndTouch = Input.GetTouch(i);
						if(m_MovementFingerIndex>-1) {
							if(fndTouch.fingerId==m_MovementFingerIndex) {
								didFindTouch = true;
							}
						} else if(!IsTouchInWeaponButton(ref fndTouch)) {
							didFindTouch = true;
							m_MovementFingerIndex = fndTouch.fingerId;
						}
						if(didFindTouch) {
							break;
						}
					}
					
					// With no usable touch, tracking is cleared and isTouchesEmpty stays true, so
					// no movement or firing happens this step.
					if(!didFindTouch) {
						touchStarted = false;
						m_MovementFingerIndex = -1;
					}
					
					if(didFindTouch) {
						isTouchesEmpty = false;
						m_MovementFingerIndex = fndTouch.fingerId;
						touchPosition = fndTouch.position;
						touchStarted = true;
						
						// On the first frame of a swipe, the gap between the finger and the ship's
						// screen point is stored and the ship does not move. Later frames steer
						// toward the finger minus that gap, so the ship keeps its relative
						// position under the finger instead of jumping to it.
						if(m_LastTouchCount==0 || fndTouch.phase == TouchPhase.Began) {
							currentPosition = m_Camera.WorldToScreenPoint(m_Transform.position);
							m_InitialTouchOffset = new Vector2(touchPosition.x - currentPosition.x, touchPosition.y - currentPosition.y);
						} else {
							currentPosition = m_Camera.WorldToScreenPoint(m_Transform.position);
							currentPosition.x += m_InitialTouchOffset.x;
							currentPosition.y += m_InitialTouchOffset.y;
							
							// Direction is split across the axes. A difference of (30, 40) pixels
							// normalizes to (0.6, 0.8), giving 60% of horizontal speed to the
							// right and 80% of vertical speed upward.
							realDiff = new Vector3(touchPosition.x, touchPosition.y, 0) - currentPosition;
							Vector3 normalized = realDiff.normalized;
							Vector2 percent = new Vector2(Mathf.Abs(normalized.x), Mathf.Abs(normalized.y));
							moveSpeed *= percent.x;
							moveSpeed2 *= percent.y;
							if(normalized.x > 0) {
								moveRight = true;
							} else if(normalized.x < 0) {
								moveLeft = true;
							}
							if(normalized.y > 0) {
								moveUp = true;
							} else if(normalized.y < 0) {
								moveDown = true;
							}
						}
					}
					
				} else {
					// Mouse fallback for Swipe, with finger index 0 standing in for the mouse. The
					// previous button state plays the role of the Began phase.
					if(touchStarted && !IsMouseInWeaponButton(touchPosition)) {
						isTouchesEmpty = false;
						m_MovementFingerIndex = 0;
						
						if(!m_LastMouseButtonState) {
							currentPosition = m_Camera.WorldToScreenPoint(m_Transform.position);
							m_InitialTouchOffset = new Vector2(touchPosition.x - currentPosition.x, touchPosition.y - currentPosition.y);
						} else {
							currentPosition = m_Camera.WorldToScreenPoint(m_Transform.position);
							currentPosition.x += m_InitialTouchOffset.x;
							currentPosition.y += m_InitialTouchOffset.y;
							
							realDiff = new Vector3(touchPosition.x, touchPosition.y, 0) - currentPosition;
							Vector3 normalized = realDiff.normalized;
							Vector2 percent = new Vector2(Mathf.Abs(normalized.x), Mathf.Abs(normalized.y));
							moveSpeed *= percent.x;
							moveSpeed2 *= percent.y;
							if(normalized.x > 0) {
								moveRight = true;
							} else if(normalized.x < 0) {
								moveLeft = true;
							}
							if(normalized.y > 0) {
								moveUp = true;
							} else if(normalized.y < 0) {
								moveDown = true;
							}
						}
					}
				}

				break;
			}
			case ControlStyle.Touch: {
				if(Input.touchCount>0) {
					touchStarted = false;
					
					// Touch style looks at the first touch only. It is used if it is the tracked
					// finger or lies outside the buttons.
					Touch fndTouch = Input.GetTouch(0);

					if(fndTouch.fingerId==this.m_MovementFingerIndex || !IsTouchInWeaponButton(ref fndTouch)) {
						isTouchesEmpty = false;
						m_MovementFingerIndex = fndTouch.fingerId;
						touchPosition = fndTouch.position;
						touchStarted = true;
						
						currentPosition = m_Camera.WorldToScreenPoint(m_Transform.position);
						// The target point is shifted by m_TouchOffset, so the ship settles 135
						// pixels to the right of the finger, where the finger does not cover it.
						currentPosition.x += m_TouchOffset.x;
						currentPosition.y += m_TouchOffset.y;
						
						realDiff = new Vector3(touchPosition.x, touchPosition.y, 0) - currentPosition;
						Vector3 normalized = realDiff.normalized;
						Vector2 percent = new Vector2(Mathf.Abs(normalized.x), Mathf.Abs(normalized.y));
						moveSpeed *= percent.x;
						moveSpeed2 *= percent.y;
						if(normalized.x > 0) {
							moveRight = true;
						} else if(normalized.x < 0) {
							moveLeft = true;
						}
						if(normalized.y > 0) {
							moveUp = true;
						} else if(normalized.y < 0) {
							moveDown = true;
						}
					}
				} else {
                    if (touchStarted && !IsMouseInWeaponButton(touchPosition))
                    {
						isTouchesEmpty = false;
						m_MovementFingerIndex = 0;
						currentPosition = m_Camera.WorldToScreenPoint(m_Transform.position);
						currentPosition.x += m_TouchOffset.x;
						currentPosition.y += m_TouchOffset.y;
						
						realDiff = new Vector3(touchPosition.x, touchPosition.y, 0) - currentPosition;
						Vector3 normalized = realDiff.normalized;
						Vector2 percent = new Vector2(Mathf.Abs(normalized.x), Mathf.Abs(normalized.y));
						moveSpeed *= percent.x;
						moveSpeed2 *= percent.y;
						if(normalized.x > 0) {
							moveRight = true;
						} else if(normalized.x < 0) {
							moveLeft = true;
						}
						if(normalized.y > 0) {
							moveUp = true;
						} else if(normalized.y < 0) {
							moveDown = true;
						}
					}
				}
				
				break;
			}
		}

		// During the respawn blink the ship can move but is not reported as firing.
		if(m_ColliderEnableCounter > 0) {
			m_IsPlayerFiring = false;
		} else {
			m_IsPlayerFiring = !isTouchesEmpty;
		}
		
		if( !isTouchesEmpty ) {
			Vector3 eulerAngleVelocity = new Vector3();
			if(moveUp || Input.GetAxis("Vertical")>0) {
				// rotation.x is the quaternion component, not an angle. Tilt stops once it passes
				// the starting component by maxXTiltRotation.
				if(m_Transform.rotation.x < (m_startingRotation.x + maxXTiltRotation)) {
					m_Transform.RotateAroundLocal(Vector3.right, m_TiltSpeedX * mRotationSpeedOffset * deltaTime);
				}
				eulerAngleVelocity.y = moveSpeed2;
			} else if(moveDown || Input.GetAxis("Vertical")<0) {
				if(m_Transform.rotation.x > (m_startingRotation.x - maxXTiltRotation)) {
					m_Transform.RotateAroundLocal(Vector3.right, -m_TiltSpeedX * mRotationSpeedOffset * deltaTime);
				}
				eulerAngleVelocity.y = -moveSpeed2;
			} else {
				// With no vertical input the tilt eases back toward the start. Inside a 0.05 band
				// it snaps to the starting rotation, so it does not oscillate around it.
				float buffer = 0.05f;
				if(m_Transform.rotation.x > (m_startingRotation.x + buffer)) {
					m_Transform.RotateAroundLocal(Vector3.right, -m_TiltSpeedX * mRotationSpeedOffset * deltaTime);
				} else if(m_Transform.rotation.x < (m_startingRotation.x - buffer)) {
					m_Transform.RotateAroundLocal(Vector3.right, m_TiltSpeedX * mRotationSpeedOffset * deltaTime);
				} else if(m_Transform.rotation.x != m_startingRotation.x) {
					m_Transform.rotation = m_startingRotation;
				}
			}
			
			// Keyboard or gamepad axes can add direction but only count while touch or tilt input
			// is active, because this block is skipped otherwise.
			if(moveRight || Input.GetAxis("Horizontal")>0) {
				eulerAngleVelocity.x = moveSpeed;
			} else if(moveLeft || Input.GetAxis("Horizontal")<0) {
				eulerAngleVelocity.x = -moveSpeed;
			}
			
			// Speeds become a per-frame world offset: each is scaled by mMovementSpeedOffset and
			// by frame time.
			eulerAngleVelocity *= mMovementSpeedOffset * deltaTime;
			
			// Swipe and Touch only: the step is limited to the world distance left to the target,
			// so the ship does not overshoot the finger. In the other styles currentPosition stays
			// zero and this would not apply.
			if(mControlStyle != ControlStyle.Thumbstick && mControlStyle != ControlStyle.Accelerometer) {
				Vector3 fndTouch = m_Camera.ScreenToWorldPoint(touchPosition);
				Vector3 camLocation = m_Camera.ScreenToWorldPoint(currentPosition);
				Vector3 distanceToCam = fndTouch - camLocation;
				
				if(eulerAngleVelocity.x!=0) {
					// For example, a step of 0.05 with 0.02 left gives a factor of 0.4, so the
					// ship moves 0.02. If the distance points the other way the ratio is negative,
					// clamps to 0, and that axis stops.
					eulerAngleVelocity.x *= Mathf.Clamp(distanceToCam.x/eulerAngleVelocity.x,0, 1);
				}
				
				if(eulerAngleVelocity.y!=0) {
					eulerAngleVelocity.y *= Mathf.Clamp(distanceToCam.y/eulerAngleVelocity.y,0, 1);
				}
			}
			
			// Each axis is rejected separately if it would leave the clipped screen area, so the
			// ship can slide along an edge.
			m_Transform.position = EnforceScreenBounds(eulerAngleVelocity, m_Transform.position);
			
			// Stored so the next step can tell a continued swipe from a new one.
			m_LastTouchCount = Input.touchCount;
			m_LastMouseButtonState = touchStarted;
		} else {
			m_LastTouchCount = 0;
			m_LastMouseButtonState = false;
			
			// enforce movement stickiness
			if(m_MovementFingerIndex>-1 && Input.touchCount>0) {
				// The finger id is kept while that finger is still touching, even though it gave
				// no movement this step. That way a finger resting on the screen is not swapped
				// for another touch.
				int touches = Input.touchCount;
				bool didFindTouch = false;
				for(int i = 0; i < touches; i++) {
					if(Input.GetTouch(i).fingerId == m_MovementFingerIndex) {
						didFindTouch = true;
						break;
					}
				}
				if(!didFindTouch) {
					m_MovementFingerIndex = -1;
				}
			} else {
				m_MovementFingerIndex = -1;
			}
		}
	}
	
	private bool IsTouchInWeaponButton(ref Touch touch) {
		// Pause button bounds count as a weapon button, so touches there never move the ship.
		return PauseButton.mBounds2D.Contains(touch.position) || WeaponButton.mWeaponButtonsBounds2D.Contains(touch.position);
	}
	
	private bool IsMouseInWeaponButton(Vector3 mousePosition) {
		return PauseButton.mBounds2D.Contains(mousePosition) || WeaponButton.mWeaponButtonsBounds2D.Contains(mousePosition);
	}
	
	/// <summary>
	/// Weapon mounts are disabled on death. ResetWeapons re-enables only the mounts that have
	/// warheads on the next spawn.
	/// </summary>
	public void Kill() {
		DisableShield();
		DisableGunner();
		foreach(WeaponMount mount in m_WeaponMounts) {
			mount.enabled = false;
		}
		foreach(WeaponMount_Lasers mount in m_WeaponMount_Lasers) {
			mount.enabled = false;
		}
		m_IsAlive = false;
		PlayerHUD3D.IncrementLives(-1);
	}
	
	/// <summary>
	/// Runs on each sprite spawn event. The ship is repositioned, its weapons are reset, and the
	/// enemy shots on both enemy weapon layers are detonated before the blink starts.
	/// </summary>
	private void StartPlayerSpawn() {
		// prep for spawn
		m_IsAlive = false;
		m_SpriteBase.ToggleCollider(false);
		ResetPosition();
		ResetWeapons();
		if(PlayerHealthMeter3D.mSelf!=null) {
			PlayerHealthMeter3D.mSelf.UpdateBlocks();
		}
		SpriteBase.DetonateSpritesForLayer("EnemyWeapon");
		SpriteBase.DetonateSpritesForLayer("EnemyWeaponShootable");
		// Six steps at 0.25 seconds make the respawn blink. CountdownColliderEnable enables the
		// collider on the seventh call, about 1.75 seconds in.
		m_ColliderEnableCounter = 6;
		
		// reset vars for a new life
		m_ShieldStartTime = 0;
		m_GoldShieldEnabled = false;
		m_GunnerStartTime = 0;
		m_NextHealthRegen = 0;
		DisableShield();
		DisableGunner();
		
		// Shield and gunner state is reset before the countdown, so a new life starts without
		// leftovers from the previous one.
		Invoke ("CountdownColliderEnable", 0.25f);
	}
	
	/// <summary>
	/// Same blink and invulnerable window as a respawn, without moving the ship or resetting its
	/// weapons.
	/// </summary>
	public void ResumeGame() {
		m_SpriteBase.ToggleCollider(false);
		m_ColliderEnableCounter = 6;
		Invoke ("CountdownColliderEnable", 0.25f);
	}
	
	private void ResetWeapons() {
		for(int i = 0; i < m_WeaponMounts.Length; i++) {
			// A mount is enabled only if it has warheads. ResetAll and Reset run on every mount
			// either way.
			m_WeaponMounts[i].enabled = m_WeaponMounts[i].m_HasWarheads;
			m_WeaponMounts[i].ResetAll();
		}
		
		for(int i = 0; i < m_WeaponMount_Lasers.Length; i++) {
			m_WeaponMount_Lasers[i].enabled = m_WeaponMount_Lasers[i].m_HasWarheads;
			m_WeaponMount_Lasers[i].Reset();
		}
		
		if(m_PlayerShipGunners!=null) {
			for(int i = 0; i < m_PlayerShipGunners.Length; i++) {
				m_PlayerShipGunners[i].m_WeaponMount.ResetAll();
			}
		}
	}
	
	/// <summary>
	/// Each call toggles the renderers and reschedules itself until the counter reaches zero. Six
	/// toggles bring the renderers back to their first state, and they are then forced on with the
	/// collider.
	/// </summary>
	private void CountdownColliderEnable() {
		if(m_ColliderEnableCounter > 0) {
			m_ColliderEnableCounter--;
			m_SpriteBase.SwitchRenderers();
			Invoke ("CountdownColliderEnable", 0.25f);
		} else {
			m_SpriteBase.ToggleCollider(true);
			m_SpriteBase.ToggleRenderers(true);
			m_IsAlive = true;
		}
	}
	
	/// <summary>
	/// Any current shield is removed first. The gold flag is captured beforehand because
	/// DisableShield clears it.
	/// </summary>
	public void EnableShield(float startTime, ForceField.ShieldType type) {
		PlayAudio_ShieldEnable();
		
		if(m_ShieldComponent==null) {
			m_ShieldComponent = m_Shield.GetComponentInChildren<ForceField>();
		}
		
		bool prevGoldShieldEnabled = m_GoldShieldEnabled;
		DisableShield();
		
		// A gold shield acts as a toggle. If one was already up, DisableShield above has removed
		// it and nothing is re-enabled, so the button text stays "Off".
		if(type==ForceField.ShieldType.Gold) {
			if(!prevGoldShieldEnabled) {
				m_GoldShieldEnabled = true;
				m_Shield.SetActive(true);
				m_ShieldComponent.Initialize(type);
				ToggleShieldRenderers(true);
				WeaponButton.mWeaponButtons[(int)WeaponButton.WeaponType.Special_GoldShield].m_TextValue.text = "On";
			}
		} else {
			// Duration grows by one block per purchased extra. With D as the per-block duration
			// and two extra blocks, the timeout is 3D + 2D = 5D, before ShieldTotalTimeout adds
			// the boost.
			m_ShieldTimeout = m_DefaultShieldTimeout + (LevelManager.mPlayerInfo.m_AdditionalShieldDuration * PlayerShieldMeter3D.mShieldDurationPerBlock);
			
			m_Shield.SetActive(true);
			m_ShieldFadeOutCounter = 0;
			m_ShieldFadeOutStarted = 0;
			m_ShieldComponent.Initialize(type);
			PlayerHUD3D.mSelf.m_ShieldCaption.renderer.enabled = true;
			mSelf.m_ShieldStartTime = startTime;
			ToggleShieldRenderers(true);
		}
	}
	
	public void EnableGunner(float startTime) {
		// Gunner duration is recomputed each time, the same way as the shield: three default
		// blocks plus the purchased extra blocks.
		m_GunnerTimeout = m_DefaultGunnerTimeout + (LevelManager.mPlayerInfo.m_AdditionalGunnerDuration * PlayerGunnerMeter3D.mGunnerDurationPerBlock);
		
		ToggleGunners(true);
		PlayAudio_TurretEnable();
		PlayerHUD3D.mSelf.m_GunnerCaption.renderer.enabled = true;
		mSelf.m_GunnerStartTime = startTime;
	}
	
	/// <summary>
	/// Zeroing the start and fade times stops both the timer and the fade-out in Update until the
	/// shield is enabled again.
	/// </summary>
	public void DisableShield() {
		PlayerHUD3D.mSelf.m_ShieldCaption.renderer.enabled = false;
		
		WeaponButton.mWeaponButtons[(int)WeaponButton.WeaponType.Special_GoldShield].m_TextValue.text = "Off";
		
		m_ShieldStartTime = 0;
		m_ShieldFadeOutStarted = 0;
		m_ShieldFadeOutCounter = 0;
		
		m_GoldShieldEnabled = false;
		m_Shield.SetActive(false);
	}
	
	public void DisableGunner() {
		PlayerHUD3D.mSelf.m_GunnerCaption.renderer.enabled = false;
		
		mSelf.m_GunnerStartTime = 0;
		m_GunnerFadeOutStarted = 0;
		m_GunnerFadeOutCounter = 0;
		
		ToggleGunners(false);
	}
	
	// SHIELD TIMER STUFF
	
	private void UpdateShieldTimer() {
		// A start time of 0 means no timed shield is running.
		if(m_ShieldStartTime>0 && LevelManager.mSceneInfo.m_Time > (m_ShieldStartTime+ShieldTotalTimeout)) {
			// Clearing the start time makes this fire once. The fade-out then takes over the
			// shield's removal.
			m_ShieldStartTime = 0;
			StartShieldFadeOut();
		}
	}
	
	private void UpdateGunnerTimer() {
		if(m_GunnerStartTime>0 && LevelManager.mSceneInfo.m_Time > (m_GunnerStartTime+GunnerTotalTimeout)) {
			m_GunnerStartTime = 0;
			StartGunnerFadeOut();
		}
	}
	
	
	// SHIELD FADEOUT TIMING FUNCTIONS
	
	private void StartShieldFadeOut() {
		// The fade flickers six times, 0.25 seconds apart, measured in scene time, and disables
		// the shield on the step after the last one.
		m_ShieldFadeOutCounter = 6;
		m_ShieldFadeOutStarted = LevelManager.mSceneInfo.m_Time;
	}
	
	private void UpdateShieldFadeOutCountdown() {
		// Each step restarts the 0.25 second wait from the current scene time. Since 0 means idle,
		// the fade cannot start at scene time 0.
		if(m_ShieldFadeOutStarted>0 && (m_ShieldFadeOutStarted+0.25f) <= LevelManager.mSceneInfo.m_Time) {
			if(m_ShieldFadeOutCounter > 0) {
				m_ShieldFadeOutCounter--;
				SwitchShieldRenderers();
				m_ShieldFadeOutStarted = LevelManager.mSceneInfo.m_Time;
			} else {
				PlayAudio_ShieldDisable();
				DisableShield();
			}
		}
	}
	
	private void SwitchShieldRenderers() {
		if(m_ShieldRenderers!=null) {
			// The new state is the inverse of the first renderer's, applied to all, so the
			// renderers flicker in step.
			ToggleShieldRenderers(!m_ShieldRenderers[0].enabled);
		}
	}
	
	private void ToggleShieldRenderers(bool enabled) {
		if(m_ShieldRenderers!=null) {
			for(int i = 0; i < m_ShieldRenderers.Length; i++) {
				m_ShieldRenderers[i].enabled = enabled;
			}
		}
	}

	// GUNNER FADEOUT TIMING FUNCTIONS
	
	private void StartGunnerFadeOut() {
		m_GunnerFadeOutCounter = 6;
		m_GunnerFadeOutStarted = LevelManager.mSceneInfo.m_Time;
	}
	
	private void UpdateGunnerFadeOutCountdown() {
		if(m_GunnerFadeOutStarted>0 && (m_GunnerFadeOutStarted+0.25f) <= LevelManager.mSceneInfo.m_Time) {
			if(m_GunnerFadeOutCounter > 0) {
				m_GunnerFadeOutCounter--;
				SwitchGunnerRenderers();
				m_GunnerFadeOutStarted = LevelManager.mSceneInfo.m_Time;
			} else {
				PlayAudio_TurretDisable();
				DisableGunner();
			}
		}
	}
	
	private void SwitchGunnerRenderers() {
		// Flicker state is read from the first renderer of the first gunner and applied to all
		// gunners.
		ToggleGunnerRenderers(!m_PlayerShipGunners[0].m_GunnerRenderers[0].enabled);
	}
	
	private void ToggleGunnerRenderers(bool enabled) {
		for(int i = 0; i < m_PlayerShipGunners.Length; i++) {
			m_PlayerShipGunners[i].ToggleRenderers(enabled);
		}
	}

	// clip positioning
	private Vector3 EnforceScreenBounds(Vector3 moveAmount, Vector3 lastPosition) {
		// The proposed position is converted to screen space and checked against the clipping
		// margins. For example, a margin x of 20 on an 800 pixel wide screen allows x from 20 to
		// 780.
		Vector3 newPosition = lastPosition + moveAmount;
		Vector2 fndPosition = m_Camera.WorldToScreenPoint(newPosition);

		if(fndPosition.x < 	CameraHelper.mSelf.m_Clipping.x || fndPosition.x > Screen.width - CameraHelper.mSelf.m_Clipping.x ) {
			newPosition.x = lastPosition.x;
		}
		if(fndPosition.y < CameraHelper.mSelf.m_Clipping.y || fndPosition.y > (Screen.height - CameraHelper.mSelf.m_Clipping.y) ) {
			newPosition.y = lastPosition.y;
		}
		return newPosition;
	}
	
	public void ApplyPickup(Pickup.PickupType pickupType) {
		// Pickups are ignored while the ship is dead and not blinking, or outside the Playing
		// state.
		if(( !(m_IsAlive || m_ColliderEnableCounter > 0) )
			|| LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing) {
			return;
		}
		
		// Every accepted pickup counts toward the collected total, the score and the leaderboard
		// stat, even the types that grant nothing below.
		LevelManager.mSceneInfo.m_PickupsCollected++;
		LevelManager.mSceneInfo.IncrementScore(100);
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.itemsCollected, 1);
		
		switch(pickupType) {
		case Pickup.PickupType.GreenCrystal: {
			break;
		}
		case Pickup.PickupType.GunsUpgrade: {
			break;
		}
		case Pickup.PickupType.Health: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_HealthPack, 1);
			break;
		}
		case Pickup.PickupType.ExtraLife: {
			break;
		}
		case Pickup.PickupType.ArmorShield: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_ArmorShield, 1);
			break;
		}
		case Pickup.PickupType.ReflectionShield: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_ReflectionShield, 1);
			break;
		}
		case Pickup.PickupType.InvincibilityShield: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_InvincibilityShield, 1);
			break;
		}
		case Pickup.PickupType.Nuke: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_Nuke, 1);
			break;
		}
		case Pickup.PickupType.GoldShield: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Special_GoldShield, 1);
			break;
		}
		case Pickup.PickupType.SpiralBlast: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_CorkscrewMissile, 1);
			break;
		}
		case Pickup.PickupType.GoldBar: {
			// Gold scales with difficulty and then with fortune, both truncated to int. Difficulty
			// 1.5 gives 75, and a fortune boost of 0.2 adds 15, for 90.
			int addGold = (int)(50 * MissionSpawnManager.DifficultyMultiplier);
			addGold += (int)(addGold * m_FortuneBoost);
			PlayerHUD3D.IncrementGold(addGold);
			break;
		}
		case Pickup.PickupType.Turret: {
			WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_Gunner, 1);
			break;
		}
		case Pickup.PickupType.ItemCrate: {
			WeaponButton.WeaponType grantedType = WeaponButton.WeaponType.Useable_ArmorShield;
			
			// for tut, force only 1st corner weapons
			if(LevelManager.mSelf.m_IsTutorialLevel) {
				// Tutorial crates give a standard cannon warhead until one is owned, then standard
				// missile warheads.
				if(LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard] == 0) {
					grantedType = WeaponButton.WeaponType.Warhead_Cannon_Standard;
				} else {
					grantedType = WeaponButton.WeaponType.Warhead_Missile_Standard;
				}
			} else {
				// Later missions widen the pool of weapon types a crate can roll. Random.Range
				// with ints excludes the upper bound, so the first tier rolls types 0 to 7.
				if( MissionSpawnManager.mCurrentMission <= MissionSpawnManager.MissionOrderType.mars_1) {
					grantedType = (WeaponButton.WeaponType)UnityEngine.Random.Range(0, 8);
				} else if(MissionSpawnManager.mCurrentMission <= MissionSpawnManager.MissionOrderType.europa_6) {
					grantedType = (WeaponButton.WeaponType)UnityEngine.Random.Range(0, 14);
				} else if(MissionSpawnManager.mCurrentMission <= MissionSpawnManager.MissionOrderType.saturn_6) {
					grantedType = (WeaponButton.WeaponType)UnityEngine.Random.Range(0, 18);
				} else if(MissionSpawnManager.mCurrentMission <= MissionSpawnManager.MissionOrderType.uranus_6) {
					grantedType = (WeaponButton.WeaponType)UnityEngine.Random.Range(0, 22);
				} else if(MissionSpawnManager.mCurrentMission <= MissionSpawnManager.MissionOrderType.neptune_6) {
					grantedType = (WeaponButton.WeaponType)UnityEngine.Random.Range(0, 26);
				} else {
					grantedType = (WeaponButton.WeaponType)UnityEngine.Random.Range(0, 34);
				}
				
				// we want the mixers to drop "enhancer" upgrade items, not actual mixers
				switch(grantedType) {
					// These rolls are replaced by a fresh roll from the first eight types. That
					// reroll is not filtered again.
					case WeaponButton.WeaponType.Useable_Decoy:
					case WeaponButton.WeaponType.Enhancer_Cannon_Scale:
					case WeaponButton.WeaponType.Enhancer_Cannon_Wave:
					case WeaponButton.WeaponType.Enhancer_Cannon_Burst:
					case WeaponButton.WeaponType.Enhancer_Missile_Burst:
						grantedType = (WeaponButton.WeaponType)UnityEngine.Random.Range(0, 8);
						break;
				}
			}
			WeaponButton.IncrementWeapon(grantedType, 1);
			
			ScrollingText message;
			// The item name scrolls up beside the ship, shifted 0.2 in x and one unit in z. It is
			// skipped if no scrolling text is free.
			if(ScrollingTextManager.GetAvailableScrollingText(out message)) {
				Vector3 textLocation = m_Transform.position;
				textLocation.z--;
				message.ShowScrolling(StoreWindow.GetItemTitle(grantedType),
											textLocation + new Vector3(0.2f, 0, 0),
											new Vector2(0, 0.004f), 1.5f, ScrollingTextManager.MaterialColor.Green);
			}
			break;
		}
			default: {
				// Unhandled pickup types are only logged. Score and stats were already counted
				// above.
				Debug.Log("missing Implementation for " + pickupType.ToString());
				break;
			}
		}
	}
	
	public void ShowNukeBlastRing() {
		// The ring is moved to the ship before emitting, so the blast appears at the ship's
		// current position.
		m_NukeBlastRing.transform.position = m_Transform.position;
		
		m_NukeBlastRing.Emit(1);
		if(m_NukeBlastClip!=null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_NukeBlastClip, m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void ShowForceBlastRing() {
		m_ForceBlastRing.transform.position = m_Transform.position;
		
		m_ForceBlastRing.Emit(1);
	}
	
	public int CombinedMaxHealth {
		get {
			// Purchased health blocks are added to the base maximum set in Awake.
			return m_SpriteBase.m_MaxHealth + LevelManager.mPlayerInfo.m_AdditionalHealthBlocks * PlayerHealthMeter3D.mHealthPerBlock;
		}
	}
	
	public int CombinedMaxArmor {
		get {
			// Armor comes only from purchased blocks, so with none bought the maximum is 0 and
			// regeneration never touches armor.
			return LevelManager.mPlayerInfo.m_AdditionalArmorBlocks * PlayerArmorMeter3D.mArmorPerBlock;
		}
	}
	
	public void LoadArmorAndHealth() {
		// Refills both to their combined maximums and redraws both meters.
		m_SpriteBase.m_Health = CombinedMaxHealth;
		m_Armor = CombinedMaxArmor;
		
		PlayerHealthMeter3D.mSelf.UpdateBlocks();
		PlayerArmorMeter3D.mSelf.UpdateBlocks();
	}

	public bool SpawnSpiralFireBlast() {
		// Fires only when a full volley of eight is free, so a partial spiral is never launched.
		if(m_SpiralFireBlast.CountProjectilesAvailable() >= missilesPerShot) {
			float degreesBetweenMissiles = 45;
			Vector3 offset = m_Transform.position + new Vector3(-0.75f, 0, 0);
			for(int i = 0; i < missilesPerShot; i++) {
				// Eight missiles at 45 degree steps cover a full circle, each starting 0.75 units
				// left of the ship at speed 0.12.
				Vector2 missileDirection = SharedCode.CalculateOffsetDestinationFromOriginByRotation(Vector2.zero, new Vector2(1, 0), i * degreesBetweenMissiles) * missileSpeed;
				m_SpiralFireBlast.ForceSpawn(new Vector3(missileDirection.x, missileDirection.y, 0), offset);
			}
			
			PlayAudio_RocketLaunch();
			
			return(true);
		}
		
		return false;
	}
	
	public bool SpawnSpiralIceBlast() {
		// Requires every ice projectile to be free, so a new ring cannot start while any of the
		// last one is still flying.
		if(m_SpiralIceBlast.AreAllProjectilesAvailable()) {
			// The circle is split evenly among the manager's weapons. For example, with 8 weapons
			// each missile is 45 degrees from the next.
			float increment = 360 / m_SpiralIceBlast.m_TotalWeapons;
			float speed = 0.1f;
			for(int i = 0; i < m_SpiralIceBlast.m_TotalWeapons; i++) {
				Vector2 missileDirection = SharedCode.CalculateOffsetDestinationFromOriginByRotation(new Vector2(), new Vector2(1, 0), i * increment) * speed;
				m_SpiralIceBlast.ForceSpawn(new Vector3(missileDirection.x, missileDirection.y, 0), m_Transform.position);
			}
			
			return true;
		}
		return false;
	}
}
