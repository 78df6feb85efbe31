/*
 * Runs a pooled mission sprite such as an enemy, pickup, projectile or explosion: each instance
 * adds itself to a static registry on Awake, caches its components and scales its stats for
 * difficulty. Each frame it moves along a direction vector and tracks entering and leaving the
 * screen. Trigger contacts call HandleCollision on both sprites, which turns contact into damage,
 * points, pickups and detonation. Spawn resets per-life state and activates the sprite. Detonate
 * plays effects and ends in Kill, either at once, after a delay, or when a mesh explosion sequence
 * completes. Kill marks the instance available again and deactivates its root, or respawns the
 * player after two seconds.
 */
using UnityEngine;
using System.Collections.Generic;
// - Based on GlobalSpawn component of MissionSpawnManager.js
// - SpriteBase is used to control all enemies, pick-ups, projectiles and explosions that spawn in missions
public class SpriteBase : MonoBehaviour {

	/// <summary>
	/// Every instance is appended here in Awake; only ResetStatic clears it.
	/// </summary>
	private static List<SpriteBase> mAllSpritesTemp = new List<SpriteBase>();
	/// <summary>
	/// Array copy of mAllSpritesTemp, rebuilt at the end of each Awake so the static layer queries
	/// loop over a plain array; null until the first instance awakes.
	/// </summary>
	public static SpriteBase[] mAllSprites = null;		
	/// <summary>
	/// Source of m_Identity values; it is not reset by ResetStatic, so identities keep increasing.
	/// </summary>
	private static int mNextIdentity;
	/// <summary>
	/// Multiplies m_Direction in Update, so a direction of (0.1, 0, 0) moves the root 5 units per
	/// second.
	/// </summary>
	public static float mMovementSpeedOffset = 50;
	
	public delegate void OnSpriteSpawn_EventHandler(SpriteBase sender);
	/// <summary>
	/// Raised as the last step of Spawn.
	/// </summary>
	public event OnSpriteSpawn_EventHandler OnSpriteSpawn;
	
	public delegate void OnSpriteDetonate_EventHandler(SpriteBase sender);
	/// <summary>
	/// Raised first in Detonate, before colliders are disabled and any kill is scheduled.
	/// </summary>
	public event OnSpriteDetonate_EventHandler OnSpriteDetonate;
	
	public delegate void OnSpriteKill_EventHandler(SpriteBase sender);
	/// <summary>
	/// Raised in Kill after m_Available is set back to true.
	/// </summary>
	public event OnSpriteKill_EventHandler OnSpriteKill;
	
	public delegate void OnSpriteEnteredScreen_EventHandler(SpriteBase sender);
	/// <summary>
	/// Raised in Update on a frame when the sprite is in bounds but the previous recorded state was
	/// out of bounds.
	/// </summary>
	public event OnSpriteEnteredScreen_EventHandler OnSpriteEnteredScreen;
	
	
	[HideInInspector]
	public int m_Health;
	/// <summary>
	/// Scaled by difficulty in Awake for enemy, environment and sequence layers.
	/// </summary>
	public int m_MaxHealth;
	/// <summary>
	/// Damage this sprite deals: HandleCollision passes the other sprite's m_Damage into
	/// ApplyDamage.
	/// </summary>
	public int m_Damage;
	[HideInInspector]
	public int m_Points;
	/// <summary>
	/// First _Color found on a renderer in Awake; RestoreColor and Kill put it back after a red
	/// impact flash.
	/// </summary>
	private Color m_MaterialColor;
	/// <summary>
	/// Renderers on this object only; the child array below also contains these, because
	/// GetComponentsInChildren includes the object itself.
	/// </summary>
	private MeshRenderer[] m_MeshRenderers;
	private MeshRenderer[] m_ChildMeshRenderers;
	private ParticleEmitter[] m_ParticleEmitters;
	private TrailRenderer m_TrailRenderer;
	[HideInInspector]
	public bool m_ColliderEnabled; // bool used by all classes to toggle if this instance should respond to collisions with other instances
	[HideInInspector]
	public bool m_BypassDamage; // should always be false unless play crosses too close to protective diamond and receives unavoidable damage
	public ParticleSpawnManager.Emitters m_DetonationEmitter1;
	public ParticleSpawnManager.Emitters m_DetonationEmitter2;
	public ParticleSpawnManager.HTSpriteSheetEmitters m_DetonationEmitterHT;
	/// <summary>
	/// Particle count used for both detonation emitters.
	/// </summary>
	private int m_DetonationParticleCount = 15;
	public bool m_ForceCrateDrop; // forces a crate to drop instead of the standard pick-up / envGold. Need to force a crate drop for player upgrades.
	/// <summary>
	/// Non-null only on the object carrying PlayerShip; it switches ApplyDamage to the resistance
	/// and armor path and Kill to the respawn path.
	/// </summary>
	private PlayerShip m_PlayerShip;	
    public bool m_TreatAsParent; // used on new SPs when object that controls behavior isn't the parent of the prefab	
	/// <summary>
	/// The root found in Awake; Spawn and Kill activate and deactivate this whole hierarchy.
	/// </summary>
	private GameObject m_ParentObject; // parent object of instantiated wrapper
	[HideInInspector]
	public Projectile m_ProjectileInstance;
	[HideInInspector]
	public EnemyShip m_EnemyShipInstance;	
	/// <summary>
	/// Remembered so SwitchRenderers can flip the current state.
	/// </summary>
	private bool m_RenderersEnabled;
	/// <summary>
	/// Per-frame heading, scaled by mMovementSpeedOffset and deltaTime; SetDirection keeps its z at
	/// zero.
	/// </summary>
	private Vector3 m_Direction = new Vector3();	
	public bool m_IgnoreScreenBounds;
	[HideInInspector]
	public bool m_DeflectedByPlayer;	
	public AudioClip m_Audio_Detonate;
	public AudioClip m_Audio_Hit;
	public AudioClip m_Audio_Spawn;
	public AudioClip m_Audio_EnterScreen;
	public AudioClip m_MeleeCollision;	
    [HideInInspector]
    public bool m_DisableEmitters; // set to true before instantiation to keep particle emitters disabled on spawn
    public bool m_HasEnteredScreen; // when false and a new bullet is spawned and the player pulls the trigger, bullet will bypass firing (passes through a player and goes toward player)
    public bool m_BypassKillCount;// used in projectiles when initializing liquid that wraps around the player ship that shouldn't count as kills
    [HideInInspector]
    public bool m_CurrentlyInScreen;
    [HideInInspector]
	public bool m_Detonating;
    [HideInInspector]
    public int m_KillAfterScreenBoundsExists;
    private int m_TimesExitedScreenSinceSpawn;
    private bool m_ExitCountPending; // set while in screen, cleared once the following exit is counted
	/// <summary>
	/// Seconds after Spawn by which the sprite must have entered the screen, or KillIfOutOfBounds
	/// removes it.
	/// </summary>
	private float m_MaxEnterlessLifetime = 5f;		
	[HideInInspector]
	public Transform m_Transform;
	[HideInInspector]
	public Transform m_CurrentTransform;
	[HideInInspector]
	public int m_LayerValue;
	[HideInInspector]
	public string m_LayerName = string.Empty;
	[HideInInspector]
	public bool m_IsShootableEnemy;
	private bool m_ShowImpactColor;
	/// <summary>
	/// Minimum seconds between two hits measured against Time.time; player weapons, sequence
	/// objects and deflected hits skip it.
	/// </summary>
	private float m_ImpactDelay = 0.001f;
	[HideInInspector]
	public float m_SphereColliderRadus;
	[HideInInspector]
	public SphereCollider m_SphereCollider;
	/// <summary>
	/// False between Spawn and Kill; CountUnavailableForLayer counts the sprites in that state.
	/// </summary>
	[HideInInspector]
	public bool m_Available;
	[HideInInspector]
	public int m_Identity;	
	/// <summary>
	/// Root rotation captured in Awake and restored on every Spawn and Kill.
	/// </summary>
	private Quaternion m_DefaultRotation;
	[HideInInspector]
    public bool m_UpdatedExternally;
    [HideInInspector]
    public bool m_ExternalTranslation;
	public float m_DelayedKill; // gives it time to play a sound or do something extra prior to being killed
    public float m_TimeAllowedOutOfBounds; // used by rocket trails - gives it a breif period of time to leave the screen bounds before it will self destruct
	private bool m_DelayedKillInvoked;
	public bool m_FaceSpawnDirection; // set to face forward on spawn. May later be modified to face velocity directions if/when colliders are removed as children	
	private MeshExplosionSequence m_MeshExplosionSequence;	
	private Pickup m_PickupInstance;	
	/// <summary>
	/// Scene time of the last in-bounds frame, also set in Spawn; out-of-bounds timeouts are
	/// measured from it.
	/// </summary>
	private float m_LastTimeInBounds;	
	private float m_LastImpact;
	/// <summary>
	/// Keeps Kill from counting an enemy as missed; lethal damage on an enemy and any Detonate set
	/// it, and Spawn clears it.
	/// </summary>
	private bool m_KilledByDamage;

	/// <summary>
	/// Counts registry entries whose own GameObject is active, which may be a child rather than the
	/// root.
	/// </summary>
	public static int ActiveSprites {
		get {
			int count = 0;
			for (int i = 0; i < mAllSprites.Length; i++) {
				if (mAllSprites[i].gameObject.active) {
					count++;
				}
			}
			return count;
		}
	}
	
	/// <summary>
	/// Only the list is cleared; mAllSprites keeps the old array until the next Awake rebuilds it
	/// from the list alone.
	/// </summary>
	public static void ResetStatic() {
		mAllSpritesTemp.Clear();
	}

	/// <summary>
	/// Registers the instance, resolves the root, caches components, and derives layer flags and
	/// difficulty-scaled stats before any Spawn.
	/// </summary>
	void Awake() {
		mAllSpritesTemp.Add(this);
		m_Available = true;
		m_Identity = mNextIdentity;
		mNextIdentity++;
		m_CurrentTransform = this.transform;
		m_Transform = transform;
		// Unless m_TreatAsParent is set, climbs to the top ancestor so movement, rotation and
		// activation apply to the whole prefab.
		if (!m_TreatAsParent) {
            while (m_Transform.parent != null) {
                m_Transform = m_Transform.parent;
            }
		}
		m_ParentObject = m_Transform.gameObject;
		m_DefaultRotation = m_Transform.rotation;
		m_PickupInstance = this.GetComponent<Pickup>();
		m_ProjectileInstance = this.GetComponent<Projectile>();
		m_EnemyShipInstance = this.GetComponent<EnemyShip>();
		m_LayerValue = this.gameObject.layer;
		m_LayerName = LayerMask.LayerToName(m_LayerValue);
		m_PlayerShip = this.GetComponent<PlayerShip>();
		m_MeshRenderers = this.GetComponents<MeshRenderer>();
		m_ChildMeshRenderers = this.GetComponentsInChildren<MeshRenderer>();
		m_ParticleEmitters = this.GetComponentsInChildren<ParticleEmitter>();
		m_SphereCollider = this.GetComponent<SphereCollider>();
		m_TrailRenderer = this.GetComponent<TrailRenderer>();
		m_MeshExplosionSequence = this.GetComponent<MeshExplosionSequence>();
		// Falls back to children when the explosion sequence is not on this object.
		if (m_MeshExplosionSequence == null) {
			m_MeshExplosionSequence = this.GetComponentInChildren<MeshExplosionSequence>();
		}
		
		if (m_MeshExplosionSequence != null) {
			// Detonate relies on this subscription: with a sequence present, Kill runs only when
			// the sequence completes.
			m_MeshExplosionSequence.OnSequenceComplete += new MeshExplosionSequence.OnSequenceComplete_EventHandler(m_MeshExplosionSequence_OnSequenceComplete);
		}
		if (m_SphereCollider != null) {
			m_SphereColliderRadus = m_SphereCollider.radius;
		}
		m_IsShootableEnemy = m_LayerName == "Enemy" || m_LayerName == "EnemyBoss" || m_LayerName == "EnemyWeaponShootable" || m_LayerName == "Environment";
		// Only player and boss sprites flash red on impact.
		m_ShowImpactColor = m_LayerName == "Player" || m_LayerName == "EnemyBoss";		
		if (m_ShowImpactColor) {		
			// Child renderers are searched only when this object has none; the first material with
			// a _Color property supplies the restore color.
			if (m_MeshRenderers != null && m_MeshRenderers.Length > 0) {				
				for (int i = 0; i < m_MeshRenderers.Length; i++) {	
					if (m_MeshRenderers[i].material.HasProperty("_Color")) {
						m_MaterialColor = m_MeshRenderers[i].material.color;
						break;
					}
				}
			} 
			else if (m_ChildMeshRenderers != null && m_ChildMeshRenderers.Length > 0) {				
				for (int i = 0; i < m_ChildMeshRenderers.Length; i++) {		
					if (m_ChildMeshRenderers[i].material.HasProperty("_Color")) {
						m_MaterialColor = m_ChildMeshRenderers[i].material.color;
						break;
					}
				}
			}
		}
		// Contains("Enemy") also matches EnemyBoss, EnemyWeapon and EnemyWeaponShootable.
		if (m_LayerName.Contains("Enemy") || m_LayerName == "Environment" || m_LayerName == "SequenceObject") {
			m_Damage = (int)((float)m_Damage * MissionSpawnManager.DifficultyMultiplier);
			if (m_LayerName == "EnemyBoss") {
				// Points use max health before scaling: with max health 10 and multiplier 1.5, a
				// boss gets 10*3*1.5 = 45 points and others 30, then max health becomes 15.
				m_Points = (int)((float)(m_MaxHealth * 3) * MissionSpawnManager.DifficultyMultiplier);
			} else {
				m_Points = (int)((float)(m_MaxHealth * 2) * MissionSpawnManager.DifficultyMultiplier);
			}
			m_MaxHealth = (int)((float)m_MaxHealth * MissionSpawnManager.DifficultyMultiplier);			
			// Compares the enum by order; above Hard, the scaled 15 becomes (int)22.5 = 22.
			if (SaveSlots.mCurrentDifficulty > SaveSlots.Difficulty.Hard) {
				m_MaxHealth = (int)((float)m_MaxHealth*1.5f);
			}
		}
		// Rebuilt after every Awake so sprites instantiated mid-mission also join the static
		// queries.
		mAllSprites = mAllSpritesTemp.ToArray();
	}
	
	void Start() {
		// Spawn enables the collider again for non-player sprites; for the player only this and
		// ToggleCollider do.
		m_ColliderEnabled = true;		
	}
	
	/// <summary>
	/// Each Audio_ method plays its clip once at the root position, only when the clip is assigned
	/// and sound is on, at the option volume.
	/// </summary>
	public void Audio_Detonate() {
		if (m_Audio_Detonate != null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_Audio_Detonate, m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void Audio_Spawn() {
		if (m_Audio_Spawn != null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_Audio_Spawn, m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}

	public void Audio_Hit() {
		if (m_Audio_Hit != null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_Audio_Hit, m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public void Audio_EnterScreen() {
		if (m_Audio_EnterScreen != null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_Audio_EnterScreen, m_Transform.position, SharedCode.GameOptions.SoundVolume);		
		}
	}
	
	public void Audio_PlayMelee() {
		if (m_MeleeCollision != null && SharedCode.GameOptions.mSoundOn) {
			AudioSource.PlayClipAtPoint(m_MeleeCollision, m_Transform.position, SharedCode.GameOptions.SoundVolume);				
		}
	}
		
	/// <summary>
	/// Matches the layer exactly and needs an active object, but ignores whether the sprite has
	/// entered the screen.
	/// </summary>
	public static void DetonateSpritesForLayer(string layerName) {
		for (int i = 0; i < mAllSprites.Length; i++) {
			if (mAllSprites[i].m_LayerName == layerName && mAllSprites[i].active) {
				mAllSprites[i].Detonate();
			}
		}
	}
	
	/// <summary>
	/// Deals 100 damage to every active, on-screen sprite of the layer, awarding points and
	/// detonating those it kills; each hit sprite also gets a small explosion effect.
	/// </summary>
	public static void NukeSpritesForLayer(string layerName) {
		int count = 0;				
		for (int i = 0; i < mAllSprites.Length; i++) {
			if (mAllSprites[i].m_LayerName == layerName && mAllSprites[i].active && mAllSprites[i].m_HasEnteredScreen) {
				// With no colliding sprite, the impact delay still applies, ApplyDamage returns
				// false unless the game is Playing, and non-player layers get the player's damage
				// boost added to the 100.
				if (mAllSprites[i].ApplyDamage(100, null, false)) {
					mAllSprites[i].ApplyPoints();
					mAllSprites[i].Detonate();
				} else {
					count++;
				}
                ParticleSpawnManager.SpawnEmitter(ParticleSpawnManager.Emitters.SmallExplosion, 1, mAllSprites[i].m_Transform.position);
			}
		}
	}
	
	/// <summary>
	/// Distance is measured from the player ship, not from origin; origin and repelSpeed only feed
	/// the new velocity.
	/// </summary>
	public static void RepelSpritesForLayerAndProximity(string layerName, float maxProximity, float repelSpeed, float spinSpeed, Vector3 origin) {		
		for (int i = 0; i < mAllSprites.Length; i++) {
			if (mAllSprites[i].m_LayerName == layerName && mAllSprites[i].active && mAllSprites[i].m_HasEnteredScreen) {
				if (mAllSprites[i].GetDistanceFromTarget(PlayerShip.mSelf.m_Transform) <= maxProximity) {
					// The direction is set on the SpriteBase referenced by the Projectile or
					// EnemyShip; sprites with neither keep their heading but are still flagged as
					// deflected.
					if (mAllSprites[i].m_ProjectileInstance != null) {						
						mAllSprites[i].m_ProjectileInstance.m_SpriteBase.SetDirection(SharedCode.CalculateVelocity(mAllSprites[i].m_Transform.position, origin, repelSpeed));
					} else if (mAllSprites[i].m_EnemyShipInstance != null) {						
						mAllSprites[i].m_EnemyShipInstance.m_SpriteBase.SetDirection(SharedCode.CalculateVelocity(mAllSprites[i].m_Transform.position, origin, repelSpeed));
					}
					// Enemy deflection clears after half a second; for other layers 0 schedules no
					// timeout, so the flag stays until Spawn or Kill, and SetDirection ignores
					// later changes.
					if (mAllSprites[i].m_LayerName == "Enemy") {
						mAllSprites[i].EnableDeflectedByPlayer(0.5f); // must not repel if this is on or it won't be able to repel more than once.
					} else {
						mAllSprites[i].EnableDeflectedByPlayer(0f);
					}
				}
			}
		}		
	}

    /// <summary>
    /// Distance in the XY plane only; z is ignored.
    /// </summary>
    public float GetDistanceFromTarget(Transform target) {
        return Vector2.Distance(new Vector2(m_Transform.position.x, m_Transform.position.y), new Vector2(target.position.x, target.position.y));
    }
    
    public bool IsInScreenBounds {
        get {
            return CameraHelper.mScreenBounds3D.Contains(m_Transform.position);
        }
    }

    public bool NotInScreenBounds {
        get {
            return CameraHelper.mScreenBounds3D.NotContains(m_Transform.position);
        }
    }
   
    /// <summary>
    /// Scene seconds since the last in-bounds frame; yields 0 when m_LastTimeInBounds is 0 or less.
    /// </summary>
    public float TimeOutOfBounds {
        get {
			return m_LastTimeInBounds > 0 ? LevelManager.mSceneInfo.m_Time - m_LastTimeInBounds : 0;
        }
    }
  
    public Vector3 Direction {
        get {
            return m_Direction;
        }
    }
	
	/// <summary>
	/// Moves the sprite and handles screen bounds, while paused, detonating or driven externally it
	/// does nothing.
	/// </summary>
	void Update() {				
		// TIME: these movements will always stop upon pausing, this is important to keep all relative positions consistent
		if (m_UpdatedExternally || PauseButton.mGamePaused || m_Detonating) {
			return;
		}
		if (!m_ExternalTranslation) {
			// World-space translation scaled by deltaTime, so speed does not depend on frame rate.
			m_Transform.Translate(m_Direction * mMovementSpeedOffset * Time.deltaTime, Space.World);
		}
		// All bounds handling is skipped while collisions are disabled, so a killed sprite with
		// m_ColliderEnabled false is not processed again.
		if (m_ColliderEnabled) {
            bool notInScreenBounds = NotInScreenBounds;
            // An exit is counted only after the sprite was in-screen and has been outside
            // for at least half a second.
            if (m_ExitCountPending && notInScreenBounds && TimeOutOfBounds >= 0.5f) {
                m_ExitCountPending = false;
                m_TimesExitedScreenSinceSpawn++;
                if (m_KillAfterScreenBoundsExists > 0 && m_TimesExitedScreenSinceSpawn >= m_KillAfterScreenBoundsExists) {
                    Kill();
                    return;
                }
            }
            if (!notInScreenBounds && !m_CurrentlyInScreen && OnSpriteEnteredScreen != null) {
                OnSpriteEnteredScreen(this);
            }
            m_CurrentlyInScreen = !notInScreenBounds;
            if (m_CurrentlyInScreen) {
                // Armed on every in-screen frame so the next qualifying exit is counted exactly
                // once.
                m_ExitCountPending = true;
            }
			if (!m_CurrentlyInScreen) {
				// A player weapon that has never been on screen is removed on its first
				// out-of-screen frame.
				if (!m_HasEnteredScreen && m_LayerName == "PlayerWeapon") {
					Kill();
				} else {
					// With m_TimeAllowedOutOfBounds 0.3 and the last in-bounds time at 10.0, Kill
					// happens once scene time passes 10.3; 0 means the first out-of-screen frame.
					if (!m_IgnoreScreenBounds && m_HasEnteredScreen && (m_TimeAllowedOutOfBounds == 0 || m_LastTimeInBounds + m_TimeAllowedOutOfBounds < LevelManager.mSceneInfo.m_Time)) {
						if (m_DelayedKill > 0) {
							// The flag stops Kill being scheduled again on every later
							// out-of-screen frame.
							if (!m_DelayedKillInvoked) {
								m_DelayedKillInvoked = true;
								Invoke("Kill", m_DelayedKill);
							}
						} else {
							Kill();
						}
					} else if (m_IgnoreScreenBounds && m_LastTimeInBounds + 15f < LevelManager.mSceneInfo.m_Time && m_LayerName == "Enemy") {
						if (Debug.isDebugBuild) {
							Debug.Log(name + " was killed due to exceeding out of bounds limit. Location=" + m_Transform.position);
						}
						LevelManager.mSceneInfo.m_EnemiesSpawned--;
						m_HasEnteredScreen = false;
						Kill();
					}
				}
			} else {
				// The first in-bounds frame marks entry, which allows collisions and plays the
				// enter sound once per life.
				if (!m_HasEnteredScreen) {
					m_HasEnteredScreen = true;
					m_LastTimeInBounds = LevelManager.mSceneInfo.m_Time;
					Audio_EnterScreen();
				} else {
					m_LastTimeInBounds = LevelManager.mSceneInfo.m_Time;
				}
			}
		}
	}
	
	/// <summary>
	/// Writes the color to every material of own and child renderers; Awake only reads it from one
	/// renderer, and only for impact-flash sprites.
	/// </summary>
	private void SetMaterialColor(Color color) {
		if (m_MeshRenderers != null && m_MeshRenderers.Length > 0) {				
			for (int i = 0; i < m_MeshRenderers.Length; i++) {
				for (int j = 0; j < m_MeshRenderers[i].materials.Length; j++) {
					if (m_MeshRenderers[i].material.HasProperty("_Color")) {
						m_MeshRenderers[i].materials[j].color = color;
					}
				}
			}
		} 
		if (m_ChildMeshRenderers != null && m_ChildMeshRenderers.Length > 0) {				
			for (int i = 0; i < m_ChildMeshRenderers.Length; i++) {
				for (int j = 0; j < m_ChildMeshRenderers[i].materials.Length; j++) {
					if (m_ChildMeshRenderers[i].material.HasProperty("_Color")) {
						m_ChildMeshRenderers[i].materials[j].color = color;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called for both sprites of a contact; returns true only when this sprite took lethal damage,
	/// so the caller detonates it. Early false returns mean this sprite takes no damage from the
	/// other.
	/// </summary>
	public bool HandleCollision(SpriteBase collidingSprite) {
		// return true to destory instance that initiated collision event		
		bool deflectedByPlayer = false;		
		// A deflection on either side turns the hit into friendly fire and bypasses the layer
		// immunities below.
		if (m_DeflectedByPlayer || collidingSprite.m_DeflectedByPlayer) {
			deflectedByPlayer = true;
		}
		
		switch (m_LayerName) {
			case "Player":
				// Applies the pickup to the player and gives no damage; the pickup's own
				// HandleCollision call decides what happens to it.
				if (collidingSprite.m_LayerName == "Pickup") {
					collidingSprite.m_PickupInstance.Audio_PlayPickup();
					PlayerShip.mSelf.ApplyPickup(collidingSprite.m_PickupInstance.m_PickupType);
					return false;
				}
				break;
			case "Invulnerable":
				// Invulnerable sprites always play the hit sound but take damage only from
				// deflected sprites.
				Audio_Hit();
				if (!deflectedByPlayer) {
					return false;
				}
				break;
			case "Enemy":
			case "EnemyBoss":
				// Enemies are immune to enemy fire unless it was deflected; bosses also ignore
				// contact with the player and environment.
				if ((collidingSprite.m_LayerName == "EnemyWeapon" || collidingSprite.m_LayerName == "EnemyWeaponShootable") && !deflectedByPlayer) {
					return false;
				} else if (m_LayerName == "EnemyBoss" && (collidingSprite.m_LayerName == "Player" || collidingSprite.m_LayerName == "Environment")) {
                    return false;
				}
				break;
			case "EnemyWeapon":
			case "EnemyWeaponShootable":
				if (collidingSprite != null && collidingSprite.m_BypassDamage || ((collidingSprite.m_LayerName == "Enemy" || collidingSprite.m_LayerName == "EnemyBoss") && !deflectedByPlayer)) {
					return false;
				}
				break;
			case "PlayerGunner":
				// PlayerGunner sprites never take damage here, and the check below stops them from
				// dealing any.
				return false;
			case "PlayerWeapon":
				if (collidingSprite != null && collidingSprite.m_BypassDamage) {
					return false;
				}
				break;			
		}
		if (collidingSprite.m_LayerName == "PlayerGunner") {
			return false;
		}
		// Sprites on the same layer, such as two enemies, do not hurt each other unless one was
		// deflected.
		if (m_LayerName != collidingSprite.m_LayerName || deflectedByPlayer) {                        
			if (m_LayerName.Contains("Weapon") || collidingSprite.m_LayerName.Contains("Weapon")) {
				Audio_Hit();			
			} else {			
				Audio_PlayMelee();
			}
			// Points go only to the player side: kills by the player, player weapons or deflected
			// sprites; player-layer deaths give none.
			if (ApplyDamage(collidingSprite.m_Damage, collidingSprite, deflectedByPlayer)) {
				switch (m_LayerName) {
					case "PlayerWeapon":
					case "Player":
						break;
					case "Enemy":
					case "EnemyBoss":
					case "EnemyWeapon":
					case "EnemyWeaponShootable":
					case "Environment":
					case "Invulnerable":
					case "SequenceObject":
						if (collidingSprite.m_LayerName == "PlayerWeapon" || collidingSprite.m_LayerName == "Player" || deflectedByPlayer) {
							ApplyPoints();
						}
						break;
				}
				return true; // return true to destory instance that initiated collision event
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Adds the aptitude bonus: 30 points with boost 0.2 gives 30 + 6 = 36, shown as a cyan caption
	/// and added to score and experience.
	/// </summary>
	public void ApplyPoints() {
		if (m_Points > 0) {
			int totalPoints = m_Points + (int)(PlayerShip.mSelf.m_AptitudeBoost * m_Points); // add in ship aptitude bonus
			LevelManager.mSceneInfo.IncrementScore(totalPoints);
			PlayerExperienceMeter3D.IncrementExperience(totalPoints);
			ScrollingText scrollingTextObject;
			if (ScrollingTextManager.GetAvailableScrollingText(out scrollingTextObject)) {				
				Vector3 scorePosition = m_Transform.position;
				scorePosition.z -= 1f;
				scrollingTextObject.ShowScrolling(totalPoints.ToString("N0"), scorePosition + new Vector3(0.2f, 0, 0), new Vector2(0f, 0.008f), 1.5f, ScrollingTextManager.MaterialColor.Cyan);
			}
		}
		if (m_LayerName == "Enemy" || m_LayerName == "Environment") {			
			if (m_ForceCrateDrop) {
				// A forced drop is an item crate of quantity 1 plus the fortune bonus.
				PickupManager.ForceSpawnPickup(Pickup.PickupType.ItemCrate, m_Transform.position, 1 + PickupManager.GetAdditionalQtyForFortune(2), m_SphereColliderRadus);
			} else {
				// Integer Random.Range excludes the max, so values 0 to 13 are cast to a pickup
				// type; then 5 of 15 outcomes, one in three, switch it to GoldBar.
				Pickup.PickupType pickupType = (Pickup.PickupType)Random.Range(0, 14);				
				if (Random.Range(0, 15) < 5) {
					pickupType = Pickup.PickupType.GoldBar;
				}				
				// Rolls of GreenCrystal, GoldShield or ItemCrate drop nothing.
				switch (pickupType) {
					case Pickup.PickupType.GreenCrystal:
						break;
					case Pickup.PickupType.GoldShield:
					case Pickup.PickupType.ItemCrate:
						break;
					default:						
						PickupManager.SpawnPickup(pickupType, m_Transform.position, m_SphereColliderRadus);
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// True only on the Player layer while the gold shield is on, the shield has a start time, or
	/// its fade-out is still counting.
	/// </summary>
	public bool IsPlayerShieldEnabled {
		get {
			return ((m_LayerName == "Player" && (PlayerShip.mSelf.m_GoldShieldEnabled || (PlayerShip.mSelf.m_ShieldStartTime > 0f || PlayerShip.mSelf.m_ShieldFadeOutCounter > 0))));
		}
	}

	/// <summary>
	/// Steps run in order: game state, collider, impact delay, shields, red flash, then player
	/// resistance and armor or the enemy damage boost, score captions, and death. Returns true only
	/// when health ends at zero or below; every blocked hit returns false.
	/// </summary>
	public bool ApplyDamage(int damage, SpriteBase collidingSprite, bool temporaryPlayerWeapon = false) {
        if (LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing) { // important to prevent player repairing shields or other abusable behaviors
            return false;
        }
		// tracking damage here due to spawnable collision and dodging mechanics
		if (m_ColliderEnabled && !m_BypassDamage) {            
            // Player weapons, sequence objects and deflected hits skip the impact delay, so every
            // event from them counts.
            if (((collidingSprite != null && collidingSprite.m_LayerName == "PlayerWeapon") || m_LayerName == "SequenceObject" || temporaryPlayerWeapon || m_LastImpact + m_ImpactDelay < Time.time)) { // delay is needed due to collision events occurring more than once
                // Set before shields are checked, so an absorbed hit still starts a new delay
                // window.
                m_LastImpact = Time.time;
                if (IsPlayerShieldEnabled) {
                    switch (PlayerShip.mSelf.m_ShieldComponent.m_ShieldType) {
                        case ForceField.ShieldType.Armor:
                        case ForceField.ShieldType.Reflection:
                            // Armor and Reflection shields block weapons and source-less damage
                            // like a nuke, but contact damage falls through to armor and health.
                            if (collidingSprite == null || collidingSprite.m_LayerName.Contains("Weapon")) {
                                return false; // suppress damage and don't destroy the instance
                            }
                            break;
                        // Invincibility blocks all damage; only boss or sequence-object contact
                        // breaks the shield.
                        case ForceField.ShieldType.Invincibility:
                            if (collidingSprite != null) {
                                if (collidingSprite.m_LayerName == "EnemyBoss" || collidingSprite.m_LayerName == "SequenceObject") { // don't apply damage, but do break / kill shield
                                    PlayerShip.mSelf.DisableShield();
                                    PlayerShip.mSelf.PlayAudio_ShieldDisable();
                                }
                            }
                            return false;
                        case ForceField.ShieldType.Gold:                            
                                // If DecrementGold hands back 5 of 20 damage, the shield drops and
                                // those 5 continue to armor and health.
                                damage = PlayerShip.mSelf.DecrementGold(damage); // shield eats all damage and returns remainder
                                if (damage <= 0) {
                                    return false;
                                }                                
                                PlayerShip.mSelf.DisableShield();
                                PlayerShip.mSelf.PlayAudio_ShieldDisable();                            
                            break;
                    }
                }
                // The red flash lasts 0.01 seconds; cancelling first keeps one restore pending
                // when hits arrive close together.
                if (m_ShowImpactColor) {
                    SetMaterialColor(Color.red);
                    CancelInvoke("RestoreColor");
                    Invoke("RestoreColor", 0.01f);
                }
                if (m_PlayerShip != null) {
                    if (m_LayerName == "Player") {
                        PlayerHUD3D.ShowDamage();
                    }
                    // Resistance removes a fraction: 0.25 against 20 damage subtracts 5, leaving
                    // 15.
                    if (m_PlayerShip.m_ResistanceBoost > 0) {
                        damage -= (int)(m_PlayerShip.m_ResistanceBoost * damage);
                    }
                    if (m_PlayerShip.m_Armor > 0 && damage > 0) {
                        // Armor absorbs first: armor 10 against 15 damage ends at 0 armor and 5
                        // damage; armor 30 ends at 15 armor and 0 damage.
                        int remainingArmor = Mathf.Clamp(m_PlayerShip.m_Armor - damage, 0, m_PlayerShip.m_Armor);
                        damage -= (m_PlayerShip.m_Armor - remainingArmor);
                        m_PlayerShip.m_Armor = remainingArmor;
                        PlayerArmorMeter3D.mSelf.UpdateBlocks();
                    }
                    if (damage > 0) {
                        // Mission damage is capped by remaining health: 5 damage at health 3 adds
                        // 3.
                        LevelManager.mSceneInfo.m_MissionTotalDamage += Mathf.Clamp(damage, 0, m_Health);                                        
                        m_Health -= damage;
                        PlayerHealthMeter3D.mSelf.UpdateBlocks();
                        SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.damageTaken, damage);
                    }
                } else {
                    // The Contains check also excludes PlayerWeapon and PlayerGunner, so only
                    // non-player layers receive the player's damage boost.
                    if (!m_LayerName.Contains("Player")) {
                        damage += PlayerShip.mSelf.m_DamageBoost;
                    }
                    m_Health -= damage;
                }
				// Targets hit by the player earn 10 percent of the damage as score, rounded down
				// with a minimum of 1: 25 damage gives 2, 7 damage gives 1.
				bool isOtherTarget = m_LayerName == "Enemy" || m_LayerName == "EnemyBoss" || m_LayerName == "Environment" || m_LayerName == "SequenceObject";
				if (isOtherTarget) {
					if (temporaryPlayerWeapon || (collidingSprite != null && collidingSprite.m_LayerName.Contains("Player"))) { // hide text for all but player weapons
						ScrollingText scrollingTextObject;
						if (SharedCode.GameOptions.mShowDamageCaptions && ScrollingTextManager.GetAvailableScrollingText(out scrollingTextObject)) {
							// The caption appears at the attacker when there is one, otherwise at
							// this sprite.
							Vector3 damagePosition = collidingSprite != null ? collidingSprite.m_Transform.position : m_Transform.position;
							damagePosition.z -= 1f;
							scrollingTextObject.ShowScrolling(damage.ToString(), damagePosition, new Vector2(0f, 0.01f), 1f, ScrollingTextManager.MaterialColor.Red);
						}
						int damagePoints = (int)(damage * 0.1f);
						if (damagePoints <= 0) {
							damagePoints = 1;
						}
						LevelManager.mSceneInfo.IncrementScore(damagePoints);				
						SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.damageDealt, damage);
					}
				}
                if (m_Health <= 0) {
                    bool useExtraHealth = false;

                    if (useExtraHealth && SaveSlots.mCurrentDifficulty == SaveSlots.Difficulty.Easy && m_PlayerShip != null && LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_HealthPack] > 0) {
                        WeaponButton.IncrementWeapon(WeaponButton.WeaponType.Useable_HealthPack, -1);
                        PlayerShip.mSelf.LoadArmorAndHealth();
                        PlayerShip.mSelf.PlayAudio_HealthRefill();
                    } else {
                        // Kills count only for enemies and bosses that entered the screen;
                        // m_KilledByDamage then keeps Kill from also counting a miss.
                        if ((m_LayerName == "Enemy" || m_LayerName == "EnemyBoss") && m_HasEnteredScreen) {
                            LevelManager.mSceneInfo.m_EnemiesKilled++;
                            LevelManager.mPlayerInfo.m_TotalKills++;  
                            SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.kills, 1);
                            m_KilledByDamage = true;
                        } else if (m_LayerName == "Environment") {
							SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.asteroidsDestroyed, 1);
						} 
                        return true;
                    }
                }
            }  
		}
		return false;
	}
	
	/// <summary>
	/// Invoked by ApplyDamage after a red impact flash.
	/// </summary>
	void RestoreColor() {
		SetMaterialColor(m_MaterialColor);
	}
	
	/// <summary>
	/// Ignores colliders tagged HomingCollider and any contact before this sprite has entered the
	/// screen.
	/// </summary>
	void OnTriggerEnter(Collider collider) {
		if (collider.tag != "HomingCollider" && m_HasEnteredScreen) {
			GameObject collidingObject = collider.gameObject;
			if (m_ColliderEnabled) {
				SpriteBase collidingSprite = collidingObject.GetComponent<SpriteBase>();
				// if this is a Force Field, pass it collision event here (no SpriteBase)
                if (collidingSprite == null && LayerMask.LayerToName(collidingObject.layer) == "ForceField" && !m_LayerName.Contains("Player") && m_LayerName != "Pickup") {
					PlayerShip.mSelf.m_ShieldComponent.HandleShieldCollision(this);
				} else if (collidingSprite != null && collidingSprite.m_ColliderEnabled && collidingSprite.m_HasEnteredScreen) {
					// Both sides are evaluated before either detonates, so each sees the other's
					// state from before the collision.
					bool destroyThisSprite = HandleCollision(collidingSprite);					
					bool destroyCollidingSprite = collidingSprite.HandleCollision(this);
					if (destroyThisSprite) {
						Detonate();
					}
					if (destroyCollidingSprite) {
						collidingSprite.Detonate();
					}
				}
			} else if (m_LayerName == "Player" || m_LayerName == "Pickup") {
				SpriteBase collidingSprite = collidingObject.GetComponent<SpriteBase>();
				if (collidingSprite != null && collidingSprite.m_ColliderEnabled && collidingSprite.m_HasEnteredScreen) {
					if (collidingSprite.m_LayerName == "Pickup" || m_LayerName == "Pickup") { // collision might be off if player shield was restored from a shield pickup which occurs just before reinstant of contact
						bool destroyThisSprite = HandleCollision(collidingSprite);
						bool destroyCollidingSprite = collidingSprite.HandleCollision(this);
						if (destroyThisSprite) {
							Detonate();
						}
						if (destroyCollidingSprite) {
							collidingSprite.Detonate();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resets state for a new life and does nothing once the game is over.
	/// </summary>
	public void Spawn() {
		if (LevelManager.mSelf.m_GameState == LevelManager.GameState.Over) {
			return; // don't allow respawning after GameOver
		}		
		if (m_PlayerShip == null) { // renders player prefab before we can check if it is in screen bounds to prevent spawn greenscreen flicker
			// Only non-player roots are activated here.
			m_ParentObject.SetActiveRecursively(true);
		}
		m_KilledByDamage = false;
		m_TimesExitedScreenSinceSpawn = 0;
		m_ExitCountPending = false;
		m_Detonating = false;
		m_Available = false;
		m_DelayedKillInvoked = false;
		Vector3 position = m_Transform.position;
		// Flattens the sprite onto z = 0, the plane movement and bounds work in.
		position.z = 0;
		m_Transform.position = position;
		m_Transform.rotation = m_DefaultRotation;
		m_LastTimeInBounds = LevelManager.mSceneInfo.m_Time; // set time on spawn and init - will init actual time on 1st frame after entering screen
		if (m_FaceSpawnDirection) {
			FaceCurrentDirection();
		}
		// Clears any pending delayed Kill, deflection timeout or color restore; it must come
		// before the KillIfOutOfBounds schedule below or would cancel it.
		CancelInvoke();
		if (m_PlayerShip != null) {
			m_PlayerShip.LoadArmorAndHealth();
		} else {
			m_Health = m_MaxHealth;
		}		
		ClearParticles();
		ToggleRenderers(true);
		m_HasEnteredScreen = false;
		if (m_DeflectedByPlayer) {
			DisableDeflectedByPlayer();
		}
		// Sprites that do not ignore bounds must enter the screen within m_MaxEnterlessLifetime
		// seconds.
		if (!m_IgnoreScreenBounds) {
			Invoke("KillIfOutOfBounds", m_MaxEnterlessLifetime);
		}
		Audio_Spawn();
		// For the player, collisions are enabled by Start or ToggleCollider rather than here.
		if (m_PlayerShip == null) {
			EnableCollider();
		}		
        if (OnSpriteSpawn != null) {
            OnSpriteSpawn(this);
        }
	}
	
	/// <summary>
	/// Uses the current m_Direction, so in Spawn it faces the heading set before Spawn was called.
	/// </summary>
	public void FaceCurrentDirection() {
        SharedCode.SetZToDirection(m_Transform, m_Direction);
	}
	
	public void FaceForward() {
        SharedCode.SetZToDirection(m_Transform, m_Transform.forward);
	}

	/// <summary>
	/// Editor-only gizmo: a 5-unit magenta ray along this object's forward axis.
	/// </summary>
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.magenta;
		Gizmos.DrawRay(this.transform.position, this.transform.forward*5f);
	}
	
	/// <summary>
	/// Scheduled by Spawn; removes a sprite that never reached the screen and takes enemies off the
	/// spawned count, and Kill counts no miss since m_HasEnteredScreen is false.
	/// </summary>
	void KillIfOutOfBounds() {
		if (!m_HasEnteredScreen && !m_IgnoreScreenBounds) {
			if (m_LayerName == "Enemy") {
				 LevelManager.mSceneInfo.m_EnemiesSpawned--;
			}
			if (m_DelayedKill > 0) {
				m_DelayedKillInvoked = true;
				Invoke("Kill", m_DelayedKill);
			} else {
				Kill();
			}
		}		
	}
	
	private void EnableCollider() {
		m_ColliderEnabled = true;
	}
	
	public void ToggleCollider(bool enabled) {
		m_ColliderEnabled = enabled;		
	}
	
	public void SwitchRenderers() {
		ToggleRenderers(!m_RenderersEnabled);
	}
	
	/// <summary>
	/// Emitters and trails follow the enabled state only while m_DisableEmitters is false;
	/// otherwise they stay off.
	/// </summary>
	public void ToggleRenderers(bool enabled) {
		m_RenderersEnabled = enabled;
		if (m_MeshRenderers != null) {
			for (int i = 0; i < m_MeshRenderers.Length; i++) {
				m_MeshRenderers[i].enabled = enabled;
			}
		}
		if (m_ChildMeshRenderers != null) {
			for (int i = 0; i < m_ChildMeshRenderers.Length; i++) {
				m_ChildMeshRenderers[i].enabled = enabled;
			}
		}
		if (m_ParticleEmitters != null) {
			for (int i = 0; i < m_ParticleEmitters.Length; i++) {
				m_ParticleEmitters[i].emit = !m_DisableEmitters && enabled;
			}
		}
		if (m_TrailRenderer != null) {			
			m_TrailRenderer.enabled = !m_DisableEmitters && enabled; // trails need to have disable emitters checked also
		}
	}
	
	/// <summary>
	/// Called on Spawn so particles from the previous life do not reappear.
	/// </summary>
	private void ClearParticles() {
		if (m_ParticleEmitters != null) {			
			for (int i = 0; i < m_ParticleEmitters.Length; i++) {
				m_ParticleEmitters[i].ClearParticles();
			}
		}
	}
	
	private static bool m_OmitDetonationEmitters = true;
    
    /// <summary>
    /// With a mesh explosion sequence, renderers stay on and Kill waits for the sequence-complete
    /// handler; without one, renderers are hidden and Kill runs at once or after m_DelayedKill.
    /// Both paths kill the player ship and count the death.
    /// </summary>
    public void Detonate() {
		m_Detonating = true;
		// Set on every detonation, so sprites removed by DetonateSpritesForLayer never count as
		// missed.
		m_KilledByDamage = true;		
		if (m_MeshExplosionSequence != null) {
			if (OnSpriteDetonate != null) {
				OnSpriteDetonate(this);
			}
			// Removes KillIfOutOfBounds and any delayed kill, so only the explosion sequence ends
			// this sprite.
			CancelInvoke();
			m_ColliderEnabled = false;			
			Audio_Detonate();
			if (m_PlayerShip != null) {
				m_PlayerShip.Kill();
				LevelManager.mPlayerInfo.m_TotalDeaths++;
                SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.deaths, 1);
			}
			ShowDetonationParticles();
		} else {		
			if (OnSpriteDetonate != null) {
				OnSpriteDetonate(this);
			}
			CancelInvoke();
			m_ColliderEnabled = false;
			ToggleRenderers(false);			
			Audio_Detonate();
			if (m_PlayerShip != null) {
				m_PlayerShip.Kill();
				LevelManager.mPlayerInfo.m_TotalDeaths++;
                SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.deaths, 1);
			}
			ShowDetonationParticles();
			if (m_DelayedKill > 0) {
                m_DelayedKillInvoked = true;
				Invoke("Kill", m_DelayedKill);
			} else {
				Kill();
			}
		}
	}

	/// <summary>
	/// Ends a sequence-based detonation: hides renderers and returns the sprite to the pool.
	/// </summary>
	private void m_MeshExplosionSequence_OnSequenceComplete(MeshExplosionSequence sender) {
		ToggleRenderers(false);
		Kill();
	}
	
	/// <summary>
	/// Spawns both configured emitters plus the sprite-sheet effect at the root position.
	/// </summary>
	private void ShowDetonationParticles() {		
		ParticleSpawnManager.SpawnEmitter(m_DetonationEmitter1, m_DetonationParticleCount, m_Transform.position);
		ParticleSpawnManager.SpawnEmitter(m_DetonationEmitter2, m_DetonationParticleCount, m_Transform.position);
		ParticleSpawnManager.SpawnHTSpriteSheetEmitter(m_DetonationEmitterHT, m_Transform.position);			
	}
	
	/// <summary>
	/// Returns the sprite to the pool: resets per-life flags, hides and disables it, and either
	/// deactivates the root or schedules a player respawn.
	/// </summary>
	public void Kill() {
		m_TimesExitedScreenSinceSpawn = 0;
		m_Detonating = false;
		m_DelayedKillInvoked = false;
        m_Available = true; // must preceded OnSpriteKill call
        if (OnSpriteKill != null) {
            OnSpriteKill(this);
        }
		// A miss counts only for an Enemy-layer sprite (not a boss) that entered the screen, was
		// not killed by damage or detonation, has an active root, is not excluded by
		// m_BypassKillCount, during play.
		if (!m_BypassKillCount && m_HasEnteredScreen && m_ParentObject.active && !m_KilledByDamage && m_LayerName == "Enemy" && LevelManager.mSceneInfo != null && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing) {
			LevelManager.mSceneInfo.m_EnemiesMissed++;
		}		
		ToggleRenderers(false);
		m_ColliderEnabled = false;
		m_HasEnteredScreen = false;
		if (m_DeflectedByPlayer) {
			DisableDeflectedByPlayer();
		}
		m_Transform.rotation = m_DefaultRotation;
		// Cancels pending invokes before the respawn is scheduled below, so Spawn is not
		// cancelled.
		CancelInvoke();
		if (m_ShowImpactColor) {
			SetMaterialColor(m_MaterialColor);
		}
		if (m_PlayerShip != null) {
			// Lives are only read here; with none left, game over is handled instead of a respawn.
			if (LevelManager.mPlayerInfo.m_Lives > 0) {
				Invoke("Spawn", 2f);
			} else {
				LevelManager.mSelf.HandleGameOver();
			}
		} else {
			m_ParentObject.SetActiveRecursively(false);
			if (m_LayerName.Contains("Enemy") && LevelManager.mSelf != null && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing) {
				PlayerHUD3D.SetKillsText();
			}
		}		
	}

	/// <summary>
	/// Exact layer match.
	/// </summary>
	public static int CountUnavailableForLayer(string layerName) {
		return CountUnavailableForLayer(layerName, false);
	}

	/// <summary>
	/// Counts spawned sprites still in use; with useContains, "Enemy" also counts EnemyBoss and
	/// both enemy weapon layers.
	/// </summary>
	public static int CountUnavailableForLayer(string layerName, bool useContains) {
		int count = 0;
		if (useContains) {
			for (int i = 0; i < mAllSprites.Length; i++) {
				if (!mAllSprites[i].m_Available && mAllSprites[i].m_LayerName.Contains(layerName)) {
					count++;
				}
			}
		} else {
			for (int i = 0; i < mAllSprites.Length; i++) {
				if (!mAllSprites[i].m_Available && mAllSprites[i].m_LayerName == layerName) {
					count++;
				}
			}
		}
		return count;
	}
	
	/// <summary>
	/// Ignored while deflected, so a deflection fixes the heading; z is zeroed to keep movement in
	/// the z = 0 plane.
	/// </summary>
	public void SetDirection(Vector3 direction) {
		if (!m_DeflectedByPlayer) {
			direction.z = 0;
			m_Direction = direction;
		}
	}
	
	private void DisableDeflectedByPlayer() {
		m_DeflectedByPlayer = false;
	}
	
	/// <summary>
	/// Positive values clear the flag after that many seconds; zero or below schedules nothing, so
	/// the flag stays until Spawn or Kill clears it.
	/// </summary>
	public void EnableDeflectedByPlayer(float timeoutDeflection) {
		m_DeflectedByPlayer = true;
		if (timeoutDeflection > 0f) { // -1 = disable, 0 = infinite, + = outlive projectile
			Invoke("DisableDeflectedByPlayer", timeoutDeflection);		
		}
	}	
}
