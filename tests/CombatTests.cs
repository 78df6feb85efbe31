// In the mission: steering, cannons and kills, missiles, weapon-button items, gunners,
// pickups, the boss; then the rules these rest on (damage through shields and armour, pickup
// effects, weapon stock and attributes, experience and levels).
using System;
using System.IO;
using UnityEngine;
using Xunit;
using WT = WeaponButton.WeaponType;

/// <summary>
/// The tests drive the game as a player would, through PlayerSession commands ("wait", "click",
/// "mouse", "tilt"), then read or set the game's static state directly (LevelManager.mPlayerInfo
/// and mSceneInfo, PlayerShip.mSelf, the sprite pool). Because they write those statics, each test
/// begins with Mission() and relies on the assembly running tests one at a time.
/// </summary>
public class CombatTests
{
	// ---- the player in a mission ----

	static PlayerSession Mission(MissionMap.Missions mission = MissionMap.Missions.Mission4, PlayerShip.ControlStyle style = PlayerShip.ControlStyle.Swipe)
	{
		// A new temporary folder per call, so files the player keeps in its data folder, such as
		// the prefs and the device id, never carry over from another test.
		string data = Path.Combine(Path.GetTempPath(), "combat-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// The prefs file exists before the session starts, so the chosen control style is already
		// saved when the game reads it; the key's "Pilot" suffix matches the profile set on the
		// next line.
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "i\tControlStyle_Pilot\t" + (int)style + "\n");
		// These statics choose profile, save slot, difficulty and mission before the session is
		// built, so that "click Play" launches the mission asked for.
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		MissionSpawnManager.mCurrentMission = mission;
		MissionMap.mSelectedMission = mission;
		SpriteBase.ResetStatic();   // a fresh program: no sprites of the last test's mission
		PlayerSession session = new PlayerSession(data, new StringWriter(), "GlobalMission");
		// The assertion below requires the Playing state after this sequence; if the menus take
		// longer, the assertion fails here rather than in the test.
		session.Do("wait 3");
		session.Do("click Play");
		session.Do("wait 1.5");
		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);
		return session;
	}

	static PlayerShip Ship { get { return PlayerShip.mSelf; } }

	// An enemy of the scene's pool, out at (x, y) and holding still.
	static SpriteBase Enemy(float x, float y)
	{
		// Picks a pooled enemy ship that is free (m_Available true); the tests read m_Available
		// true after a kill as "back in the pool". With no free enemy, Find returns null and the
		// next line throws.
		SpriteBase enemy = Array.Find(SpriteBase.mAllSprites, s => s.m_LayerName == "Enemy" && s.m_Available && s.GetComponent<EnemyShip>() != null);
		enemy.m_Transform.position = new Vector3(x, y, 0);
		enemy.Spawn();
		// A zero direction keeps it where it was placed, so whether it is hit depends only on that
		// position.
		enemy.SetDirection(Vector3.zero);
		return enemy;
	}

	/// <summary>
	/// Mouse commands take screen pixels, so world positions are projected through the main camera
	/// first.
	/// </summary>
	static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	static void Mouse(PlayerSession s, Vector3 screen, string state) { s.Do("mouse " + screen.x + " " + screen.y + " " + state); }

	// Holds the mouse on the ship (swipe steering: the ship keeps still and fires).
	static void HoldFire(PlayerSession s, float seconds)
	{
		// Both press and release re-read the ship's position, so the release lands on the ship
		// even if it moved.
		Mouse(s, Screen(Ship.m_Transform.position), "down");
		s.Do("wait " + seconds);
		Mouse(s, Screen(Ship.m_Transform.position), "up");
	}

	// Taps the item's weapon button.
	static void Press(PlayerSession s, WT type)
	{
		// mWeaponButtons is indexed by the weapon type's int value; the tap goes to the centre of
		// the button's rendered bounds.
		Vector3 p = Screen(WeaponButton.mWeaponButtons[(int)type].m_MeshRenderer.bounds.center);
		Mouse(s, p, "down");
		// At 1/30 s per frame, each 0.1 s wait gives three frames for the press and then the
		// release to register.
		s.Do("wait 0.1");
		Mouse(s, p, "up");
		s.Do("wait 0.1");
	}

	static void Equip(WT type, int count)
	{
		// Writes the count into the current weapon set's row; UpdateWeaponMods must follow,
		// because the tests read mounts and projectile damage straight after.
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)type] = count;
		LevelManager.UpdateWeaponMods();
	}

	[Theory]
	[InlineData(PlayerShip.ControlStyle.Swipe)]
	[InlineData(PlayerShip.ControlStyle.Touch)]
	[InlineData(PlayerShip.ControlStyle.Thumbstick)]
	[InlineData(PlayerShip.ControlStyle.Accelerometer)]
	public void SteerTheShipItStaysOnScreen(PlayerShip.ControlStyle style)
	{
		// Every style pushes right: the far point is 2000 px right of the ship, well past the 1024
		// px screen width.
		PlayerSession s = Mission(MissionMap.Missions.Mission4, style);
		Vector3 start = Ship.m_Transform.position;
		Vector3 far = Screen(start) + new Vector3(2000, 0, 0);
		switch (style)
		{
			case PlayerShip.ControlStyle.Swipe:
				// The second "down" at a new point acts as the drag that started on the ship.
				Mouse(s, Screen(start), "down");
				Mouse(s, far, "down");
				break;
			case PlayerShip.ControlStyle.Touch:
				Mouse(s, far, "down");
				break;
			case PlayerShip.ControlStyle.Thumbstick:
				// The thumbstick is pressed 40 px right of its centre, pushing it right.
				Mouse(s, Screen(Ship.m_MovementStick.transform.position) + new Vector3(40, 0, 0), "down");
				break;
			case PlayerShip.ControlStyle.Accelerometer:
				// This style gets a tilt reading instead of touches.
				s.Do("tilt 0 0.2 -0.98");
				break;
		}
		s.Do("wait 1");
		// After 1 s (30 frames) the ship must be more than one world unit right of where it began,
		// and firing must be on whatever the style.
		Assert.True(Ship.m_Transform.position.x > start.x + 1, style + " moved to " + Ship.m_Transform.position);
		Assert.True(Ship.m_IsPlayerFiring);
		// Ten more seconds of the same push must leave the ship inside the 1024 x 768 screen.
		s.Do("wait 10");
		Vector3 end = Screen(Ship.m_Transform.position);
		Assert.InRange(end.x, 0, UnityEngine.Screen.width);
		Assert.InRange(end.y, 0, UnityEngine.Screen.height);
	}

	[Fact]
	public void CannonsKillForPointsAndExperienceAndALevelUpNukes()
	{
		PlayerSession s = Mission();
		// One point short of the next level, so the target's kill levels the player up.
		LevelManager.mPlayerInfo.m_ExperienceThisLevel = LevelManager.mPlayerInfo.m_ExperienceToNextLevel - 1;
		SpriteBase target = Enemy(Ship.m_Transform.position.x + 5, Ship.m_Transform.position.y);
		SpriteBase bystander = Enemy(5, 6);
		int points = target.m_Points;
		HoldFire(s, 3);
		Assert.True(target.m_Available);
		Assert.Equal(1 + (bystander.m_Available ? 1 : 0), LevelManager.mSceneInfo.m_EnemiesKilled);
		Assert.True(LevelManager.mSceneInfo.m_Score >= points);
		// Level 2 with a next threshold of 150, i.e. the starting 100 times 1.5.
		Assert.Equal(2, LevelManager.mPlayerInfo.m_Level);
		Assert.Equal(150, LevelManager.mPlayerInfo.m_ExperienceToNextLevel);
		Assert.True(bystander.m_Available, "the level-up nuke destroyed the other enemy");
	}

	[Fact]
	public void MissilesFireAndHome()
	{
		PlayerSession s = Mission();
		Equip(WT.Warhead_Missile_Standard, 1);
		// Placed 2.5 units above the ship's line, so a shot fired straight ahead would miss it.
		SpriteBase target = Enemy(Ship.m_Transform.position.x + 7, Ship.m_Transform.position.y + 2.5f);
		HoldFire(s, 4);
		Assert.True(target.m_Available, "the missile turned onto the enemy off its line");
		Assert.Equal(1, LevelManager.mSceneInfo.m_EnemiesKilled);
	}

	// Two laser sets arm the side mounts; each spread enhancer turns each of them 2.5 degrees
	// further from the pose the scene gives it (facing +x).
	[Fact]
	public void LaserSetsArmTheMountsAndTheSpreadTiltsTheSideBeams()
	{
		Mission();
		// A control value: the expected 5 degrees is 2 laser spread enhancers times 2.5, with no
		// share from these three.
		Equip(WT.Enhancer_Missile_Damage, 3);   // a missile upgrade: no laser stat reads it
		Equip(WT.Enhancer_Laser_Spread, 2);
		Equip(WT.Warhead_Cannon_Laser, 2);
		WeaponMount_Lasers[] lasers = WeaponMount_Lasers.mWeaponMount_Lasers;
		Assert.False(lasers[(int)WeaponMount_Lasers.WeaponMount_LaserType.Front].enabled);
		WeaponMount_Lasers top = lasers[(int)WeaponMount_Lasers.WeaponMount_LaserType.TopSide];
		Assert.True(top.enabled);
		// With one decimal of precision, the angle from the scene's pose must round to 5.0.
		Assert.Equal(5, Quaternion.Angle(Quaternion.Euler(new Vector3(0, 90, 0)), top.transform.localRotation), 1);
	}

	[Theory]
	[InlineData(WT.Useable_Nuke)]
	[InlineData(WT.Useable_HealthPack)]
	[InlineData(WT.Useable_ArmorShield)]
	[InlineData(WT.Useable_ReflectionShield)]
	[InlineData(WT.Useable_InvincibilityShield)]
	[InlineData(WT.Special_GoldShield)]
	[InlineData(WT.Useable_Gunner)]
	[InlineData(WT.Useable_CorkscrewMissile)]
	public void WeaponButtonItemWorksAndStockGoesDown(WT type)
	{
		PlayerSession s = Mission();
		WeaponButton.IncrementWeapon(type, 2);
		if (type == WT.Special_GoldShield) Equip(type, 1);
		SpriteBase enemy = Enemy(6, 5);
		// Health at 5 makes a health pack's refill to CombinedMaxHealth visible.
		Ship.m_SpriteBase.m_Health = 5;
		int launched = 0;
		// Counts every SpiralFireBlast sprite that spawns; one corkscrew press must launch 8.
		foreach (SpriteBase x in SpriteBase.mAllSprites)
			if (x.name.StartsWith("SpiralFireBlast")) x.OnSpriteSpawn += sender => launched++;
		s.Do("wait 0.6");
		Press(s, type);
		Assert.Equal(type == WT.Special_GoldShield ? 2 : 1, LevelManager.mPlayerInfo.m_WeaponItems[(int)type]);
		switch (type)
		{
			case WT.Useable_Nuke: Assert.True(enemy.m_Available); break;
			case WT.Useable_HealthPack: Assert.Equal(Ship.CombinedMaxHealth, Ship.m_SpriteBase.m_Health); break;
			case WT.Useable_ArmorShield: Assert.Equal(ForceField.ShieldType.Armor, Ship.m_ShieldComponent.m_ShieldType); break;
			case WT.Useable_ReflectionShield: Assert.Equal(ForceField.ShieldType.Reflection, Ship.m_ShieldComponent.m_ShieldType); break;
			case WT.Useable_InvincibilityShield: Assert.Equal(ForceField.ShieldType.Invincibility, Ship.m_ShieldComponent.m_ShieldType); break;
			case WT.Special_GoldShield: Assert.True(Ship.m_GoldShieldEnabled); break;
			case WT.Useable_Gunner: Assert.Equal(2, PlayerShipGunner.ActiveGunners); break;
			case WT.Useable_CorkscrewMissile: Assert.Equal(8, launched); break;
		}
		// For the shield items, the shield object must be active and the sprite must report the
		// player shield on; the other four items make no shield.
		if (type != WT.Useable_Nuke && type != WT.Useable_HealthPack && type != WT.Useable_CorkscrewMissile && type != WT.Useable_Gunner)
			Assert.True(Ship.m_Shield.activeSelf && Ship.m_SpriteBase.IsPlayerShieldEnabled);
	}

	[Fact]
	public void GunnersTurnToTheNearestEnemyAndFireUntilTheyTimeOut()
	{
		PlayerSession s = Mission();
		WeaponButton.IncrementWeapon(WT.Useable_Gunner, 1);
		s.Do("wait 0.6");
		Press(s, WT.Useable_Gunner);
		// up and ahead, so neither gunner's line of fire crosses the ship
		SpriteBase enemy = Enemy(Ship.m_Transform.position.x + 7, 4);
		// Health so high that the gunners' shots lower it without killing it during the waits.
		enemy.m_MaxHealth = enemy.m_Health = 10000;
		int shots = LevelManager.mSceneInfo.m_ShotsFired;
		s.Do("wait 2");
		PlayerShipGunner gunner = PlayerShipGunner.mPlayerShipGunners[0];
		Assert.Same(enemy, gunner.m_Target);
		// The first gunner, aimed up and ahead at the enemy, must face between 20 and 40 degrees.
		Assert.InRange(gunner.transform.eulerAngles.z, 20, 40);
		Assert.True(LevelManager.mSceneInfo.m_ShotsFired > shots);
		Assert.True(enemy.m_Health < 10000);
		// Waits the full gunner timeout plus 2.5 s of margin; by then no gunner may be active.
		s.Do("wait " + (Ship.GunnerTotalTimeout + 2.5f));
		Assert.Equal(0, PlayerShipGunner.ActiveGunners);
	}

	[Fact]
	public void PickupDroppedByAKillIsCollectedAndApplied()
	{
		PlayerSession s = Mission();
		SpriteBase enemy = Enemy(Ship.m_Transform.position.x + 5, Ship.m_Transform.position.y);
		enemy.m_ForceCrateDrop = true;
		int items = 0;
		// The total is taken before the nuke is added; the nuke is then spent, so the only net
		// change left is the crate's item, giving items + 1.
		foreach (int n in LevelManager.mPlayerInfo.m_WeaponItems) items += n;
		WeaponButton.IncrementWeapon(WT.Useable_Nuke, 1);
		s.Do("wait 0.6");
		Press(s, WT.Useable_Nuke);
		Assert.True(enemy.m_Available);
		// A Pickup-layer sprite that is not available is one in play, here the dropped crate.
		SpriteBase crate = Array.Find(SpriteBase.mAllSprites, x => x.m_LayerName == "Pickup" && !x.m_Available);
		Assert.NotNull(crate);
		// it drifts on to the ship
		s.Do("wait 4");
		Assert.True(crate.m_Available);
		Assert.Equal(1, LevelManager.mSceneInfo.m_PickupsCollected);
		int after = 0;
		foreach (int n in LevelManager.mPlayerInfo.m_WeaponItems) after += n;
		Assert.Equal(items + 1, after);
	}

	[Fact]
	public void BossIsImmuneWhileItsPartsLive_ThenTakesDamage_ItsHealthBarFallsAndItExplodes()
	{
		PlayerSession s = Mission(MissionMap.Missions.Mission6);
		s.Do("wait 4");
		BossManager bosses = LevelManager.mSelf.m_BossManager;
		EnemyBossShip boss = bosses.m_EnemyBossShips[0];
		Assert.True(boss.gameObject.activeInHierarchy);
		Assert.Equal(1f, bosses.TotalCurrentBossHealthPercentage);
		SpriteBase sprite = boss.GetComponent<SpriteBase>();
		// The ship is moved to the boss's height so shots fired straight ahead reach it.
		Ship.m_Transform.position = new Vector3(Ship.m_Transform.position.x, sprite.m_Transform.position.y, 0);
		Equip(WT.Warhead_Cannon_Standard, 5);
		// immune while a part of it lives; the parts die to the shots
		Assert.Equal(2, boss.ActiveChildren);
		Mouse(s, Screen(Ship.m_Transform.position), "down");
		// Up to 50 steps of 0.2 s (10 s) of fire; at each step the boss must still be at full
		// health while a part lives.
		for (int i = 0; i < 50 && boss.ActiveChildren > 0; i++)
		{
			Assert.Equal(sprite.m_MaxHealth, sprite.m_Health);
			s.Do("wait 0.2");
		}
		Assert.Equal(0, boss.ActiveChildren);
		// Three more seconds of fire with the parts gone must leave the boss between 1% and 99% of
		// its health and shrink the HUD meter below full scale.
		s.Do("wait 3");
		Mouse(s, Screen(Ship.m_Transform.position), "up");
		Assert.True(sprite.m_Health < sprite.m_MaxHealth);
		Assert.InRange(bosses.TotalCurrentBossHealthPercentage, 0.01f, 0.99f);
		Assert.True(PlayerHUD3D.mSelf.m_BossHealthMeter.transform.localScale.x < 1f);
		// the last hit
		sprite.m_Health = 1;
		Mouse(s, Screen(Ship.m_Transform.position), "down");
		s.Do("wait 1");
		Assert.True(sprite.m_Detonating, "the killing shot set off its explosion sequence");
		s.Do("wait 3");
		Assert.True(sprite.m_Available, "the explosion sequence ended in the boss's kill");
	}

	// ---- the rules these rest on ----

	// A hit of 12 on the ship (armour 5, health 30, gold 8) by an enemy shot or a ramming enemy,
	// under each shield.
	[Theory]
	[InlineData(null, "EnemyWeapon", 0, 23, 8)]
	[InlineData(ForceField.ShieldType.Armor, "EnemyWeapon", 5, 30, 8)]
	[InlineData(ForceField.ShieldType.Armor, "Enemy", 0, 23, 8)]
	[InlineData(ForceField.ShieldType.Reflection, "EnemyWeapon", 5, 30, 8)]
	[InlineData(ForceField.ShieldType.Invincibility, "Enemy", 5, 30, 8)]
	[InlineData(ForceField.ShieldType.Gold, "EnemyWeapon", 1, 30, 0)]
	public void DamageGoesThroughShieldsThenArmourThenHealth(ForceField.ShieldType? shield, string layer, int armor, int health, int gold)
	{
		// Rows traced: no shield, armour 5 absorbs 5 of 12 and health drops 30 to 23; gold shield,
		// gold 8 absorbs 8 to 0, then armour takes the remaining 4 (5 to 1) and health stays 30;
		// armour shield stops a shot but not a ramming enemy.
		PlayerSession s = Mission();
		s.Do("wait 0.5");
		Ship.m_Armor = 5;
		Ship.m_SpriteBase.m_Health = 30;
		LevelManager.mPlayerInfo.m_Gold = 8;
		if (shield != null) Ship.EnableShield(LevelManager.mSceneInfo.m_Time, shield.Value);
		// For "Enemy" an enemy ship is taken, for "EnemyWeapon" a projectile sprite.
		SpriteBase attacker = Array.Find(SpriteBase.mAllSprites, x => x.m_LayerName == layer && x.m_Available && (layer == "Enemy" ? x.GetComponent<EnemyShip>() != null : x.m_ProjectileInstance != null));
		attacker.m_Transform.position = Ship.m_Transform.position + new Vector3(3, 0, 0);
		attacker.Spawn();
		attacker.m_Damage = 12;
		attacker.SetDirection(new Vector3(-0.1f, 0, 0));
		// Its guns are off so the single hit of 12 is the only damage.
		foreach (EnemyPrimaryWeaponController gun in attacker.GetComponentsInChildren<EnemyPrimaryWeaponController>()) gun.enabled = false;
		s.Do("wait 1");
		Assert.Equal(armor, Ship.m_Armor);
		Assert.Equal(health, Ship.m_SpriteBase.m_Health);
		Assert.Equal(gold, LevelManager.mPlayerInfo.m_Gold);
		if (shield == ForceField.ShieldType.Reflection)
			Assert.True(attacker.m_DeflectedByPlayer && attacker.Direction.x > 0, "sent back as the player's shot");
		// Armour, reflection and invincibility leave the player shield flag on; the gold shield
		// and no shield leave it off.
		Assert.Equal(shield != null && shield != ForceField.ShieldType.Gold, Ship.m_SpriteBase.IsPlayerShieldEnabled);
	}

	[Fact]
	public void ReflectionShieldCastsAnEnemyBeamBack()
	{
		PlayerSession s = Mission();
		s.Do("wait 0.5");
		Ship.EnableShield(LevelManager.mSceneInfo.m_Time, ForceField.ShieldType.Reflection);
		SpriteBase enemy = Enemy(Ship.m_Transform.position.x + 5, Ship.m_Transform.position.y);
		foreach (EnemyPrimaryWeaponController gun in enemy.GetComponentsInChildren<EnemyPrimaryWeaponController>()) gun.enabled = false;
		// High health so the reflected beam's damage shows without a kill.
		int health = enemy.m_Health = 1000;
		// an enemy beam from further along the same line, hitting only the ship
		GameObject go = Kit.Obj("EnemyLaser", null, Ship.m_Transform.position.x + 8, Ship.m_Transform.position.y);
		Kit.Add<LineRenderer>(go).SetVertexCount(2);
		Kit.Add<AudioSource>(go);
		LaserBeam beam = Kit.Add<LaserBeam>(go);
		// Hitting only the Player layer keeps the beam off the enemy on its way;
		// ComputeHitLayerMask must follow any change to m_HitLayers.
		beam.m_HitLayers = new[] { "Player" };
		beam.ComputeHitLayerMask();
		beam.m_DirectionType = LaserBeam.DirectionType.Manual;
		beam.SetDirection(new Vector3(-1, 0, 0));
		s.Do("wait 0.1");
		beam.FireConstant();
		s.Do("wait 1");
		// The ship is unhurt while the enemy behind it loses health, so the beam was sent back.
		Assert.Equal(30, Ship.m_SpriteBase.m_Health);
		Assert.True(enemy.m_Health < health);
	}

	// A pickup that reaches the ship adds to its item's stock (the gold bar to the gold).
	[Theory]
	[InlineData(Pickup.PickupType.Health, WT.Useable_HealthPack)]
	[InlineData(Pickup.PickupType.ArmorShield, WT.Useable_ArmorShield)]
	[InlineData(Pickup.PickupType.ReflectionShield, WT.Useable_ReflectionShield)]
	[InlineData(Pickup.PickupType.InvincibilityShield, WT.Useable_InvincibilityShield)]
	[InlineData(Pickup.PickupType.Nuke, WT.Useable_Nuke)]
	[InlineData(Pickup.PickupType.GoldShield, WT.Special_GoldShield)]
	[InlineData(Pickup.PickupType.SpiralBlast, WT.Useable_CorkscrewMissile)]
	[InlineData(Pickup.PickupType.Turret, WT.Useable_Gunner)]
	[InlineData(Pickup.PickupType.GoldBar, WT.LastEnum)]
	public void PickupAddsToItsStock(Pickup.PickupType pickup, WT item)
	{
		PlayerSession s = Mission();
		int gold = LevelManager.mPlayerInfo.m_Gold;
		// Spawned 2 units ahead of the ship, which it reaches within the 2 s wait.
		PickupManager.ForceSpawnPickup(pickup, Ship.m_Transform.position + new Vector3(2, 0, 0), 1, 0f);
		s.Do("wait 2");
		// LastEnum marks the gold bar row: it adds 50 gold instead of an item; every pickup scores
		// 100.
		if (item == WT.LastEnum)
			Assert.Equal(gold + 50, LevelManager.mPlayerInfo.m_Gold);
		else
			Assert.Equal(1, LevelManager.mPlayerInfo.m_WeaponItems[(int)item]);
		Assert.Equal(100, LevelManager.mSceneInfo.m_Score);
	}

	[Fact]
	public void StockNeverGoesBelowZeroAndAnEmptyItemHidesItsButton()
	{
		Mission();
		WeaponButton.IncrementWeapon(WT.Useable_Nuke, 1);
		Assert.True(WeaponButton.mWeaponButtons[(int)WT.Useable_Nuke].gameObject.activeSelf);
		// Taking 3 from a stock of 1 stops at 0, not -2.
		WeaponButton.IncrementWeapon(WT.Useable_Nuke, -3);
		Assert.Equal(0, LevelManager.mPlayerInfo.m_WeaponItems[(int)WT.Useable_Nuke]);
		Assert.False(WeaponButton.mWeaponButtons[(int)WT.Useable_Nuke].gameObject.activeSelf);
	}

	// Each warhead beyond the first takes 10% off the base damage (10); each damage enhancer adds 2.
	[Theory]
	[InlineData(1, 0, 10)]
	[InlineData(3, 2, 12)]
	[InlineData(0, 2, -1)]
	public void ShotDamageComesFromWarheadsAndEnhancers(int warheads, int enhancers, int damage)
	{
		Mission();
		// Set without UpdateWeaponMods, since Equip on the next line calls it.
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WT.Enhancer_Cannon_Damage] = enhancers;
		Equip(WT.Warhead_Cannon_Standard, warheads);
		WeaponMount front = WeaponMount.mWeaponMounts[(int)WeaponMount.WeaponMountType.Front];
		Assert.Equal(warheads > 0, front.enabled);
		// Rows traced: 3 warheads take 2 x 10% off 10, giving 8, and 2 enhancers add 4, giving 12;
		// with no warhead the front mount is off and the -1 is never read.
		if (warheads > 0) Assert.Equal(damage, Ship.m_UniversalProjectiles_Cannon[0].m_Projectile.m_SpriteBase.m_Damage);
	}

	// The threshold of the next level is the last one times 1.5, starting at 100.
	[Theory]
	[InlineData(99, 1, 99, 100)]
	[InlineData(100, 2, 0, 150)]
	[InlineData(260, 3, 10, 225)]
	public void ExperienceRaisesLevelsAtGrowingThresholds(int experience, int level, int thisLevel, int toNext)
	{
		Mission();
		// Traced for 260: 100 reaches level 2, 150 more reaches level 3, 10 remain toward the next
		// threshold of 150 x 1.5 = 225; each level gained adds one attribute point.
		PlayerExperienceMeter3D.IncrementExperience(experience);
		Assert.Equal(level, LevelManager.mPlayerInfo.m_Level);
		Assert.Equal(thisLevel, LevelManager.mPlayerInfo.m_ExperienceThisLevel);
		Assert.Equal(toNext, LevelManager.mPlayerInfo.m_ExperienceToNextLevel);
		Assert.Equal(level - 1, LevelManager.mPlayerInfo.m_AttributePoints);
	}
}
