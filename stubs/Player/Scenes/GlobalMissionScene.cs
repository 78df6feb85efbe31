// The player's "GlobalMission" scene: the one scene of all 48 missions (MissionSpawnManager.mCurrentMission
// picks the mission), with the objects LevelManager and the others look up, and placeholder prefabs for
// the enemies, bosses, projectiles, patterns, planets and background sprites they instantiate.
using UnityEngine;

static class GlobalMissionScene
{
	[Scene("GlobalMission")]
	public static void Build() => BuildMission(false);

	public static void BuildMission(bool tutorial)
	{
		foreach (string layer in new[] { "Player", "PlayerWeapon", "PlayerGunner", "Enemy", "EnemyBoss", "EnemyWeapon", "EnemyWeaponShootable", "Environment", "Invulnerable", "SequenceObject", "Pickup", "ForceField" })
			CombatKit.Layer(layer);
		// The project's layer collision matrix: the player's shots pass through the player's own side.
		foreach (string layer in new[] { "Player", "PlayerWeapon", "PlayerGunner", "Pickup", "ForceField" })
			Physics.IgnoreLayers(LayerMask.NameToLayer("PlayerWeapon"), LayerMask.NameToLayer(layer));

		ProfilesScene.WebInterfaceIfNone();

		Kit.Add<CameraHelper>(Kit.Cam("Main Camera").gameObject);
		Kit.Cam("Background Camera", "BackgroundCamera", true, 10f, -20f);

		// managers (LevelManager wakes first: a checkpoint backup picks the mission before the tables are built)
		GameObject level = Kit.Obj("Level");
		Kit.Add<LevelManager>(level).m_IsTutorialLevel = tutorial;

		MissionSpawnManager spawns = Kit.Add<MissionSpawnManager>(level);
		spawns.m_EnemyManagers = new EnemyManager[(int)MissionSpawnManager.EnemyType.Length];
		EnemyManager enemies = EnemyManagerPrefab();
		for (int i = 0; i < spawns.m_EnemyManagers.Length; i++) spawns.m_EnemyManagers[i] = enemies;
		spawns.m_EnemyShipGroupManagers = new[] { ShipGroupManagerPrefab() };

		ResourcePathList resources = Kit.Add<ResourcePathList>(level);
		string[] names = System.Enum.GetNames(typeof(ResourcePathList.ResourceIndex));
		resources.m_Resources = new string[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			int dot = names[i].LastIndexOf('_');
			resources.m_Resources[i] = names[i].Substring(0, dot) + "." + names[i].Substring(dot + 1);
			if (names[i].StartsWith("Planet_Managers")) Kit.Resource(names[i].Substring(0, dot), PlanetPrefab());
		}

		EnvironmentList environment = Kit.Add<EnvironmentList>(level);
		environment.m_IsTutorialScene = tutorial;
		PatternSpawnManager pattern = PatternPrefab();
		environment.m_PatternSpawnManagers = new[] { pattern, pattern, pattern, pattern, pattern, pattern, pattern };
		BackgroundSpriteManager backgroundSprites = BackgroundSpriteManagerPrefab();
		environment.m_BackgroundSpriteManagers = new[] { backgroundSprites, backgroundSprites };

		BossManager boss = BossManagerPrefab();
		Kit.Add<EnemyList>(level).m_BossManagers = new[] { boss, boss, boss, boss, boss, boss, boss, boss };

		ScrollingTextManager texts = Kit.Add<ScrollingTextManager>(level);
		GameObject scrollingText = Kit.Prefab("ScrollingText");
		Kit.Add<MeshRenderer>(scrollingText);
		Kit.Add<TextMesh>(scrollingText);
		texts.m_ScrollingTextPrefab = Kit.Add<ScrollingText>(scrollingText);
		texts.m_ColorMaterials = new[] { Colored(Color.white), Colored(Color.red), Colored(Color.green), Colored(Color.yellow), Colored(Color.cyan) };

		Kit.Add<ScrollingBackgroundOverlaysLoaded>(Kit.Obj("BackgroundOverlays"));

		PlayerShipObject();
		CombatKit.AddTo(level);
		Hud();
		InventoryHud.Build();
		Panels();
		Fade();
	}

	static Material Colored(Color c)
	{
		Material m = new Material();
		m.color = c;
		return m;
	}

	/// <summary>A collidable sprite: SpriteBase, trigger sphere and a renderer, in the layer.</summary>
	static SpriteBase Sprite(GameObject go, string layer, int health, int damage, int points = 0)
	{
		go.layer = LayerMask.NameToLayer(layer);
		SpriteBase sprite = Kit.Add<SpriteBase>(go);
		sprite.m_MaxHealth = sprite.m_Health = health;
		sprite.m_Damage = damage;
		sprite.m_Points = points;
		Kit.Add<SphereCollider>(go);
		Kit.Add<MeshRenderer>(go);
		return sprite;
	}

	static Projectile ProjectilePrefab(string name, string layer, int damage)
	{
		GameObject go = Kit.Prefab(name);
		Sprite(go, layer, 1, damage);
		return Kit.Add<Projectile>(go);
	}

	/// <summary>A pool of projectiles launched when told (weapons of enemies, bosses, patterns).</summary>
	static ProjectileManager Pool(GameObject parent, Projectile prefab, int total, Vector3 velocity)
	{
		ProjectileManager pool = Kit.Add<ProjectileManager>(parent);
		pool.m_ProjectilePrefab = prefab;
		pool.m_TotalWeapons = total;
		pool.m_Velocity = velocity;
		pool.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		return pool;
	}

	static Clickable3DObject Button(string name, GameObject parent, float x, float y, string caption = null)
	{
		GameObject go = Kit.Quad(name, parent, x, y, 0, 3, 1);
		if (caption != null) Kit.Text(name + "Caption", go, caption);
		Clickable3DObject button = Kit.Add<Clickable3DObject>(go);
		button.m_CameraTag = "MainCamera";
		return button;
	}

	static MeshRenderer Renderer(string name, GameObject parent, float x = 0, float y = 0)
	{
		return Kit.Add<MeshRenderer>(Kit.Obj(name, parent, x, y));
	}

	// ---- prefabs the managers instantiate ----

	static EnemyManager EnemyManagerPrefab()
	{
		GameObject ship = Kit.Prefab("Enemy");
		Sprite(ship, "Enemy", 20, 10, 20);
		Kit.Add<EnemyShip>(ship);
		Kit.Add<EnemyPrimaryWeaponController>(ship).m_ShotGap = 1.5f;
		Pool(Kit.Obj("EnemyGun", ship), ProjectilePrefab("EnemyShot", "EnemyWeapon", 10), 3, new Vector3(-0.3f, 0, 0));

		GameObject go = Kit.Prefab("EnemyManager");
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(1, 12, 1);
		EnemyManager manager = Kit.Add<EnemyManager>(go);
		manager.m_EnemyShipPrefab = ship.GetComponent<EnemyShip>();
		manager.m_TotalEnemies = 8;
		manager.m_UnitOffset = new Vector2(0, 1.5f);
		return manager;
	}

	static EnemyShipGroupManager ShipGroupManagerPrefab()
	{
		GameObject group = Kit.Prefab("ShipGroup");
		Kit.Add<EnemyShipGroup>(group).m_Direction = new Vector3(-0.05f, 0, 0);
		for (int i = 0; i < 2; i++)
		{
			GameObject ship = Kit.Obj("GroupShip" + i, group, 0, i * 4 - 2);
			Sprite(ship, "Enemy", 20, 10, 20).m_TreatAsParent = true;
			Kit.Add<EnemyShip>(ship);
		}

		GameObject go = Kit.Prefab("ShipGroupManager");
		Kit.Add<MeshRenderer>(go);
		EnemyShipGroupManager manager = Kit.Add<EnemyShipGroupManager>(go);
		manager.m_EnemyShipGroupPrefab = group.GetComponent<EnemyShipGroup>();
		manager.m_TotalEnemies = 1;
		return manager;
	}

	static BossManager BossManagerPrefab()
	{
		GameObject ship = Kit.Prefab("Boss");
		Sprite(ship, "EnemyBoss", 300, 20, 500);
		Animation animation = Kit.Add<Animation>(ship);
		AnimationClip clip = new AnimationClip("BossIdle", 4f);
		animation.AddClip(clip);
		EnemyBossShip bossShip = Kit.Add<EnemyBossShip>(ship);
		bossShip.m_BossRoot = ship.transform;
		bossShip.m_AnimationClipSequence = new[] { clip };
		Kit.Add<EnemyPrimaryWeaponController>(ship).m_ShotGap = 1f;
		Pool(Kit.Obj("BossGun", ship), ProjectilePrefab("BossShot", "EnemyWeapon", 15), 6, new Vector3(-0.3f, 0, 0));
		// two parts behind the boss (shots pass through it while it is immune, until both are destroyed)
		for (int i = 0; i < 2; i++)
		{
			GameObject part = Kit.Obj("BossPart" + i, ship, 1.2f, i * 1.2f - 0.6f);
			Sprite(part, "EnemyBoss", 40, 10, 50).m_TreatAsParent = true;
			Kit.Add<EnemyShip>(part).m_ShipDirection = Vector3.zero;
		}

		GameObject go = Kit.Prefab("BossManager");
		go.transform.position = new Vector3(10, 0, 0);
		Kit.Add<MeshRenderer>(go);
		BossManager manager = Kit.Add<BossManager>(go);
		manager.m_EnemyBossShipPrefab = bossShip;
		manager.m_TotalEnemies = 1;
		return manager;
	}

	static PatternSpawnManager PatternPrefab()
	{
		GameObject go = Kit.Prefab("PatternSpawnManager");
		go.transform.position = new Vector3(16, 0, 0);
		PatternSpawnManager pattern = Kit.Add<PatternSpawnManager>(go);
		pattern.m_Pattern = new[] { new Vector3(0, 6, 0), new Vector3(0, 0, 0), new Vector3(0, -6, 0) };
		pattern.m_Rows = 6;
		pattern.m_ProjectileManager = Pool(Kit.Obj("SequenceObjects", go), ProjectilePrefab("SequenceObject", "SequenceObject", 20), 18, new Vector3(-0.2f, 0, 0));
		return pattern;
	}

	static BackgroundSpriteManager BackgroundSpriteManagerPrefab()
	{
		GameObject sprite = Kit.Prefab("BackgroundSprite");
		Kit.Add<MeshRenderer>(sprite);
		Kit.Add<BackgroundSprite>(sprite);

		GameObject go = Kit.Prefab("BackgroundSpriteManager");
		go.transform.position = new Vector3(20, 0, 10);
		BackgroundSpriteManager manager = Kit.Add<BackgroundSpriteManager>(go);
		manager.m_BackgroundSpritePrefab = sprite.GetComponent<BackgroundSprite>();
		manager.m_TotalSprites = 3;
		manager.m_MinSpawn = 2;
		manager.m_MaxSpawn = 5;
		manager.m_VelocitySpeed = new MinMaxVector3 { m_Min = new Vector3(-3, -0.5f, 0), m_Max = new Vector3(-1, 0.5f, 0) };
		manager.m_SpawnOffset = new MinMaxVector3 { m_Min = new Vector3(0, -8, 0), m_Max = new Vector3(0, 8, 0) };
		return manager;
	}

	static GameObject PlanetPrefab()
	{
		GameObject go = Kit.Prefab("Planet");
		go.transform.position = new Vector3(12, 3, 20);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(8, 8, 1);
		Kit.Add<Planet>(go).m_Velocity = new Vector3(-0.01f, 0, 0);
		return go;
	}

	// ---- the player's ship ----

	static void PlayerShipObject()
	{
		GameObject ship = Kit.Obj("PlayerShip", null, -8, 0);
		ship.m_Tag = "Player";
		SpriteBase sprite = Sprite(ship, "Player", 100, 10);
		sprite.m_IgnoreScreenBounds = true;
		PlayerShip player = Kit.Add<PlayerShip>(ship);
		player.m_CameraTag = "MainCamera";
		// shots, effects and shield: CombatKit

		WeaponMount front = Kit.Add<WeaponMount>(Kit.Obj("FrontMount", ship, 1, 0));
		front.m_WeaponMountType = WeaponMount.WeaponMountType.Front;
		WeaponMount missiles = Kit.Add<WeaponMount>(Kit.Obj("MissileMount", ship, 0, 0.5f));
		missiles.m_WeaponMountType = WeaponMount.WeaponMountType.MissileTop;
		missiles.m_ProjectileType = UniversalProjectile.ProjectileType.Missile;
		player.m_WeaponMounts = new[] { front, missiles };

		for (int i = 0; i < 2; i++)
		{
			GameObject gunner = Kit.Obj("Gunner" + i, ship, 0, i == 0 ? 1 : -1);
			Kit.Add<MeshRenderer>(gunner);
			WeaponMount mount = Kit.Add<WeaponMount>(Kit.Obj("GunnerMount" + i, gunner));
			mount.m_WeaponMountType = i == 0 ? WeaponMount.WeaponMountType.GunnerTop : WeaponMount.WeaponMountType.GunnerBottom;
			mount.m_ProjectileType = UniversalProjectile.ProjectileType.Gunner;
			Kit.Add<PlayerShipGunner>(gunner).m_WeaponMount = mount;
		}
	}

	// ---- HUD ----

	static void Hud()
	{
		GameObject hud = Kit.Obj("HUD");
		PlayerHUD3D h = Kit.Add<PlayerHUD3D>(hud);
		h.m_Gold = Kit.Text("Gold", hud, "", -10, 9);
		h.m_Lives = Kit.Text("Lives", hud, "", -7, 9);
		h.m_ArmorCaption = Kit.Text("ArmorCaption", hud, "ARMOR", -12, 6);
		h.m_ShieldCaption = Kit.Text("ShieldCaption", hud, "SHIELD", -12, 5);
		h.m_GunnerCaption = Kit.Text("GunnerCaption", hud, "GUNNER", -12, 4);
		h.m_TimeValue = Kit.Text("Time", hud, "", -2, 9);
		h.m_KillsValue = Kit.Text("Kills", hud, "", 2, 9);
		h.m_ScoreValue = Kit.Text("Score", hud, "", 6, 9);
		h.m_WeaponButtonPlaceholder = Renderer("WeaponButtonPlaceholder", hud, 10, -8);

		GameObject button = Kit.Prefab("WeaponButton");
		Kit.Add<MeshRenderer>(button);
		Kit.Add<BoxCollider>(button);
		Kit.Add<Clickable3DObject>(button).m_CameraTag = "MainCamera";
		Kit.Add<AtlasSprite>(button);
		Kit.Text("Count", button, "");
		h.m_WeaponButtonPrefab = Kit.Add<WeaponButton>(button);

		h.m_BossHealthMeterParent = Kit.Obj("BossHealth", hud, 0, -8);
		h.m_BossHealthMeter = Renderer("BossHealthMeter", h.m_BossHealthMeterParent);
		h.m_DamageOverlay = Renderer("DamageOverlay", hud);
		h.m_NoExperienceSymbol = Kit.Add<AnimateVisibility>(Kit.Quad("NoExperience", hud, -4, 8));
		h.m_BuyAdvRanksButton = Button("BuyRanks", hud, -4, 7);

		GameObject exp = Kit.Obj("ExperienceMeter", hud, 0, 8);
		PlayerExperienceMeter3D experience = Kit.Add<PlayerExperienceMeter3D>(exp);
		experience.m_MeshFG = Renderer("ExperienceBar", exp);
		experience.m_NextLevelValue = Kit.Text("NextLevel", exp, "");

		PlayerHealthMeter3D health = Kit.Add<PlayerHealthMeter3D>(Meter("HealthMeter", hud, -13));
		health.m_BlockPrefab = Block("HealthBlock");
		health.m_BlockBGPrefab = Block("HealthBlockBG");
		PlayerArmorMeter3D armor = Kit.Add<PlayerArmorMeter3D>(Meter("ArmorMeter", hud, -12));
		armor.m_BlockPrefab = Block("ArmorBlock");
		armor.m_BlockBGPrefab = Block("ArmorBlockBG");

		GameObject pause = Kit.Obj("PauseButton", hud, 12, 9);
		PauseButton p = Kit.Add<PauseButton>(pause);
		p.m_Clickable3DObject = Button("Pause", pause, 0, 0);
		p.m_ForeGround_Pause = Renderer("PauseSymbol", pause);
		p.m_ForeGround_Add = Renderer("AddSymbol", pause);
		p.m_ScrollingCaption = Kit.Add<AnimatePosition>(Kit.Text("PauseCaption", pause, "").gameObject);

		GameObject levelUp = Kit.Obj("LevelUp", hud);
		PlayerLevelUpEmitter emitter = Kit.Add<PlayerLevelUpEmitter>(levelUp);
		emitter.m_InnerCircle = Kit.Add<ParticleEmitter>(Kit.Obj("InnerCircle", levelUp));
		emitter.m_OuterCircle = Kit.Add<ParticleEmitter>(Kit.Obj("OuterCircle", levelUp));
		emitter.m_Spikes = Kit.Add<ParticleEmitter>(Kit.Obj("Spikes", levelUp));
	}

	static GameObject Meter(string name, GameObject parent, float x)
	{
		GameObject go = Kit.Obj(name, parent, x, 0);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(0.5f, 8, 1);
		return go;
	}

	static GameObject Block(string name)
	{
		GameObject go = Kit.Prefab(name);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(0.4f, 0.3f, 1);
		return go;
	}

	// ---- panels: mission control, summary, game over, saving ----

	static void Panels()
	{
		GameObject control = Kit.Obj("MissionControl", null, 0, 0, -1);
		Kit.Add<MeshRenderer>(control);
		MissionControlBG missionControl = Kit.Add<MissionControlBG>(control);
		missionControl.m_PlayButton = Button("Play", control, 0, -2, "PLAY");
		missionControl.m_ConfigButton = Button("Config", control, 0, -4, "CONFIGURE SHIP");

		GameObject summary = Kit.Obj("MissionSummary", null, 0, 0, -1);
		Kit.Add<MeshFadeRecursive>(summary);
		MissionSummary s = Kit.Add<MissionSummary>(summary);
		s.m_MeshRendererBG = Kit.Add<MeshRenderer>(summary);
		s.m_MissionSummaryStatRows = new MissionSummaryStatRow[(int)MissionMapStarRow.RowType.Length];
		for (int i = 0; i < s.m_MissionSummaryStatRows.Length; i++)
		{
			GameObject row = Kit.Obj("StatRow" + i, summary, 0, 4 - i * 2);
			MissionSummaryStatRow r = s.m_MissionSummaryStatRows[i] = Kit.Add<MissionSummaryStatRow>(row);
			r.m_RowType = (MissionMapStarRow.RowType)i;
			r.m_Stars = new[] { Renderer("Star0", row, 6), Renderer("Star1", row, 7), Renderer("Star2", row, 8) };
			r.m_TypingText_Caption = Typing("Caption", row, -8);
			r.m_TypingText_Value = Typing("Value", row, -4);
			r.m_TypingText_GoalCaption = Typing("GoalCaption", row, -1);
			r.m_TypingText_GoalValues = new[] { Typing("Goal0", row, 1), Typing("Goal1", row, 3), Typing("Goal2", row, 5) };
		}
		s.m_ReplayMission = Button("Replay", summary, -4, -5, "REPLAY");
		s.m_NextMission = Button("Next", summary, 4, -5, "NEXT");

		GameObject over = Kit.Obj("GameOver", null, 0, 0, -1);
		Kit.Add<MeshRenderer>(over);
		GameOverBG g = Kit.Add<GameOverBG>(over);
		g.m_RestartButton = Button("Restart", over, 0, 2, "RESTART");
		g.m_CheckpointButton = Button("Checkpoint", over, 0, 0, "CHECKPOINT");
		g.m_ExitButton = Button("Exit", over, 0, -2, "EXIT");

		GameObject saving = Kit.Obj("Saving", null, 0, -7, -1);
		Kit.Add<MeshFadeRecursive>(saving);
		Kit.Add<SavingMessage>(saving).m_Caption = Kit.Text("SavingCaption", saving, "SAVING...");
	}

	static TypingText Typing(string name, GameObject parent, float x)
	{
		return Kit.Add<TypingText>(Kit.Text(name, parent, "", x, 0).gameObject);
	}

	static void Fade()
	{
		Camera camera = Kit.Cam("ScreenFadeCamera", "Untagged", true, 10f, -30f);
		GameObject go = Kit.Obj("ScreenFade", null, 0, 0, -5);
		Kit.Add<MeshRenderer>(go).m_Size = new Vector3(100, 100, 1);
		Kit.Add<ScreenFade>(go).m_ScreenFadeCamera = camera;
	}
}
