/*
 * Drives the on-screen weapon buttons: one clickable 3D button per WeaponType, registered in a
 * shared static array indexed by the enum value. A tap passes through the mouse-up handler to
 * FireWeapon, which applies the effect through PlayerShip and decrements the stock with
 * IncrementWeapon. IncrementWeapon then calls UpdateWeapon, which refreshes the label, visibility
 * and slot index, and AssignPositions re-lays the buttons out and recomputes their screen-space
 * bounds. CreateArray must run before SetType, and Initialize must run before clicks or layout
 * because it subscribes to clicks and caches the transform. Finger tracking, the fire gap and the
 * ignore window are static, so every button shares them.
 */
using UnityEngine;
using System.Xml.Serialization;

[RequireComponent(typeof(Clickable3DObject))]
public class WeaponButton : MonoBehaviour
{
	/// <summary>
	/// Each value doubles as an index into mWeaponButtons and m_WeaponItems, and Special_GoldShield
	/// also as a column of m_WeaponModifiers. LastEnum sizes the array, so values belong before it,
	/// and reordering shifts every index.
	/// </summary>
	public enum WeaponType
	{
		Useable_Nuke,
		Useable_ArmorShield,
		Useable_HealthPack,
		Useable_ReflectionShield,
		Useable_InvincibilityShield,
		Useable_CorkscrewMissile,
		Special_GoldShield,
		Useable_Gunner,
		Useable_Decoy,
		
		Enhancer_Cannon_Scale,
		Enhancer_Cannon_Speed,
		Enhancer_Cannon_Homing,
		Enhancer_Cannon_Wave,
		Enhancer_Cannon_Damage,
		Enhancer_Cannon_Burst,
		
		Enhancer_Missile_Speed,
		Enhancer_Missile_Homing,
		Enhancer_Missile_Damage,
		Enhancer_Missile_Burst,
		
		Enhancer_Laser_Damage,
		Enhancer_Laser_Duration,
		Enhancer_Laser_Spread,
		
		Enhancer_WaveBlade_Scale,
		Enhancer_WaveBlade_Speed,
		Enhancer_WaveBlade_Homing,
		Enhancer_WaveBlade_Damage,
		
		Enhancer_PhotonCannon_Speed,
		Enhancer_PhotonCannon_Homing,
		Enhancer_PhotonCannon_Damage,
		
		Enhancer_PlasmaMissile_Speed,
		Enhancer_PlasmaMissile_Homing,
		Enhancer_PlasmaMissile_Damage,
		
		Enhancer_Regeneration,
		Enhancer_Gravity,
		
		Enhancer_Compound_Double,
		Enhancer_Compound_Tri,
		Enhancer_Compound_Quad,
		Enhancer_Compound_Quint,
		
		Enhancer_Gunner_Speed,
		Enhancer_Gunner_Damage,
		Enhancer_Gunner_Tracking,
		
		Warhead_Cannon_Standard,
		Warhead_Missile_Standard,
		Warhead_Cannon_WaveBlade,
		Warhead_Cannon_Laser,
		Warhead_Missile_Plasma,
		Warhead_Cannon_Photon,
		
		Booster_Damage,
		Booster_Resistance,
		Booster_Shield,
		Booster_Turret,
		Booster_Aptitude,
		Booster_Fortune,
		
		LastEnum,
	}
	
	/// <summary>
	/// Seconds after mIgnoreInputStarted during which presses are dropped.
	/// </summary>
	private const float ignoreInputGap = 0.5f;
	/// <summary>
	/// Minimum seconds between any two fires; mLastButtonFired is static, so this spans all
	/// buttons.
	/// </summary>
	private const float buttonFireGap = 0.2f;
	
	/// <summary>
	/// Finger id of the touch that last fired, or -1. That finger cannot fire again until Update
	/// sees it lifted.
	/// </summary>
	private static int mFingerDown = -1;
	private static float mLastButtonFired = 0f;
	
	public WeaponType m_WeaponType = WeaponType.Useable_Nuke;
	public AudioClip m_Audio_OnPress;
	
	[HideInInspector]
	public MeshRenderer m_MeshRenderer;
	/// <summary>
	/// Assigned only in Initialize; FireWeapon, Audio_PlayPress and AssignPositions read it.
	/// </summary>
	private Transform m_Transform;
	[HideInInspector]
	public Clickable3DObject m_Clickable3DObject;
	[HideInInspector]
	public TextMesh m_TextValue;
	private AtlasSprite m_AtlasSprite;
	
	public static int mHealthRegenPerSecond = 1;
	public static int mGravitationalPull = 1;
	public static int mDamageBoostPerItem = 1;
	public static float mResistancePerItem = 0.009f;
	public static float mExperienceBoostPerItem = 0.01f;
	public static float mShieldBoostPerItem = 0.01f;
	public static float mFortuneBoostPerItem = 0.01f;
	public static float mTurretBoostPerItem = 0.01f;
	
	/// <summary>
	/// World-space slot that AssignPositions offsets every button from, using its center and size.
	/// </summary>
	public static Bounds mPlaceHolderBounds;
	/// <summary>
	/// Screen-space rectangle covering the placeholder and every placed non-special button, with a
	/// one-pixel margin.
	/// </summary>
	public static Bounds mWeaponButtonsBounds2D = new Bounds();
	/// <summary>
	/// Null until CreateArray; OnDestroy on any button sets it back to null, after which
	/// IncrementWeapon skips UI updates.
	/// </summary>
	public static WeaponButton[] mWeaponButtons = null;
	/// <summary>
	/// When above zero, presses are ignored until this time plus ignoreInputGap; the next press
	/// that passes the guard resets it to 0.
	/// </summary>
	public static float mIgnoreInputStarted = 0f;
    
    /// <summary>
    /// Slot within this button's group, either Special or everything else; -1 means no slot. Set by
    /// UpdateWeapon, cleared by ResetAll.
    /// </summary>
    internal int m_orderIndex = -1;
	
	void Awake() 
	{	
		// Clickable3DObject is guaranteed by RequireComponent; Initialize needs the TextMesh and
		// UpdateMaterialForType needs the AtlasSprite.
		m_Clickable3DObject = GetComponent<Clickable3DObject>();
		m_TextValue = GetComponentInChildren<TextMesh>();
		m_MeshRenderer = GetComponent<MeshRenderer>();
		m_AtlasSprite = GetComponent<AtlasSprite>();
	}
	
	public static void CreateArray()
	{
		// One slot per value below LastEnum; calling it again discards earlier SetType
		// registrations.
		mWeaponButtons = new WeaponButton[(int)WeaponType.LastEnum];
	}
	
	void OnDestroy()
	{
		mWeaponButtons = null;
	}
	
	// Use this for initialization
	void Start () {	}
	
	public void Initialize()
	{
		// Call once per button; each call adds another subscription.
		m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Clickable3DObject_OnMouseUp);
		m_TextValue.text = "x 0";
		m_Transform = transform;
	}
	
	private void m_Clickable3DObject_OnMouseUp(object sender, int fingerID)
	{
		// Clicks outside the Playing state are dropped here, and FireWeapon checks again.
		if(LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
		{
			// With real multi-touch, the finger steering the ship never fires, and a finger that
			// already fired is blocked until lifted. Example: finger 2 fires and sets mFingerDown
			// to 2, so a repeat from finger 2 is ignored while finger 3 may still fire, subject to
			// buttonFireGap.
			if(Input.multiTouchEnabled && !Application.isEditor)
			{
				if(fingerID != PlayerShip.mSelf.m_MovementFingerIndex && (mFingerDown == -1 || mFingerDown != fingerID))
				{
					mFingerDown = fingerID;
					FireWeapon();
				}
			}
			else
			{	
				FireWeapon();
			}
		}
	}
	
	private void FireWeapon()
	{
		bool mBonusUsed = false;
		// Since && binds tighter than ||, the last test is (not alive and collider counter <= 0).
		// Ignore window example: with mIgnoreInputStarted 10, a press at 10.3 returns because 10.5
		// > 10.3, while one at 10.6 passes.
		if(LevelManager.mSelf.m_GameState != LevelManager.GameState.Playing || PauseButton.mGamePaused || 
			(mIgnoreInputStarted > 0f && mIgnoreInputStarted + ignoreInputGap > Time.time) ||
			!PlayerShip.mSelf.m_IsAlive && PlayerShip.mSelf.m_ColliderEnableCounter <= 0)
			return;
			
		// This clears before the gap check, so even a press the gap rejects ends the ignore
		// window.
		mIgnoreInputStarted = 0f;
		
		// Generic firing button gap code
		if(mLastButtonFired + buttonFireGap < Time.time)
			mLastButtonFired = Time.time;
		else
			return;
		
		// Consumables apply their effect and then lower their stock through IncrementWeapon, which
		// also refreshes this button. Types with no case only log.
		switch(m_WeaponType)
		{
			case WeaponType.Useable_Nuke:
				PlayerShip.mSelf.ShowNukeBlastRing();
				// Detonation follows the blast ring by 0.1 s; Invoke looks the method up by its
				// string name, so renaming DetonateNuke breaks it without a compile error.
				Invoke("DetonateNuke", 0.1f);
				IncrementWeapon(WeaponType.Useable_Nuke,-1);
				
				mBonusUsed = true;
				break;
			
			case WeaponType.Useable_ArmorShield:
				PlayerShip.mSelf.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Armor);
				IncrementWeapon(WeaponType.Useable_ArmorShield,-1);
				
				mBonusUsed = true;
				break;
			
			case WeaponType.Useable_ReflectionShield:
				PlayerShip.mSelf.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Reflection);
				IncrementWeapon(WeaponType.Useable_ReflectionShield,-1);
				
				mBonusUsed = true;
				break;
				
			case WeaponType.Useable_InvincibilityShield:
				PlayerShip.mSelf.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Invincibility);
				IncrementWeapon(WeaponType.Useable_InvincibilityShield,-1);
				
				mBonusUsed = true;
				break;
			
			case WeaponType.Useable_HealthPack:
				// Consumed only when health or armor is below its combined maximum; otherwise
				// nothing changes and no press feedback plays.
				if(PlayerShip.mSelf.m_SpriteBase.m_Health < PlayerShip.mSelf.CombinedMaxHealth ||
					PlayerShip.mSelf.m_Armor < PlayerShip.mSelf.CombinedMaxArmor)
				{
					PlayerShip.mSelf.LoadArmorAndHealth();
					PlayerShip.mSelf.PlayAudio_HealthRefill();
					IncrementWeapon(WeaponType.Useable_HealthPack,-1);
					
					mBonusUsed = true;
				}
				break;
				
			case WeaponType.Useable_Gunner:
				// Consumed only when gunners are not already active.
				if(!PlayerShip.mSelf.GunnersActive)
				{
					PlayerShip.mSelf.EnableGunner(LevelManager.mSceneInfo.m_Time);
					IncrementWeapon(WeaponType.Useable_Gunner,-1);
					mBonusUsed = true;
				}
				break;
			
			case WeaponType.Useable_CorkscrewMissile:
				// Stock drops only if SpawnSpiralFireBlast reports success.
				if(PlayerShip.mSelf.SpawnSpiralFireBlast())
				{
					IncrementWeapon(WeaponType.Useable_CorkscrewMissile,-1);
					mBonusUsed = true;
				}
				break;
			
			case WeaponType.Special_GoldShield:
				// No decrement here; the gold shield count lives in m_WeaponModifiers, as
				// UpdateWeapon shows.
				PlayerShip.mSelf.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Gold);
				mBonusUsed = true;
				break;
				
			default:
				Debug.Log("Missing implementation");
				break;
		}
		
		// Button-press effect and sound play only when a case above actually used the item.
		if(mBonusUsed)
		{
			PlayerShip.mSelf.ShowButtonPress(m_Transform.position);
			Audio_PlayPress();
		}
	}
	
	/// <summary>
	/// Instance wrapper so Invoke on this component can reach the static detonation.
	/// </summary>
	private void DetonateNuke()
	{
		DetonateNukeExternal();
	}
	
	/// <summary>
	/// Static so it can be triggered without a button instance.
	/// </summary>
	public static void DetonateNukeExternal()
	{
		// Apply visual nuke blast to all objects
        SpriteBase.NukeSpritesForLayer("Enemy");
        SpriteBase.NukeSpritesForLayer("EnemyWeapon");
        SpriteBase.NukeSpritesForLayer("EnemyWeaponShootable");
        SpriteBase.NukeSpritesForLayer("EnemyBoss");
    	SpriteBase.NukeSpritesForLayer("Environment");
	}
	
	/// <summary>
	/// Pushes sprites away from the ship's current position. The Enemy layer gets 0.75 of
	/// pushDuration (0.1125 s) and 0 as the fourth argument, while the other layers get 0.15 s and
	/// 3.5.
	/// </summary>
	private void ApplyForceBlast()
	{
		float pushSpeed = 8f;
		float maxPushDuration = 3.5f;
		float pushDuration = 0.15f;
		
		SpriteBase.RepelSpritesForLayerAndProximity("Enemy", pushSpeed, pushDuration*0.75f, 0f, PlayerShip.mSelf.m_Transform.position);
        SpriteBase.RepelSpritesForLayerAndProximity("EnemyWeapon", pushSpeed, pushDuration, maxPushDuration, PlayerShip.mSelf.m_Transform.position);
    	SpriteBase.RepelSpritesForLayerAndProximity("Environment", pushSpeed, pushDuration, maxPushDuration, PlayerShip.mSelf.m_Transform.position);
        SpriteBase.RepelSpritesForLayerAndProximity("Invulnerable", pushSpeed, pushDuration, maxPushDuration, PlayerShip.mSelf.m_Transform.position);
	}
	
	/// <summary>
	/// Registers this button under its type and requires CreateArray first. A later button with the
	/// same type takes over the slot, and the slot of a previous type keeps pointing here.
	/// </summary>
	public void SetType(WeaponType type)
	{
		m_WeaponType = type;
		mWeaponButtons[(int)m_WeaponType] = this;
	}
	
	public void UpdateMaterialForType()
	{
		// Depends on the AtlasSprite cached in Awake.
		m_AtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(GetSpriteNameEnumForType(m_WeaponType)));
	}
	
	/// <summary>
	/// Types with no case fall back to WeaponIcon_Steel, for example Enhancer_Cannon_Scale,
	/// Enhancer_Cannon_Wave and Useable_Decoy. The Burst types share WeaponIcon_Fire with
	/// Warhead_Cannon_Standard.
	/// </summary>
	public static Atlas_WeaponIcons.SpriteNames GetSpriteNameEnumForType(WeaponType type)
	{
		switch(type)
		{
			case WeaponType.Useable_Nuke:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Nuke;
			case WeaponType.Useable_ArmorShield:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_ForceField;
			case WeaponType.Useable_HealthPack:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_HealthPack;
			case WeaponType.Useable_ReflectionShield:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_ReflectionShield;
			case WeaponType.Useable_CorkscrewMissile:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_SpiralBlast;
				
			
			case WeaponType.Enhancer_Missile_Speed:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Speed_Missile;
			case WeaponType.Enhancer_Cannon_Speed:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Speed_Cannon;
			case WeaponType.Enhancer_Missile_Homing:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Homing_Missile;
			case WeaponType.Enhancer_Cannon_Homing:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Homing_Cannon;
			case WeaponType.Warhead_Cannon_Standard:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Fire;
			case WeaponType.Special_GoldShield:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_GoldShield;
			case WeaponType.Enhancer_Cannon_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Damage_Cannon;
			case WeaponType.Enhancer_Missile_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Damage_Missile;
			case WeaponType.Useable_Gunner:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Gunner;
			case WeaponType.Warhead_Missile_Standard:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_MissileSidewinder;
			case WeaponType.Enhancer_Cannon_Burst:
			case WeaponType.Enhancer_Missile_Burst:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Fire;
			case WeaponType.Useable_InvincibilityShield:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_InvincibilityShield;
			case WeaponType.Enhancer_Compound_Double:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_CompoundEnhancer;
			case WeaponType.Enhancer_Compound_Tri:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_CompoundEnhancer_Tri;
			case WeaponType.Enhancer_Compound_Quad:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_CompoundEnhancer_Quad;
			case WeaponType.Enhancer_Compound_Quint:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_CompoundEnhancer_Quint;
			case WeaponType.Enhancer_Regeneration:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_HealthRegen;
				
			case WeaponType.Warhead_Cannon_Laser:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_LaserCannon;
			case WeaponType.Enhancer_Laser_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Damage_LaserCannon;
			case WeaponType.Enhancer_Laser_Duration:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Duration_LaserCannon;
			case WeaponType.Enhancer_Laser_Spread:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Speed_LaserCannon;
				
			case WeaponType.Warhead_Cannon_WaveBlade:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_WaveBlade;
			case WeaponType.Enhancer_WaveBlade_Scale:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Scale_WaveBlade;
			case WeaponType.Enhancer_WaveBlade_Speed:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Speed_WaveBlade;
			case WeaponType.Enhancer_WaveBlade_Homing:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Homing_WaveBlade;
			case WeaponType.Enhancer_WaveBlade_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Damage_WaveBlade;
				
			case WeaponType.Enhancer_Gravity:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Gravity;
				
			case WeaponType.Warhead_Cannon_Photon:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_PhotonCannon;
			case WeaponType.Warhead_Missile_Plasma:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_PlasmaMissile;
			case WeaponType.Enhancer_PhotonCannon_Speed:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Speed_PhotonCannon;
			case WeaponType.Enhancer_PhotonCannon_Homing:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Homing_PhotonCannon;
			case WeaponType.Enhancer_PhotonCannon_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Damage_PhotonCannon;
			case WeaponType.Enhancer_PlasmaMissile_Speed:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Speed_PlasmaMissile;
			case WeaponType.Enhancer_PlasmaMissile_Homing:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Homing_PlasmaMissile;
			case WeaponType.Enhancer_PlasmaMissile_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Damage_PlasmaMissile;
			case WeaponType.Booster_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_BoosterDamage;
			case WeaponType.Booster_Resistance:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_BoosterResistance;
			case WeaponType.Booster_Shield:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_BoosterShield;
			case WeaponType.Booster_Aptitude:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_BoosterAptitude;
			case WeaponType.Booster_Fortune:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_BoosterFortune;
			case WeaponType.Booster_Turret:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_BoosterTurret;
				
			case WeaponType.Enhancer_Gunner_Speed:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Speed_Gunner;
			case WeaponType.Enhancer_Gunner_Damage:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Damage_Gunner;
			case WeaponType.Enhancer_Gunner_Tracking:
				return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Tracking_Gunner;
		}
		
		return Atlas_WeaponIcons.SpriteNames.WeaponIcon_Steel;
	}
	
	private void Audio_PlayPress()
	{
		// Plays only when a clip is assigned and sound is on, at the button's world position and
		// at the option volume.
		if(m_Audio_OnPress != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_Audio_OnPress, m_Transform.position, SharedCode.GameOptions.SoundVolume);
	}
	
	/// <summary>
	/// Requires a button registered for this type through SetType; the lookups below dereference
	/// that slot without a null check.
	/// </summary>
	public static void UpdateWeapon(WeaponType type)
	{
		int newWeaponItems = 0;
		// Enhancer, warhead and booster types listed here return before touching the label,
		// visibility or layout. Every other type reads its stock from m_WeaponItems.
		switch(type)
		{
			// Basic upgrades don't apply. The combination will be added persistently when another
			//	basic weapon button is pressed, the user selects a window mod, received an
			//	upgrade card, or any other method of unlocking specials during play.
			case WeaponType.Enhancer_Cannon_Scale:
			case WeaponType.Enhancer_Cannon_Speed:
			case WeaponType.Enhancer_Cannon_Homing:
			case WeaponType.Enhancer_Cannon_Wave:
			case WeaponType.Enhancer_Cannon_Damage:
			case WeaponType.Enhancer_Cannon_Burst:
				
			case WeaponType.Enhancer_Missile_Speed:
			case WeaponType.Enhancer_Missile_Homing:
			case WeaponType.Enhancer_Missile_Damage:
			case WeaponType.Enhancer_Missile_Burst:
			
			case WeaponType.Enhancer_Laser_Damage:
			case WeaponType.Enhancer_Laser_Duration:
			case WeaponType.Enhancer_Laser_Spread:
			
			case WeaponType.Enhancer_WaveBlade_Scale:
			case WeaponType.Enhancer_WaveBlade_Speed:
			case WeaponType.Enhancer_WaveBlade_Homing:
			case WeaponType.Enhancer_WaveBlade_Damage:
			
			case WeaponType.Enhancer_PhotonCannon_Speed:
			case WeaponType.Enhancer_PhotonCannon_Homing:
			case WeaponType.Enhancer_PhotonCannon_Damage:
				
			case WeaponType.Enhancer_PlasmaMissile_Speed:
			case WeaponType.Enhancer_PlasmaMissile_Homing:
			case WeaponType.Enhancer_PlasmaMissile_Damage:
				
			case WeaponType.Enhancer_Regeneration:
			case WeaponType.Enhancer_Gravity:
				
			case WeaponType.Enhancer_Compound_Double:
			case WeaponType.Enhancer_Compound_Tri:
			case WeaponType.Enhancer_Compound_Quad:
			case WeaponType.Enhancer_Compound_Quint:
			
			case WeaponType.Enhancer_Gunner_Speed:
			case WeaponType.Enhancer_Gunner_Damage:
				
			case WeaponType.Warhead_Cannon_Standard:
			case WeaponType.Warhead_Missile_Standard:
			case WeaponType.Warhead_Cannon_WaveBlade:
			case WeaponType.Warhead_Cannon_Laser:
			case WeaponType.Warhead_Missile_Plasma:
			case WeaponType.Warhead_Cannon_Photon:
		
			case WeaponType.Booster_Damage:
			case WeaponType.Booster_Resistance:
			case WeaponType.Booster_Shield:
			case WeaponType.Booster_Turret:
			case WeaponType.Booster_Aptitude:
			case WeaponType.Booster_Fortune:
			
				return;
			
			case WeaponType.Special_GoldShield:
				// The gold shield count is its own column of the modifier row for the current
				// weapon set, not an entry in m_WeaponItems.
				newWeaponItems = LevelManager.mPlayerInfo.m_WeaponModifiers[
					(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponType.Special_GoldShield];
				break;
			
			default:
				newWeaponItems = LevelManager.mPlayerInfo.m_WeaponItems[(int)type];
				break;
		}
		
		
		// Make sure this button is updating its number label
		if(mWeaponButtons[(int)type].m_WeaponType == WeaponType.Special_GoldShield)
			mWeaponButtons[(int)type].m_TextValue.text = "Off";
		else
			mWeaponButtons[(int)type].m_TextValue.text = "x " + newWeaponItems;
				
		// A button is shown only while its stock is above zero.
		mWeaponButtons[(int)type].gameObject.SetActive(newWeaponItems > 0);
		
		
		// Wasn't active, but is being enabled
        if (mWeaponButtons[(int)type].gameObject.active)
        {
        	if (WeaponModWindowItem.GetCategoryForType(type) == WeaponModWindow.ModCategory.Special)
        	{
        		if (mWeaponButtons[(int)type].m_orderIndex < 0)
        			mWeaponButtons[(int)type].m_orderIndex = CountEnabledSpecialButtons();
        	}
        	else
        	{
        		if (mWeaponButtons[(int)type].m_orderIndex < 0)
        			mWeaponButtons[(int)type].m_orderIndex = CountEnabledButtons();
        	}
        }
        // Is being disabled
        else if (mWeaponButtons[(int)type].m_orderIndex >= 0)
        {
        	int orderIndex = mWeaponButtons[(int)type].m_orderIndex;
        	mWeaponButtons[(int)type].m_orderIndex = -1;
        	
        	// Reorder remaining indexes
            if (WeaponModWindowItem.GetCategoryForType(type) == WeaponModWindow.ModCategory.Special)
            {
                for (int i = 0; i < mWeaponButtons.Length; i++)
                {
                	if (mWeaponButtons[i] != null && mWeaponButtons[i].m_orderIndex > orderIndex &&
                		WeaponModWindowItem.GetCategoryForType(mWeaponButtons[i].m_WeaponType) == WeaponModWindow.ModCategory.Special)
                	{
                		mWeaponButtons[i].m_orderIndex--;
                	}
                }
            }
            else
            {
                for (int i = 0; i < mWeaponButtons.Length; i++)
                {
                	if (mWeaponButtons[i] != null && mWeaponButtons[i].m_orderIndex > orderIndex &&
                		WeaponModWindowItem.GetCategoryForType(mWeaponButtons[i].m_WeaponType) != WeaponModWindow.ModCategory.Special)
                	{
                		mWeaponButtons[i].m_orderIndex--;
                	}
                }
            }
        }
        
        // Layout and bounds are recomputed after every update, even when nothing moved.
        AssignPositions();
	}
	
	/// <summary>
	/// Hides every registered button and clears its slot and label; player stock is not touched.
	/// </summary>
	public static void ResetAll()
	{
		if(mWeaponButtons != null)
		{
			for(int i = 0; i < mWeaponButtons.Length; i++)
			{
				if(mWeaponButtons[i] != null)
				{
					mWeaponButtons[i].m_orderIndex = -1;
					mWeaponButtons[i].m_TextValue.text = "x 0";
					mWeaponButtons[i].gameObject.SetActive(false);
				}
			}
		}
		
		AssignPositions();
	}
	
	/// <summary>
	/// Requires Initialize on every registered button because m_Transform is read. Non-special
	/// buttons stack from the placeholder center by slot. Vertical layout moves up 1.05 heights per
	/// slot; horizontal layout moves left 1.2 widths per slot. Example: center (0,0), size (2,2),
	/// horizontal, slot 3 gives x = -7.2. Special buttons take the same steps but are shifted one
	/// button sideways or upward into a separate row, and they do not widen the bounds.
	/// </summary>
	public static void AssignPositions()
	{
		// Reset first
		mWeaponButtonsBounds2D = mPlaceHolderBounds;
		
		if (mWeaponButtons != null)
		{
			float buffer = 1f;
			Vector3 min = mWeaponButtonsBounds2D.min;
			Vector3 max = mWeaponButtonsBounds2D.max;
			// Z is fixed so the box spans depth; it is set again after projection.
			min.z = -1f;
			max.z = 1f;
			
			// place active buttons
			for (int i = 0; i < mWeaponButtons.Length; i++)
			{
				if (mWeaponButtons[i] != null && WeaponModWindowItem.GetCategoryForType(mWeaponButtons[i].m_WeaponType) == WeaponModWindow.ModCategory.Special)
				{	
					Vector3 pos = mPlaceHolderBounds.center;
					
					if(SharedCode.GameOptions.mVerticalLayout)
					{
						pos.y += mPlaceHolderBounds.size.y * 1.05f * mWeaponButtons[i].m_orderIndex;
						pos.x -= mPlaceHolderBounds.size.x * 1.05f;// Shift left by one button width
					}
					else
					{
						pos.x -= mPlaceHolderBounds.size.x * 1.2f * mWeaponButtons[i].m_orderIndex;//Extra fudge because the icons have a bit of space built in and look too close together
						pos.y += mPlaceHolderBounds.size.y * 1.05f;// Shift up by one button height
					}
					
					mWeaponButtons[i].m_Transform.position = pos;
				}
				else if (mWeaponButtons[i] != null && mWeaponButtons[i].m_orderIndex > -1)
				{
					Vector3 pos = mPlaceHolderBounds.center;
					
					if(SharedCode.GameOptions.mVerticalLayout)
					{
						pos.y += mPlaceHolderBounds.size.y * 1.05f * mWeaponButtons[i].m_orderIndex;
					}
					else
					{
						pos.x -= mPlaceHolderBounds.size.x * 1.2f * mWeaponButtons[i].m_orderIndex;//Extra fudge because the icons have a bit of space built in and look too close together
					}
					
					mWeaponButtons[i].m_Transform.position = pos;
					
					// Get our 2d points
					if (mWeaponButtons[i].m_MeshRenderer.bounds.min.x < min.x)
						min.x = mWeaponButtons[i].m_MeshRenderer.bounds.min.x;
						
					if (mWeaponButtons[i].m_MeshRenderer.bounds.max.x > max.x)
						max.x = mWeaponButtons[i].m_MeshRenderer.bounds.max.x;
					
					if (mWeaponButtons[i].m_MeshRenderer.bounds.min.y < min.y)
						min.y = mWeaponButtons[i].m_MeshRenderer.bounds.min.y;
						
					if (mWeaponButtons[i].m_MeshRenderer.bounds.max.y > max.y)
						max.y = mWeaponButtons[i].m_MeshRenderer.bounds.max.y;
				}
			}
			
			// Converts the world corners to screen pixels through the main camera.
			min = Camera.mainCamera.WorldToScreenPoint(min);
			max = Camera.mainCamera.WorldToScreenPoint(max);
			
			min.z = -1f;
			max.z = 1f;
			
			// Adds a one-pixel margin on every side.
			min.x -= buffer;
			max.x += buffer;
			min.y -= buffer;
			max.y += buffer;
			
			// Update screen space 2D bounds
			mWeaponButtonsBounds2D.SetMinMax(min,max);
		}
	}
	
    private static int CountEnabledButtons()
    {
        // Starting at -1 makes the result the slot of the newest active button and -1 when none is
        // active.
        int count = -1;
        for (int i = 0; i < mWeaponButtons.Length; i++)
        {
        	// Counts only active buttons outside the Special category.
        	if (mWeaponButtons[i] != null && mWeaponButtons[i].active && 
        		WeaponModWindowItem.GetCategoryForType(mWeaponButtons[i].m_WeaponType) != WeaponModWindow.ModCategory.Special)
        	{
        		count++;
        	}
        }
        return count;
    }
    
    private static int CountEnabledSpecialButtons()
    {
        int count = -1;
        for (int i = 0; i < mWeaponButtons.Length; i++)
        {
        	// Same count, restricted to Special-category buttons.
        	if (mWeaponButtons[i] != null && mWeaponButtons[i].active && 
        		WeaponModWindowItem.GetCategoryForType(mWeaponButtons[i].m_WeaponType) == WeaponModWindow.ModCategory.Special)
        	{
        		count++;
        	}
        }
        return count;
    }
	
	/// <summary>
	/// A negative amount consumes. The stock is clamped at zero, so 0 plus -1 stays 0. The UI
	/// refreshes only while the registry exists.
	/// </summary>
	public static void IncrementWeapon(WeaponType type, int amountToAdd)
	{
		LevelManager.mPlayerInfo.m_WeaponItems[(int)type] += amountToAdd;
		if(LevelManager.mPlayerInfo.m_WeaponItems[(int)type] < 0)
			LevelManager.mPlayerInfo.m_WeaponItems[(int)type] = 0;
			
		if(mWeaponButtons != null)
			UpdateWeapon(type);
	}
	
	void Update()
	{
		// Every button instance runs this on the shared static, so the check repeats per button
		// each frame with the same outcome. The tracked finger is cleared once no current touch
		// has its id, or once there are no touches at all.
		if(mFingerDown > -1)
		{
			if(Input.touchCount > 0)
			{
				bool fingerReleased = true;
				for(int j = 0; j < Input.touchCount; j++)
				{
					if(Input.GetTouch(j).fingerId == mFingerDown)
					{
						fingerReleased = false;
						break;
					}
				}
				
				if(fingerReleased)
					mFingerDown = -1;
			}
			else
			{
				mFingerDown = -1;
			}
		}
	}
}
