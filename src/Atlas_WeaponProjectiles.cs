/*
 * Names eighteen sprites as enum members numbered 0 to 17 in declaration order; no string lookup
 * method is declared here, so callers needing the text must derive it another way.
 */
using UnityEngine;

public class Atlas_WeaponProjectiles
{
	public enum SpriteNames
	{
		Enemy_FireBullet,
		Enemy_PlasmaBullet,
		FireBall1,
		Laser_Photon_Blue,
		Laser_Photon_Green,
		Laser_Photon_Red,
		Plasma_Blue,
		Plasma_Green,
		Plasma_Red,
		WeaponParticles,
		WeaponParticles_Fire,
		WeaponParticles_GunnerCannon,
		WeaponParticles_Ice,
		WeaponParticles_MissileStandard,
		WeaponParticles_Shock,
		WeaponParticles_Steel,
		WeaponParticles_UniversalProjectile_Fire,
		WeaponParticles_UniversalProjectile_WaveBlade,
	}
}//end Atlas_WeaponProjectiles
