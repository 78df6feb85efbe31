// The combat part of the "GlobalMission" scene: the shared particle emitters, the pickups with
// their pool, the thumbstick, the weapon mounts the ship lacks, and the placeholder prefabs the
// player's ship, its shield and the bosses instantiate (shots, missiles, gunner shots, corkscrew
// missiles, effect emitters, the reflection beam, the boss explosion). The mission scene calls
// AddTo after building the ship and the boss list; AddTo sets these on them whatever they held.
using UnityEngine;

public static class CombatKit
{
	public static void AddTo(GameObject root)
	{
		GameObject particles = Kit.Obj("ParticleSpawnManager", root);
		ParticleSpawnManager psm = Kit.Add<ParticleSpawnManager>(particles);
		psm.m_EmitterPrefabs = new ParticleEmitter[] { null, Emitter("SmallExplosion") };
		psm.m_HTSpriteSheetEmitterPrefabs = new ParticleEmitter[] { null, Emitter("HTExplosion") };

		GameObject pickups = Kit.Obj("PickupManager", root);
		PickupManager pm = Kit.Add<PickupManager>(pickups);
		pm.m_TotalPerType = 8;
		pm.m_PickupPrefabs = new Pickup[(int)Pickup.PickupType.Length];
		for (int i = 0; i < pm.m_PickupPrefabs.Length; i++)
			pm.m_PickupPrefabs[i] = PickupPrefab((Pickup.PickupType)i);

		// the ship's pools, effects and shield, and the bosses' explosion (wherever the scene put them)
		PlayerShip ship = (PlayerShip)Object.FindObjectOfType(typeof(PlayerShip));
		if (ship != null)
		{
			ship.m_ProjectilePrefab = Shot("CannonShot", 0f);
			ship.m_TotalProjectiles = 40;
			ship.m_MissileProjectilePrefab = Shot("Missile", 3f);
			ship.m_TotalMissiles = 12;
			ship.m_GunnerProjectilePrefab = Shot("GunnerShot", 0f);
			ship.m_TotalGunnerProjectiles = 20;
			ship.m_WeaponButtonPressPrefab = Emitter("WeaponButtonPress");
			ship.m_NukePrefab = Emitter("NukeBlastRing");
			ship.m_ForceBlastPrefab = Emitter("ForceBlastRing");
			ship.m_SpiralFireBlastPrefab = SpiralBlast("SpiralFireBlast");
			ship.m_SpiralIceBlastPrefab = SpiralBlast("SpiralIceBlast");
			if (ship.m_MovementStick == null) ship.m_MovementStick = Stick(root);
			Mounts(ship);
			if (ship.m_Shield == null) ship.m_Shield = Kit.Obj("Shield", ship.gameObject);
			Shield(ship.m_Shield);
		}

		EnemyList enemies = (EnemyList)Object.FindObjectOfType(typeof(EnemyList));
		if (enemies != null && enemies.m_BossManagers != null)
			foreach (BossManager manager in enemies.m_BossManagers)
				if (manager != null && manager.m_EnemyBossShipPrefab != null)
					Explosion(manager.m_EnemyBossShipPrefab.gameObject);
	}

	// The explosion chain a boss plays when it dies (added once).
	static void Explosion(GameObject boss)
	{
		if (boss.GetComponentInChildren<MeshExplosionSequence>() == null)
			Kit.Add<MeshExplosionSequence>(boss).m_Interval = 0.1f;
	}

	/// <summary>The layer of that name, naming a free one if the scene has not named it yet.</summary>
	public static int Layer(string name)
	{
		int layer = LayerMask.NameToLayer(name);
		if (layer >= 0) return layer;
		for (layer = 8; LayerMask.LayerToName(layer) != ""; layer++) { }
		LayerMask.SetName(layer, name);
		return layer;
	}

	// Every cannon/missile mount the ship lacks (each fires at its own shot counts) and the three laser mounts.
	static void Mounts(PlayerShip ship)
	{
		System.Collections.Generic.List<WeaponMount> mounts = new System.Collections.Generic.List<WeaponMount>();
		if (ship.m_WeaponMounts != null) mounts.AddRange(ship.m_WeaponMounts);
		float[] x = { 1, 0, 0, -1, 0, 0, 0, 0.2f, 0.5f, 0.5f, -0.8f, 0 };
		float[] y = { 0, 0.4f, -0.4f, 0, 0, 0, 0.5f, 0, 0.3f, -0.3f, 0, 0 };
		for (int i = 0; i < (int)WeaponMount.WeaponMountType.Length; i++)
		{
			WeaponMount.WeaponMountType type = (WeaponMount.WeaponMountType)i;
			if (type == WeaponMount.WeaponMountType.GunnerTop || type == WeaponMount.WeaponMountType.GunnerBottom || mounts.Exists(m => m.m_WeaponMountType == type)) continue;
			WeaponMount mount = Kit.Add<WeaponMount>(Kit.Obj(type + "Mount", ship.gameObject, x[i], y[i]));
			mount.m_WeaponMountType = type;
			mounts.Add(mount);
		}
		ship.m_WeaponMounts = mounts.ToArray();
		if (ship.GetComponentInChildren<WeaponMount_Lasers>() != null) return;
		for (int i = 0; i < (int)WeaponMount_Lasers.WeaponMount_LaserType.Length; i++)
		{
			// a laser beams along its forward axis: turned to face +x
			GameObject go = Kit.Obj("Laser" + (WeaponMount_Lasers.WeaponMount_LaserType)i, ship.gameObject, 1, 0.3f * (i == 1 ? 1 : i == 2 ? -1 : 0));
			go.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
			WeaponMount_Lasers mount = Kit.Add<WeaponMount_Lasers>(go);
			mount.m_WeaponMount_LaserType = (WeaponMount_Lasers.WeaponMount_LaserType)i;
			mount.m_LaserBeam = Beam(Kit.Obj("LaserBeam", go));
		}
	}

	// A laser beam hitting the enemies' layers.
	static LaserBeam Beam(GameObject go)
	{
		Kit.Add<LineRenderer>(go).SetVertexCount(2);
		Kit.Add<AudioSource>(go);
		LaserBeam laser = Kit.Add<LaserBeam>(go);
		laser.m_MaxBeamDistance = 30f;
		laser.m_HitLayers = new string[] { "Enemy", "EnemyBoss", "EnemyWeaponShootable", "Environment" };
		foreach (string layer in laser.m_HitLayers) Layer(layer);
		return laser;
	}

	// The on-screen stick of the thumbstick steering style, lower left (the ship shows it in that style only).
	static Thumbstick3D Stick(GameObject root)
	{
		GameObject go = Kit.Obj("Thumbstick", root, -10.5f, -6.5f);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(4, 4, 1);
		Thumbstick3D stick = Kit.Add<Thumbstick3D>(go);
		stick.m_CameraTag = "MainCamera";
		stick.m_ThumbstickCenter = Kit.Obj("ThumbstickCenter", go).transform;
		return stick;
	}

	static ParticleEmitter Emitter(string name)
	{
		ParticleEmitter e = Kit.Add<ParticleEmitter>(Kit.Prefab(name));
		e.emit = false;
		return e;
	}

	static SpriteBase Sprite(GameObject go, string layer, int health, int damage, float radius)
	{
		go.layer = Layer(layer);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(2 * radius, 2 * radius, 1);
		Kit.Add<SphereCollider>(go).radius = radius;
		SpriteBase sprite = Kit.Add<SpriteBase>(go);
		sprite.m_MaxHealth = health;
		sprite.m_Damage = damage;
		sprite.m_DetonationEmitter1 = ParticleSpawnManager.Emitters.SmallExplosion;
		return sprite;
	}

	// A player shot; a homing range above 0 adds the homing trigger (a child tagged HomingCollider).
	static UniversalProjectile Shot(string name, float homingRange)
	{
		GameObject go = Kit.Prefab(name);
		Sprite(go, "PlayerWeapon", 1, 10, 0.15f);
		Projectile projectile = Kit.Add<Projectile>(go);
		UniversalProjectile shot = Kit.Add<UniversalProjectile>(go);
		shot.m_Projectile = projectile;
		shot.m_BaseHomingRange = homingRange;
		if (homingRange > 0)
		{
			GameObject homing = Kit.Obj("Homing", go);
			homing.m_Tag = "HomingCollider";
			homing.layer = go.layer;
			Kit.Add<SphereCollider>(homing).radius = homingRange;
			Kit.Add<HomingProjectile>(homing).m_Projectile = projectile;
		}
		return shot;
	}

	static ProjectileManager SpiralBlast(string name)
	{
		GameObject shot = Kit.Prefab(name + "Missile");
		SpriteBase sprite = Sprite(shot, "PlayerWeapon", 1, 40, 0.15f);
		sprite.m_FaceSpawnDirection = true;
		Projectile projectile = Kit.Add<Projectile>(shot);
		ProjectileManager manager = Kit.Add<ProjectileManager>(Kit.Prefab(name));
		manager.m_ProjectilePrefab = projectile;
		manager.m_TotalWeapons = 8;
		manager.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		return manager;
	}

	static Pickup PickupPrefab(Pickup.PickupType type)
	{
		GameObject go = Kit.Prefab("Pickup_" + type);
		Sprite(go, "Pickup", 1, 0, 0.3f).m_DetonationEmitter1 = ParticleSpawnManager.Emitters.None;
		Pickup pickup = Kit.Add<Pickup>(go);
		pickup.m_PickupType = type;
		return pickup;
	}

	// The shield object: layer ForceField, a trigger around the ship, a ForceField with its reflection beam.
	static void Shield(GameObject shield)
	{
		shield.layer = Layer("ForceField");
		if (shield.GetComponent<MeshRenderer>() == null) Kit.Add<MeshRenderer>(shield);
		shield.GetComponent<MeshRenderer>().m_Size = new Vector3(2.4f, 2.4f, 1);
		if (shield.GetComponent<SphereCollider>() == null) Kit.Add<SphereCollider>(shield);
		shield.GetComponent<SphereCollider>().radius = 1.2f;
		ForceField field = shield.GetComponentInChildren<ForceField>() ?? Kit.Add<ForceField>(shield);

		LaserBeam laser = Beam(Kit.Prefab("ReflectedLaserBeam"));
		laser.m_DirectionType = LaserBeam.DirectionType.Manual;
		field.m_ReflectedLaserBeamPrefab = laser;
	}
}
