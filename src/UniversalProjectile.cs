using UnityEngine;

/// <summary>
/// A player shot of the ship's pools (cannon, missile or gunner). It wraps the pooled Projectile and
/// takes its damage, size, homing range, splash radius and wave from the equipped weapon set's
/// modifiers. The static tables give each item's stack limit and the damage of warheads and damage
/// enhancers.
/// </summary>
[RequireComponent(typeof(Projectile))]
public class UniversalProjectile : MonoBehaviour
{
	public enum ProjectileType
	{
		Cannon,
		Missile,
		Gunner
	}
	
	[HideInInspector]
	public ProjectileType m_ProjectileType;
	public Projectile m_Projectile;
	
	// homing range the prefab has with no homing enhancer (0 = no homing until enhanced)
	public float m_BaseHomingRange = 0f;
	// world units the wave swings to each side per wave enhancer
	public float m_WaveAmplitudePerMod = 0.15f;
	public float m_WaveFrequency = 10f;
	
	// stack limits of enhancers, without and with the advanced stacking add-in
	public static int mEnhancerStackLimit = 10;
	public static int mAdvancedEnhancerStackLimit = 15;
	
	private HomingProjectile m_HomingProjectile;
	private BurstDamage m_BurstDamage;
	private Transform m_Transform;
	private Vector3 m_DefaultScale;
	private int m_WaveMods;
	private float m_WaveStarted;
	
	void Awake()
	{
		if(m_Projectile == null)
		{
			m_Projectile = GetComponent<Projectile>();
		}
		m_Transform = transform;
		m_DefaultScale = m_Transform.localScale;
		m_HomingProjectile = GetComponentInChildren<HomingProjectile>();
		m_BurstDamage = GetComponentInChildren<BurstDamage>();
	}
	
	// sent by Projectile.Fire
	void ArmWeapon()
	{
		m_WaveStarted = LevelManager.mSceneInfo.m_Time;
	}
	
	void Update()
	{
		if(m_WaveMods > 0 && !PauseButton.mGamePaused && !m_Projectile.SpriteBase.m_Available)
		{
			// the shot weaves across its path: the side offset follows a sine of the time since firing
			Vector3 direction = m_Projectile.SpriteBase.Direction;
			Vector3 side = new Vector3(-direction.y, direction.x, 0).normalized;
			float t = LevelManager.mSceneInfo.m_Time - m_WaveStarted;
			m_Transform.position += side * (m_WaveMods * m_WaveAmplitudePerMod * m_WaveFrequency * Mathf.Cos(t * m_WaveFrequency) * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Sets this shot up for the current weapon set and returns its number of warheads (0 = the
	/// mounts using this pool have nothing to fire). Gunner shots are always armed.
	/// </summary>
	public int SetAttributesForMods()
	{
		int set = (int)LevelManager.mPlayerInfo.m_CurrentWeaponSet;
		int[,] mods = LevelManager.mPlayerInfo.m_WeaponModifiers;
		
		WeaponButton.WeaponType warhead = WeaponButton.WeaponType.LastEnum;
		WeaponButton.WeaponType damage = WeaponButton.WeaponType.LastEnum;
		WeaponButton.WeaponType homing = WeaponButton.WeaponType.LastEnum;
		WeaponButton.WeaponType scale = WeaponButton.WeaponType.LastEnum;
		WeaponButton.WeaponType burst = WeaponButton.WeaponType.LastEnum;
		WeaponButton.WeaponType wave = WeaponButton.WeaponType.LastEnum;
		float scalePerMod = 0f;
		int warheads = 0;
		
		// the first warhead family with a count wins, in the order WeaponMount checks them
		switch(m_ProjectileType)
		{
		case ProjectileType.Cannon:
			if(mods[set, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] > 0)
			{
				warhead = WeaponButton.WeaponType.Warhead_Cannon_Standard;
				damage = WeaponButton.WeaponType.Enhancer_Cannon_Damage;
				homing = WeaponButton.WeaponType.Enhancer_Cannon_Homing;
				scale = WeaponButton.WeaponType.Enhancer_Cannon_Scale;
				scalePerMod = 0.1f;
				burst = WeaponButton.WeaponType.Enhancer_Cannon_Burst;
				wave = WeaponButton.WeaponType.Enhancer_Cannon_Wave;
			}
			else if(mods[set, (int)WeaponButton.WeaponType.Warhead_Cannon_WaveBlade] > 0)
			{
				warhead = WeaponButton.WeaponType.Warhead_Cannon_WaveBlade;
				damage = WeaponButton.WeaponType.Enhancer_WaveBlade_Damage;
				homing = WeaponButton.WeaponType.Enhancer_WaveBlade_Homing;
				scale = WeaponButton.WeaponType.Enhancer_WaveBlade_Scale;
				scalePerMod = 0.06f;
			}
			else if(mods[set, (int)WeaponButton.WeaponType.Warhead_Cannon_Photon] > 0)
			{
				warhead = WeaponButton.WeaponType.Warhead_Cannon_Photon;
				damage = WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage;
				homing = WeaponButton.WeaponType.Enhancer_PhotonCannon_Homing;
			}
			break;
		case ProjectileType.Missile:
			if(mods[set, (int)WeaponButton.WeaponType.Warhead_Missile_Standard] > 0)
			{
				warhead = WeaponButton.WeaponType.Warhead_Missile_Standard;
				damage = WeaponButton.WeaponType.Enhancer_Missile_Damage;
				homing = WeaponButton.WeaponType.Enhancer_Missile_Homing;
				burst = WeaponButton.WeaponType.Enhancer_Missile_Burst;
			}
			else if(mods[set, (int)WeaponButton.WeaponType.Warhead_Missile_Plasma] > 0)
			{
				warhead = WeaponButton.WeaponType.Warhead_Missile_Plasma;
				damage = WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage;
				homing = WeaponButton.WeaponType.Enhancer_PlasmaMissile_Homing;
			}
			break;
		case ProjectileType.Gunner:
			warhead = WeaponButton.WeaponType.Warhead_Cannon_Standard;
			damage = WeaponButton.WeaponType.Enhancer_Gunner_Damage;
			warheads = 1;
			// "+3% aim speed" per tracking enhancer
			PlayerShipGunner.mTrackingSpeedOffset = mods[set, (int)WeaponButton.WeaponType.Enhancer_Gunner_Tracking] * 0.03f;
			break;
		}
		if(warhead == WeaponButton.WeaponType.LastEnum)
		{
			return 0;
		}
		if(m_ProjectileType != ProjectileType.Gunner)
		{
			warheads = mods[set, (int)warhead];
		}
		
		// each warhead beyond the first takes 10% off the base damage (more shots, weaker shots)
		float baseDamage = GetDamageForWardhead(warhead) * Mathf.Clamp(1f - 0.1f * (warheads - 1), 0.1f, 1f);
		m_Projectile.SpriteBase.m_Damage = (int)baseDamage + ModCount(mods, set, damage) * GetDamageForDamageEnhancer(damage);
		
		m_Transform.localScale = m_DefaultScale * (1f + scalePerMod * ModCount(mods, set, scale));
		
		if(m_HomingProjectile != null)
		{
			// "+1 homing range" per homing enhancer
			float homingRange = m_BaseHomingRange + ModCount(mods, set, homing);
			m_HomingProjectile.enabled = homingRange > 0f;
			m_HomingProjectile.m_SphereCollider.radius = homingRange;
		}
		
		if(m_BurstDamage != null)
		{
			// "+1 splash radius" per burst enhancer
			m_BurstDamage.m_BlastRadius = ModCount(mods, set, burst);
		}
		
		m_WaveMods = ModCount(mods, set, wave);
		
		return warheads;
	}
	
	private static int ModCount(int[,] mods, int set, WeaponButton.WeaponType type)
	{
		if(type == WeaponButton.WeaponType.LastEnum)
		{
			return 0;
		}
		return mods[set, (int)type];
	}
	
	/// <summary>
	/// Stack limit of the player's current purchases: -1 = unlimited.
	/// </summary>
	public static int GetMaxQuantity(WeaponButton.WeaponType type)
	{
		return GetMaxQuantity(type, false);
	}
	
	/// <summary>
	/// Stack limit of an item; -1 = unlimited. Enhancers stack to 10, or 15 with the advanced stacking
	/// add-in; assumeAdvancedStacking gives the highest limit whatever was bought (the weapon mounts
	/// divide their upgrade range by it, so no stack can pass the family's cap).
	/// </summary>
	public static int GetMaxQuantity(WeaponButton.WeaponType type, bool assumeAdvancedStacking)
	{
		switch(type)
		{
		case WeaponButton.WeaponType.Useable_Nuke:
		case WeaponButton.WeaponType.Useable_ArmorShield:
		case WeaponButton.WeaponType.Useable_HealthPack:
		case WeaponButton.WeaponType.Useable_ReflectionShield:
		case WeaponButton.WeaponType.Useable_InvincibilityShield:
		case WeaponButton.WeaponType.Useable_CorkscrewMissile:
		case WeaponButton.WeaponType.Useable_Gunner:
		case WeaponButton.WeaponType.Useable_Decoy:
			return 99;
		case WeaponButton.WeaponType.Special_GoldShield:
			return 1;
		case WeaponButton.WeaponType.Enhancer_Compound_Double:
		case WeaponButton.WeaponType.Enhancer_Compound_Tri:
		case WeaponButton.WeaponType.Enhancer_Compound_Quad:
		case WeaponButton.WeaponType.Enhancer_Compound_Quint:
			return -1;
		case WeaponButton.WeaponType.Warhead_Cannon_Standard:
		case WeaponButton.WeaponType.Warhead_Missile_Standard:
		case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
		case WeaponButton.WeaponType.Warhead_Missile_Plasma:
		case WeaponButton.WeaponType.Warhead_Cannon_Photon:
			// the mounts have fire patterns for 1 to 9 shots
			return 9;
		case WeaponButton.WeaponType.Warhead_Cannon_Laser:
			// front, top and bottom laser mounts
			return 3;
		case WeaponButton.WeaponType.Booster_Damage:
		case WeaponButton.WeaponType.Booster_Resistance:
		case WeaponButton.WeaponType.Booster_Shield:
		case WeaponButton.WeaponType.Booster_Turret:
		case WeaponButton.WeaponType.Booster_Aptitude:
		case WeaponButton.WeaponType.Booster_Fortune:
			return mEnhancerStackLimit;
		case WeaponButton.WeaponType.LastEnum:
			return 0;
		default:
			if(assumeAdvancedStacking || SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.advanced_stacking) > 0)
			{
				return mAdvancedEnhancerStackLimit;
			}
			return mEnhancerStackLimit;
		}
	}
	
	/// <summary>
	/// Damage one damage enhancer adds to its weapon.
	/// </summary>
	public static int GetDamageForDamageEnhancer(WeaponButton.WeaponType type)
	{
		switch(type)
		{
		case WeaponButton.WeaponType.Enhancer_Cannon_Damage:
			return 2;
		case WeaponButton.WeaponType.Enhancer_Missile_Damage:
			return 10;
		case WeaponButton.WeaponType.Enhancer_Laser_Damage:
			return 5;
		case WeaponButton.WeaponType.Enhancer_WaveBlade_Damage:
			return 3;
		case WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage:
			return 4;
		case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage:
			return 12;
		case WeaponButton.WeaponType.Enhancer_Gunner_Damage:
			return 2;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Base damage of one shot of a warhead (the laser's per hit, ten hits a second).
	/// </summary>
	public static int GetDamageForWardhead(WeaponButton.WeaponType type)
	{
		switch(type)
		{
		case WeaponButton.WeaponType.Warhead_Cannon_Standard:
			return 10;
		case WeaponButton.WeaponType.Warhead_Missile_Standard:
			return 40;
		case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
			return 15;
		case WeaponButton.WeaponType.Warhead_Cannon_Laser:
			return 20;
		case WeaponButton.WeaponType.Warhead_Missile_Plasma:
			return 60;
		case WeaponButton.WeaponType.Warhead_Cannon_Photon:
			return 25;
		default:
			return 0;
		}
	}
}
