/*
 * Converts a weapon-icon enum value into its sprite name string. The enum declares 62 members, and
 * GetSpriteNameString has one case per member, each returning text identical to the member's name.
 * The two lists must be edited together: a member added to the enum but not to the switch maps to
 * an empty string. No state is kept, so the class holds only the nested enum and the static
 * method.
 */
using UnityEngine;

public class Atlas_WeaponIcons
{
	/// <summary>
	/// Members take the default underlying values 0 to 61 in declaration order, which here is
	/// alphabetical by name. Inserting a member mid-list renumbers every later one, so anything
	/// that stores these as integers, such as a serialized field, would then point at a different
	/// sprite.
	/// </summary>
	public enum SpriteNames
	{
		/// <summary>
		/// Being value 0, this is what default(SpriteNames) and an unassigned field hold, so code
		/// that never sets an icon resolves to this entry rather than to an empty name.
		/// </summary>
		PauseButton_Full,
		WeaponIcon_BG,
		WeaponIcon_BoosterAptitude,
		WeaponIcon_BoosterDamage,
		WeaponIcon_BoosterFortune,
		WeaponIcon_BoosterResistance,
		WeaponIcon_BoosterShield,
		WeaponIcon_BoosterTurret,
		WeaponIcon_CompoundEnhancer,
		/// <summary>
		/// Each _NoBG member sits right after its counterpart and maps to its own distinct string;
		/// the switch does no suffix handling, so both variants need their own cases.
		/// </summary>
		WeaponIcon_CompoundEnhancer_NoBG,
		WeaponIcon_CompoundEnhancer_Quad,
		WeaponIcon_CompoundEnhancer_Quad_NoBG,
		WeaponIcon_CompoundEnhancer_Quint,
		WeaponIcon_CompoundEnhancer_Quint_NoBG,
		WeaponIcon_CompoundEnhancer_Tri,
		WeaponIcon_CompoundEnhancer_Tri_NoBG,
		WeaponIcon_Damage,
		WeaponIcon_Damage_Cannon,
		WeaponIcon_Damage_Gunner,
		WeaponIcon_Damage_LaserCannon,
		WeaponIcon_Damage_Missile,
		WeaponIcon_Damage_PhotonCannon,
		WeaponIcon_Damage_PlasmaMissile,
		WeaponIcon_Damage_WaveBlade,
		WeaponIcon_Duration_LaserCannon,
		WeaponIcon_EnhancerPickup,
		WeaponIcon_Fire,
		WeaponIcon_ForceBlast,
		WeaponIcon_ForceField,
		WeaponIcon_GoldShield,
		WeaponIcon_Gravity,
		WeaponIcon_Gunner,
		WeaponIcon_HealthPack,
		WeaponIcon_HealthRegen,
		WeaponIcon_Homing,
		WeaponIcon_Homing_Cannon,
		WeaponIcon_Homing_Missile,
		WeaponIcon_Homing_PhotonCannon,
		WeaponIcon_Homing_PlasmaMissile,
		WeaponIcon_Homing_WaveBlade,
		WeaponIcon_InvincibilityShield,
		WeaponIcon_LaserCannon,
		WeaponIcon_LongBG,
		WeaponIcon_MissileSidewinder,
		WeaponIcon_Nuke,
		WeaponIcon_PhotonCannon,
		WeaponIcon_PlasmaMissile,
		WeaponIcon_ReflectionShield,
		WeaponIcon_Scale_WaveBlade,
		WeaponIcon_Shock,
		WeaponIcon_Speed_Cannon,
		WeaponIcon_Speed_Gunner,
		WeaponIcon_Speed_LaserCannon,
		WeaponIcon_Speed_Missile,
		WeaponIcon_Speed_PhotonCannon,
		WeaponIcon_Speed_PlasmaMissile,
		WeaponIcon_Speed_WaveBlade,
		WeaponIcon_SpiralBlast,
		WeaponIcon_Spread_LaserCannon,
		WeaponIcon_Steel,
		WeaponIcon_Tracking_Gunner,
		/// <summary>
		/// Last member, value 61; a member appended after it leaves all existing values unchanged.
		/// </summary>
		WeaponIcon_WaveBlade,
	}

	/// <summary>
	/// Returns the name text through an explicit switch instead of calling ToString on the enum.
	/// For every declared member the result equals what ToString would give, but an undefined value
	/// returns an empty string rather than its number written as digits.
	/// </summary>
	public static string GetSpriteNameString(SpriteNames enSpriteName)
	{
		switch (enSpriteName)
		{
			// Each case returns a string literal, so renaming a member does not change its text;
			// the literal has to be updated by hand to keep the two in step.
			case SpriteNames.PauseButton_Full: return "PauseButton_Full";
			case SpriteNames.WeaponIcon_BG: return "WeaponIcon_BG";
			case SpriteNames.WeaponIcon_BoosterAptitude: return "WeaponIcon_BoosterAptitude";
			case SpriteNames.WeaponIcon_BoosterDamage: return "WeaponIcon_BoosterDamage";
			case SpriteNames.WeaponIcon_BoosterFortune: return "WeaponIcon_BoosterFortune";
			case SpriteNames.WeaponIcon_BoosterResistance: return "WeaponIcon_BoosterResistance";
			case SpriteNames.WeaponIcon_BoosterShield: return "WeaponIcon_BoosterShield";
			case SpriteNames.WeaponIcon_BoosterTurret: return "WeaponIcon_BoosterTurret";
			case SpriteNames.WeaponIcon_CompoundEnhancer: return "WeaponIcon_CompoundEnhancer";
			case SpriteNames.WeaponIcon_CompoundEnhancer_NoBG: return "WeaponIcon_CompoundEnhancer_NoBG";
			case SpriteNames.WeaponIcon_CompoundEnhancer_Quad: return "WeaponIcon_CompoundEnhancer_Quad";
			case SpriteNames.WeaponIcon_CompoundEnhancer_Quad_NoBG: return "WeaponIcon_CompoundEnhancer_Quad_NoBG";
			case SpriteNames.WeaponIcon_CompoundEnhancer_Quint: return "WeaponIcon_CompoundEnhancer_Quint";
			case SpriteNames.WeaponIcon_CompoundEnhancer_Quint_NoBG: return "WeaponIcon_CompoundEnhancer_Quint_NoBG";
			case SpriteNames.WeaponIcon_CompoundEnhancer_Tri: return "WeaponIcon_CompoundEnhancer_Tri";
			case SpriteNames.WeaponIcon_CompoundEnhancer_Tri_NoBG: return "WeaponIcon_CompoundEnhancer_Tri_NoBG";
			case SpriteNames.WeaponIcon_Damage: return "WeaponIcon_Damage";
			case SpriteNames.WeaponIcon_Damage_Cannon: return "WeaponIcon_Damage_Cannon";
			case SpriteNames.WeaponIcon_Damage_Gunner: return "WeaponIcon_Damage_Gunner";
			case SpriteNames.WeaponIcon_Damage_LaserCannon: return "WeaponIcon_Damage_LaserCannon";
			case SpriteNames.WeaponIcon_Damage_Missile: return "WeaponIcon_Damage_Missile";
			case SpriteNames.WeaponIcon_Damage_PhotonCannon: return "WeaponIcon_Damage_PhotonCannon";
			case SpriteNames.WeaponIcon_Damage_PlasmaMissile: return "WeaponIcon_Damage_PlasmaMissile";
			case SpriteNames.WeaponIcon_Damage_WaveBlade: return "WeaponIcon_Damage_WaveBlade";
			case SpriteNames.WeaponIcon_Duration_LaserCannon: return "WeaponIcon_Duration_LaserCannon";
			case SpriteNames.WeaponIcon_EnhancerPickup: return "WeaponIcon_EnhancerPickup";
			case SpriteNames.WeaponIcon_Fire: return "WeaponIcon_Fire";
			case SpriteNames.WeaponIcon_ForceBlast: return "WeaponIcon_ForceBlast";
			case SpriteNames.WeaponIcon_ForceField: return "WeaponIcon_ForceField";
			case SpriteNames.WeaponIcon_GoldShield: return "WeaponIcon_GoldShield";
			case SpriteNames.WeaponIcon_Gravity: return "WeaponIcon_Gravity";
			case SpriteNames.WeaponIcon_Gunner: return "WeaponIcon_Gunner";
			case SpriteNames.WeaponIcon_HealthPack: return "WeaponIcon_HealthPack";
			case SpriteNames.WeaponIcon_HealthRegen: return "WeaponIcon_HealthRegen";
			// Homing and its weapon-specific forms are separate keys; nothing here derives one
			// from another, so every combination needs its own member and case.
			case SpriteNames.WeaponIcon_Homing: return "WeaponIcon_Homing";
			case SpriteNames.WeaponIcon_Homing_Cannon: return "WeaponIcon_Homing_Cannon";
			case SpriteNames.WeaponIcon_Homing_Missile: return "WeaponIcon_Homing_Missile";
			case SpriteNames.WeaponIcon_Homing_PhotonCannon: return "WeaponIcon_Homing_PhotonCannon";
			case SpriteNames.WeaponIcon_Homing_PlasmaMissile: return "WeaponIcon_Homing_PlasmaMissile";
			case SpriteNames.WeaponIcon_Homing_WaveBlade: return "WeaponIcon_Homing_WaveBlade";
			case SpriteNames.WeaponIcon_InvincibilityShield: return "WeaponIcon_InvincibilityShield";
			case SpriteNames.WeaponIcon_LaserCannon: return "WeaponIcon_LaserCannon";
			case SpriteNames.WeaponIcon_LongBG: return "WeaponIcon_LongBG";
			case SpriteNames.WeaponIcon_MissileSidewinder: return "WeaponIcon_MissileSidewinder";
			case SpriteNames.WeaponIcon_Nuke: return "WeaponIcon_Nuke";
			case SpriteNames.WeaponIcon_PhotonCannon: return "WeaponIcon_PhotonCannon";
			case SpriteNames.WeaponIcon_PlasmaMissile: return "WeaponIcon_PlasmaMissile";
			case SpriteNames.WeaponIcon_ReflectionShield: return "WeaponIcon_ReflectionShield";
			case SpriteNames.WeaponIcon_Scale_WaveBlade: return "WeaponIcon_Scale_WaveBlade";
			case SpriteNames.WeaponIcon_Shock: return "WeaponIcon_Shock";
			case SpriteNames.WeaponIcon_Speed_Cannon: return "WeaponIcon_Speed_Cannon";
			case SpriteNames.WeaponIcon_Speed_Gunner: return "WeaponIcon_Speed_Gunner";
			case SpriteNames.WeaponIcon_Speed_LaserCannon: return "WeaponIcon_Speed_LaserCannon";
			case SpriteNames.WeaponIcon_Speed_Missile: return "WeaponIcon_Speed_Missile";
			case SpriteNames.WeaponIcon_Speed_PhotonCannon: return "WeaponIcon_Speed_PhotonCannon";
			case SpriteNames.WeaponIcon_Speed_PlasmaMissile: return "WeaponIcon_Speed_PlasmaMissile";
			case SpriteNames.WeaponIcon_Speed_WaveBlade: return "WeaponIcon_Speed_WaveBlade";
			case SpriteNames.WeaponIcon_SpiralBlast: return "WeaponIcon_SpiralBlast";
			case SpriteNames.WeaponIcon_Spread_LaserCannon: return "WeaponIcon_Spread_LaserCannon";
			case SpriteNames.WeaponIcon_Steel: return "WeaponIcon_Steel";
			case SpriteNames.WeaponIcon_Tracking_Gunner: return "WeaponIcon_Tracking_Gunner";
			case SpriteNames.WeaponIcon_WaveBlade: return "WeaponIcon_WaveBlade";
			// Reached for any integer cast to SpriteNames outside 0 to 61, such as (SpriteNames)62
			// or (SpriteNames)(-1), and for a member added to the enum without a case; callers get
			// string.Empty, not an exception.
			default: return string.Empty;
		}
	}
}//end Atlas_WeaponIcons
