/*
 * Runs one level scene: it keeps the player and scene state in statics, starts the level fresh or
 * from a saved backup, restores in-memory checkpoints, and moves a per-mission-type challenge
 * state machine forward each frame until the mission completes or the player dies. Awake creates
 * the static state. Start caches the scene managers, hooks boss and fade events, then calls
 * StartLevel. Update advances scene time, fires queued gameplay invokes, and moves the challenge
 * from NotStarted through Queued and Started to Completed. Once the challenge is Completed,
 * CheckMissionSequence decides when HandleMissionComplete runs.
 */
using UnityEngine;
using System.Collections.Generic;

//this script manages level-related tasks, like spawning the player and checking time requirements
public class LevelManager : MonoBehaviour 
{
	/// <summary>
	/// Initializing holds the level until a fade-in or tutorial start sets Playing. Over stops the
	/// Playing branch of Update, but tutorial and prototype levels ignore the state there.
	/// </summary>
	public enum GameState
	{
		Initializing = 0,
		Playing,
		Over
	}
	[HideInInspector]
	public GameState m_GameState;
	public float m_SequenceDuration = 0;
	/// <summary>
	/// Scene time at which a henchmen battle was first seen cleared of enemies, where 0 means not
	/// yet seen; the challenge ends once scene time passes this value plus 2.
	/// </summary>
	private float m_EndMissionStarted = 0;
	[HideInInspector]
	public BossManager m_BossManager;
	/// <summary>
	/// Shared statics that Awake and LoadPlayerInfo replace, StartLevel renews and checkpoint loads
	/// overwrite through CopyTo, so nothing should hold an old reference across those calls.
	/// </summary>
	public static SharedCode.PlayerInfo mPlayerInfo;
	public static SharedCode.SceneInfo mSceneInfo;
	/// <summary>
	/// A delayed call measured in scene time rather than real time, so it waits whenever
	/// mSceneInfo.m_Time stops advancing; at scene time 10 with duration 3 the end time is 13.
	/// </summary>
	public struct GameplayInvoke
	{
		public string m_FunctionName;
		public MonoBehaviour m_InvokingScript;
		public float m_endTime;
		public GameplayInvoke(string functionName,MonoBehaviour invokingScript,float duration)
		{
			m_FunctionName = functionName;
			m_InvokingScript = invokingScript;
			m_endTime = mSceneInfo.m_Time+duration;
		}
	}
	
	/// <summary>
	/// Pending gameplay invokes; StartLevel clears them so a restart never fires calls queued in
	/// the previous run.
	/// </summary>
	private List<GameplayInvoke> m_GameplayInvokes = new List<GameplayInvoke>();
	[HideInInspector]
	public List<SharedCode.CheckPoint> m_CheckPoints;
	private ScrollingBackground[] m_Backgrounds;
	private ProjectileManager[] m_ProjectileManagers;
	private EnemyManager[] m_EnemyManagers;
	private Planet[] m_Planets;
	private PatternSpawnManager[] m_PatternSpawnManagers;
	private BackgroundSpriteManager[] m_BackgroundSpriteManagers;
	private AsteroidSpawnManager[] m_AsteroidSpawnManagers;

	
	/// <summary>
	/// Boss and sequence missions set this to 0 in Update; a henchmen battle saves checkpoints
	/// until the stack holds this many, then starts ending.
	/// </summary>
	private int m_CheckPointCount = 1; //level builds should have at least one checkpoint, which is defined by mission spawn manager's HenchmenCompleteFlag
	public float m_GameOverDelay = 5;
	public float m_CheckpointLoadDelay = 3;
	private int m_spriteBaseCount;
	
	public enum MissionChallengeState
	{
		NotStarted = 0,
		SavingCheckpoint,
		Queued,
		Started,
		Completed
	}
	private MissionChallengeState m_MissionChallengeState;
	public bool m_IsPrototypeLevel;
	public bool m_IsTutorialLevel;
	private bool m_AllBossesKilled = false;
	private bool m_AllBossesDying = false;
	
	/// <summary>
	/// Static instance set in Awake, read by static members such as LoadPlayerInfo, which also runs
	/// when it is null.
	/// </summary>
	public static LevelManager mSelf;
	/// <summary>
	/// Set by StartLevel so the fade-in handler knows it may enter Playing after a backup was
	/// restored.
	/// </summary>
	private bool m_BackupLoaded;
	
	/// <summary>
	/// Builds the static state here so that any Start method reading mSceneInfo or mPlayerInfo
	/// finds objects already in place.
	/// </summary>
	void Awake()
	{
		m_CheckPoints = new List<SharedCode.CheckPoint>();
		mSelf = this;
		mSceneInfo = new SharedCode.SceneInfo();
		mPlayerInfo = new SharedCode.PlayerInfo();
		SharedCode.CheckPoint.LoadBackup_Awake();
		
		if(TickerTape.mSelf != null)
		{
			TickerTape.mSelf.gameObject.SetActive(false);
		}
	}
	
void OnDestroy()
{
}
	// Use this for initialization
	void Start () 
	{
		if(EnvironmentList.mSelf != null)
		{
			if(EnvironmentList.mSelf.m_FinalSequenceManager != null)
			{
				EnvironmentList.mSelf.m_FinalSequenceManager.OnPatternComplete += new PatternSpawnManager.OnPatternComplete_EventHandler(m_FinalSequenceManager_OnPatternComplete);
			}
		}
		
		// Every boss sprite's kill and detonate events feed m_AllBossesKilled and
		// m_AllBossesDying, which the boss-battle completion check depends on.
		m_BossManager = BossManager.GetBossManagerForMission(MissionSpawnManager.mCurrentMission);
		if(m_BossManager != null)
		{
			for(int n=0;n<m_BossManager.m_EnemyBossShips.Length;n++)
			{
				m_BossManager.m_EnemyBossShips[n].m_SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_Boss_OnSpriteKill);
				m_BossManager.m_EnemyBossShips[n].m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_Boss_OnSpriteDetonate);
			}
		}
		
		
		MusicController.StartFadeOut(0.1f);
		
		if(SpriteBase.mAllSprites != null)
		{
			m_spriteBaseCount = SpriteBase.mAllSprites.Length;
			if(ParticleSpawnManager.mSelf != null)
			{
				ParticleSpawnManager.mSelf.CreateInstances(SpriteBase.mAllSprites);
			}
		}
		
		
		
		//we need these to reset positions when reloading the level
		m_Backgrounds = (ScrollingBackground[]) Object.FindSceneObjectsOfType(typeof(ScrollingBackground));
		// These arrays must be filled before StartLevel, because LoadBackup builds its CheckPoint
		// around m_Planets and m_Backgrounds and later indexes them in the same order.
		m_ProjectileManagers = (ProjectileManager[]) Object.FindSceneObjectsOfType(typeof(ProjectileManager));
		m_EnemyManagers = (EnemyManager[]) Object.FindSceneObjectsOfType(typeof(EnemyManager));
		m_Planets = (Planet[]) Object.FindSceneObjectsOfType(typeof(Planet));
		m_PatternSpawnManagers = (PatternSpawnManager[]) Object.FindSceneObjectsOfType(typeof(PatternSpawnManager));
		m_BackgroundSpriteManagers = (BackgroundSpriteManager[]) Object.FindSceneObjectsOfType(typeof(BackgroundSpriteManager));
		m_AsteroidSpawnManagers = (AsteroidSpawnManager[]) Object.FindSceneObjectsOfType(typeof(AsteroidSpawnManager));
		
		if(ScreenFade.mSelf!=null)
		{
			ScreenFade.mSelf.OnFadeComplete += new ScreenFade.OnFadeComplete_EventHandler(mSelf_OnFadeComplete);
		}
		SharedCode.AddIns.ResetToMission();
		// A prototype level skips StartLevel entirely, so there is no backup load, player-prefs
		// load or player spawn, only spawn initialisation and weapon mods.
		if(!m_IsPrototypeLevel)
		{
			StartLevel();
		}
		else
		{
			if(MissionSpawnManager.mSelf != null)
			{
				MissionSpawnManager.mSelf.Initialize();
			}
			if(PlayerShip.mSelf!=null) //if we're in the prototype level or tutorial, let's just make sure we're running the upgraded items
			{
				UpdateWeaponMods();
			}
			
		}
	}
	
	/// <summary>
	/// Only a finished fade-in matters. Outside tutorials the state moves to Playing only after a
	/// backup load or a saved checkpoint; otherwise it is left as it is here.
	/// </summary>
	void mSelf_OnFadeComplete (ScreenFade.FadeState fadeState)
	{
		if(fadeState == ScreenFade.FadeState.FadeIn)
		{
			if(m_IsTutorialLevel)
			{
				TutorialMessage.mSelf.Show(TutorialMessage.TutorialIndex.Welcome);
			}
			else
			{
				if(TutorialMessage.mSelf!=null)
				{
					TutorialMessage.mSelf.Hide();
				}
				if(m_BackupLoaded ||m_CheckPoints.Count > 0)
				{
					m_GameState = GameState.Playing;
				}
			}
		}
	}
	
	//The in-game version of unity's Invoke, using our list instead
	public void AddInvoke(string functionName, MonoBehaviour script, float duration)
	{
		m_GameplayInvokes.Add(new GameplayInvoke(functionName, script, duration)); 
	}
	
	/// <summary>
	/// Both the function name and the script must match; CheckMissionSequence uses this so that
	/// HandleMissionComplete is queued only once.
	/// </summary>
	public bool InvokeExists(string functionName, MonoBehaviour script)
	{
		return m_GameplayInvokes.FindAll(gi=>gi.m_FunctionName == functionName && gi.m_InvokingScript.Equals(script)).Count > 0;
	}
	
	/// <summary>
	/// Fires every entry whose end time has been reached through Unity's Invoke with zero delay,
	/// then removes the entries that pass the same test. For example, with entries ending at 12 and
	/// 15 and scene time 13, the first fires and is dropped and the second waits.
	/// </summary>
	public void UpdateInvokes()
	{
		if(m_GameplayInvokes.Count > 0)
		{
			for(int n=0;n<m_GameplayInvokes.Count;n++)
			{
				if(m_GameplayInvokes[n].m_endTime <= mSceneInfo.m_Time)
				{
					m_GameplayInvokes[n].m_InvokingScript.Invoke(m_GameplayInvokes[n].m_FunctionName,0);
				}
			}
			
			m_GameplayInvokes.RemoveAll(obj => obj.m_endTime <= mSceneInfo.m_Time);
		}
	}
	
	public void ClearInvokes()
	{
		m_GameplayInvokes.Clear();
	}
	
	/// <summary>
	/// Clears invokes and challenge state, replaces scene info and empties the checkpoint stack
	/// before setting requirements. Then it either restores a backup or loads prefs, refreshes the
	/// HUD and spawns the ship. A tutorial enters Playing at once, while other levels show
	/// MissionControlBG and wait.
	/// </summary>
	void StartLevel()
	{
		ClearInvokes();
		InitMissionChallenge();
		MissionSummary.mSelf.gameObject.SetActive(false); //start with the missionSummary GUI offscreen, it will move on screen when the mission is complete
		mSceneInfo = new SharedCode.SceneInfo();
		m_AllBossesKilled = false;
		m_AllBossesDying = false;
		m_CheckPoints.Clear();
		
		MissionSpawnManager.mSelf.Initialize();
  		int timeRequirement=0;
		timeRequirement = 1;//each sequence has its own base time-duration.
		// The time requirement is 1 and doubles to 2 for Sequence missions; the point requirement
		// is fixed at 100.
		if(MissionSpawnManager.CurrentMissionType == MissionSpawnManager.MissionType.Sequence)
		{
			timeRequirement*=2;
		}
		int missionPointRequirement=0;//off
		missionPointRequirement = 100;//100

		m_EndMissionStarted = 0;
		
 		// Uses the replaced scene info, so the requirements go on the object that this run will
 		// actually use.
 		mSceneInfo.SetRequirements(MissionSpawnManager.mSelf.m_TimeRequirement,timeRequirement,missionPointRequirement);
		mSceneInfo.m_EnemiesSpawned = MissionSpawnManager.mSelf.m_TotalEnemies;
		m_BackupLoaded = LoadBackup ();
		if(!m_BackupLoaded)
		{
			LoadPlayerInfo();
			
			ApplyPlayerAndSceneInfo();
			
			if(PlayerShip.mSelf != null)
			{
				PlayerShip.mSelf.m_SpriteBase.Spawn();
			}
			
			if(m_IsTutorialLevel)
			{
				mSelf.m_GameState = GameState.Playing;
			}
			else
			{
				MissionControlBG.mSelf.Show ();
			}
		}
	}

	/// <summary>
	/// Tutorial levels keep a fresh PlayerInfo instead of loading prefs. When mSelf is null, such
	/// as outside a level, prefs always load.
	/// </summary>
	public static void LoadPlayerInfo()
	{
		//pull from player prefs
		mPlayerInfo = new SharedCode.PlayerInfo();
		if(mSelf == null || !mSelf.m_IsTutorialLevel)
		{
			mPlayerInfo.Load ();
		}
		if(MissionSpawnManager.mSelf != null)
		{
			//this will be off when starting a new game
			mPlayerInfo.m_LastMissionPlayed = (int) MissionSpawnManager.mCurrentMission;
		}
	}
	
	/// <summary>
	/// PlayerShip.mSelf must exist, since it is used before any check. Each mount is enabled only
	/// when it has warheads.
	/// </summary>
	public static void UpdateWeaponMods()
	{
	  	PlayerShip.mSelf.ResetRotation();

		for(int n=0;n<WeaponMount.mWeaponMounts.Length;n++)
		{
			if(WeaponMount.mWeaponMounts[n]!=null)
			{
				WeaponMount.mWeaponMounts[n].ApplyModsToProjectiles();
				
				WeaponMount.mWeaponMounts[n].enabled = WeaponMount.mWeaponMounts[n].m_HasWarheads;
			}
		}
		for(int n=0;n<WeaponMount_Lasers.mWeaponMount_Lasers.Length;n++)
		{
			if(WeaponMount_Lasers.mWeaponMount_Lasers[n]!=null)
			{
				WeaponMount_Lasers.mWeaponMount_Lasers[n].ApplyModsToProjectiles();
				
				WeaponMount_Lasers.mWeaponMount_Lasers[n].enabled = WeaponMount_Lasers.mWeaponMount_Lasers[n].m_HasWarheads;
			}
		}
		
		// Each boost is the modifier stored for the current weapon set and that weapon type, times
		// a per-item constant; a stored value of 3 gives three times the per-item amount.
		PlayerShip.mSelf.m_RegenerationRate = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Regeneration] * WeaponButton.mHealthRegenPerSecond;
		PlayerShip.mSelf.m_GravitationalPull = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Gravity] * WeaponButton.mGravitationalPull;
		PlayerShip.mSelf.m_ResistanceBoost = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Booster_Resistance] * WeaponButton.mResistancePerItem;
		PlayerShip.mSelf.m_AptitudeBoost = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Booster_Aptitude] * WeaponButton.mExperienceBoostPerItem;
		PlayerShip.mSelf.m_ShieldBoost = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Booster_Shield] * WeaponButton.mShieldBoostPerItem;
		PlayerShip.mSelf.m_FortuneBoost = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Booster_Fortune] * WeaponButton.mFortuneBoostPerItem;
		PlayerShip.mSelf.m_DamageBoost = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Booster_Damage] * WeaponButton.mDamageBoostPerItem;
		PlayerShip.mSelf.m_TurretBoost = mPlayerInfo.m_WeaponModifiers[(int) mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Booster_Turret] * WeaponButton.mTurretBoostPerItem;
	
		// Refreshes every weapon type below LastEnum, so a new type must be placed before LastEnum
		// to be included.
		for(int n=0;n<(int) WeaponButton.WeaponType.LastEnum;n++)
		{
			WeaponButton.UpdateWeapon((WeaponButton.WeaponType) n);
		}
		if(PlayerHealthMeter3D.mSelf != null)
		{
			PlayerHealthMeter3D.mSelf.Initialize();
		}
	}
	
	/// <summary>
	/// Copies mPlayerInfo into the HUD, experience meter and weapon buttons, then reapplies weapon
	/// mods. Player level 4 shows 5 as the next-level label, and gold is formatted as whole
	/// currency units.
	/// </summary>
	public void ApplyPlayerAndSceneInfo()
	{
		PlayerHUD3D.SetLivesText();
		PlayerHUD3D.SetKillsText();
		PlayerHUD3D.SetScoreText();
		PlayerHUD3D.mSelf.m_Gold.text = mPlayerInfo.m_Gold.ToString("C0");

		PlayerExperienceMeter3D.mSelf.m_NextLevelValue.text = (mPlayerInfo.m_Level+1).ToString();
		PlayerExperienceMeter3D.mSelf.Initialize();
		WeaponButton.ResetAll();
		
		for(int n=0;n<(int) WeaponButton.WeaponType.LastEnum;n++)
		{
			WeaponButton.UpdateWeapon((WeaponButton.WeaponType) n);
		}
		
		UpdateWeaponMods();
	}
	
	/// <summary>
	/// Resets every pooled sprite group cached in Start and clears both boss flags; the null checks
	/// allow calls before Start has filled the arrays.
	/// </summary>
	void ResetAllsprites()
	{
		if(m_ProjectileManagers != null)
		{
			for(int n=0;n<m_ProjectileManagers.Length;n++)
			{
				m_ProjectileManagers[n].ResetAll ();
			}
		}
		if(m_EnemyManagers != null)
		{
			for(int n=0;n<m_EnemyManagers.Length;n++)
			{
				m_EnemyManagers[n].ResetAll ();
			}
		}
		if(m_PatternSpawnManagers != null)
		{
			for(int n=0;n<m_PatternSpawnManagers.Length;n++)
			{
				m_PatternSpawnManagers[n].ResetAll();
			}
		}
		if(m_AsteroidSpawnManagers != null)
		{
			for(int n=0;n<m_AsteroidSpawnManagers.Length;n++)
			{
				m_AsteroidSpawnManagers[n].ResetAll();
			}
		}
		
		if(m_BossManager != null)
		{
			m_BossManager.ResetAll();
		}
		
		m_AllBossesKilled = false;
		m_AllBossesDying = false;
	}
	
	/// <summary>
	/// Puts backgrounds, planets and background sprites back at their starting state, unlike the
	/// checkpoint variant, which restores saved positions.
	/// </summary>
	void ResetBackgroundObjects()
	{
		if(m_Backgrounds != null)
		{
			for(int n=0;n<m_Backgrounds.Length;n++)
			{
				m_Backgrounds[n].ResetPosition();
			}
		}
		if(m_Planets != null)
		{
			for(int n=0;n<m_Planets.Length;n++)
			{
				m_Planets[n].ResetPlanet();
			}
		}
		if(m_BackgroundSpriteManagers != null)
		{
			for(int n=0;n<m_BackgroundSpriteManagers.Length;n++)
			{
				m_BackgroundSpriteManagers[n].ResetAll();
			}
		}
	}
	
	/// <summary>
	/// Returns to Initializing, clears the boss flags and end timer, and saves cumulative stats
	/// before StartLevel replaces the player info. It then resets all sprites and background
	/// objects and spawns the ship.
	/// </summary>
	public void ReStartLevel()
	{
		m_GameState = GameState.Initializing;
		m_AllBossesKilled = false;
		m_AllBossesDying = false;
		m_EndMissionStarted = 0;
		MissionSpawnManager.mSelf.Initialize();

		SharedCode.AddIns.ResetToMission();
		mPlayerInfo.SaveCumulativeStats();
		//load from playerInfo, NOT from file
		StartLevel();

		ResetAllsprites();
		ResetBackgroundObjects();
		
		if(PlayerShip.mSelf != null)
		{
			PlayerShip.mSelf.m_SpriteBase.Spawn();
		}
	}
	/// <summary>
	/// Saved positions are indexed by the order of m_Backgrounds and m_Planets from Start; each
	/// background entry is a Vector3 array with one position per panel, so the order of the scene
	/// objects must match the order at save time.
	/// </summary>
	void ResetBackgroundObjectsFromCheckpoint(SharedCode.CheckPoint checkPointToLoad)
	{
		if(m_Backgrounds != null)
		{
			for(int backgroundIndex=0;backgroundIndex<m_Backgrounds.Length;backgroundIndex++)
			{
				for(int panelIndex=0;panelIndex<m_Backgrounds[backgroundIndex].m_Panels.Length;panelIndex++)
				{
					m_Backgrounds[backgroundIndex].m_Panels[panelIndex].position = ((Vector3[])checkPointToLoad.m_BackgroundPositions[backgroundIndex])[panelIndex];
				}
			}
		}
		if(m_Planets != null)
		{
			for(int n=0;n<m_Planets.Length;n++)
			{
				m_Planets[n].transform.position = checkPointToLoad.m_PlanetPositions[n];
				m_Planets[n].transform.localRotation = checkPointToLoad.m_PlanetRotations[n];
				m_Planets[n].ToggleVisibilty(true);
			}
		}
	}
	
	/// <summary>
	/// Saves stats and deletes the backup so the next entry starts fresh, then fades out toward
	/// MissionMap over 3 seconds, unpauses and resets SpriteBase statics.
	/// </summary>
	public static void ExitMission()
	{
		mPlayerInfo.SaveCumulativeStats();
		SharedCode.CheckPoint.DeleteBackup();
		SharedCode.AddIns.ResetToMission();
		ScreenFade.mSelf.StartFadeOut("MissionMap",3.0f);
		MusicController.StartFadeIn(MusicController.Clip.IntroSong,0.1f);
		if(TutorialMessage.mSelf != null)
		{
			TutorialMessage.mSelf.Hide();
		}
		PauseButton.mGamePaused = false;
		SpriteBase.ResetStatic();
	}
	
	/// <summary>
	/// Needs at least one checkpoint, because an empty list makes the index -1 and throws.
	/// Cumulative stats are saved before CopyTo overwrites the shared player info.
	/// </summary>
	public void LoadCheckpoint()
	{
		SharedCode.CheckPoint checkPointToLoad = m_CheckPoints[m_CheckPoints.Count-1];

		MissionSpawnManager.mSelf.ResetFlags();
		
		InitMissionChallenge();
		mPlayerInfo.SaveCumulativeStats();
		
		checkPointToLoad.m_PlayerInfo.CopyTo(ref mPlayerInfo);
		checkPointToLoad.m_SceneInfo.CopyTo(ref mSceneInfo);
		SharedCode.AddIns.ResetToCheckpoint();

		ApplyPlayerAndSceneInfo();

 		ResetAllsprites();
		ResetBackgroundObjectsFromCheckpoint(checkPointToLoad);

		// Returns to Initializing; the fade-in handler can later enter Playing because a
		// checkpoint now exists.
		m_GameState = GameState.Initializing;
		if(PlayerShip.mSelf != null)
		{
			PlayerShip.mSelf.m_SpriteBase.Spawn();
		}
		PlayerShip.mSelf.m_SpriteBase.m_Health = checkPointToLoad.m_PlayerHealth;
		PlayerHealthMeter3D.mSelf.UpdateBlocks();
		if(checkPointToLoad.m_ShieldTimeRemaining > 0)
		{
			// Back-dates the shield start so the remaining time carries over: with a timeout of
			// 10, 4 seconds remaining and restored scene time 50, the shield starts at 44.
			PlayerShip.mSelf.EnableShield(mSceneInfo.m_Time - (PlayerShip.mSelf.m_ShieldTimeout - checkPointToLoad.m_ShieldTimeRemaining),checkPointToLoad.m_ActiveShieldType);
		}
	}
	/// <summary>
	/// Follows the same restore steps as LoadCheckpoint, but the snapshot comes from the stored
	/// backup. It returns false with nothing changed when no backup loads.
	/// </summary>
	public bool LoadBackup()
	{
		SharedCode.CheckPoint checkPointToLoad = new SharedCode.CheckPoint(m_Planets, m_Backgrounds);
		
		if(checkPointToLoad.LoadBackup())
		{
			MissionSpawnManager.mSelf.ResetFlags();
	
			InitMissionChallenge();
			mPlayerInfo.SaveCumulativeStats();
			
			checkPointToLoad.m_PlayerInfo.CopyTo(ref mPlayerInfo);
			checkPointToLoad.m_SceneInfo.CopyTo(ref mSceneInfo);
			SharedCode.AddIns.ResetToCheckpoint();
	
			ApplyPlayerAndSceneInfo();
	
	 		ResetAllsprites();
			ResetBackgroundObjectsFromCheckpoint(checkPointToLoad);
	
			m_GameState = GameState.Initializing;
			if(PlayerShip.mSelf != null)
			{
				PlayerShip.mSelf.m_SpriteBase.Spawn();
			}
			PlayerShip.mSelf.m_SpriteBase.m_Health = checkPointToLoad.m_PlayerHealth;
			PlayerHealthMeter3D.mSelf.UpdateBlocks();
			if(checkPointToLoad.m_ShieldTimeRemaining > 0)
			{
				PlayerShip.mSelf.EnableShield(mSceneInfo.m_Time - (PlayerShip.mSelf.m_ShieldTimeout - checkPointToLoad.m_ShieldTimeRemaining),checkPointToLoad.m_ActiveShieldType);
			}
			
			return true;
		}
		else
		{
			return false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Total playtime and the leaderboard stat grow every frame, even while paused or not
		// Playing.
		mPlayerInfo.m_TotalPlaytime += Time.deltaTime;
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.timePlayedInSeconds,Time.deltaTime);
		if(!PauseButton.mGamePaused)
		{
			UpdateInvokes ();
		}
		
		// Tutorial and prototype levels advance scene time regardless of pause or game state;
		// other levels advance it only while unpaused and Playing.
		if(m_IsTutorialLevel||m_IsPrototypeLevel)
		{
			float timePassed = Time.deltaTime;
	
			mSceneInfo.m_Time += timePassed;
			mSceneInfo.m_MissionPlayTime_InSeconds += timePassed;
		}
		else if(!PauseButton.mGamePaused && m_GameState == GameState.Playing)
		{
			float timePassed = Time.deltaTime;
	
			mSceneInfo.m_Time += timePassed;
			// Mission play time stops counting once the bosses are flagged as dying, so the final
			// explosions do not add to it.
			if(!m_AllBossesDying)
			{
				mSceneInfo.m_MissionPlayTime_InSeconds += timePassed;
			}
			switch(m_MissionChallengeState)
			{
			case MissionChallengeState.NotStarted:
				switch(MissionSpawnManager.CurrentMissionType)
				{
				case MissionSpawnManager.MissionType.BossBattle:
					m_CheckPointCount = 0;
					
					QueueMissionChallenge(); 
					break;
				case MissionSpawnManager.MissionType.Sequence:
					m_CheckPointCount = 0;
					
					QueueMissionChallenge();
					break;
				// Keeps spawning until the spawn manager's checkpoint flag is set. After that,
				// with the player alive and no enemy sprites in use, it saves a checkpoint if the
				// stack is short; otherwise it ends the challenge 2 seconds later.
				case MissionSpawnManager.MissionType.HenchmenBattle:

					if(MissionSpawnManager.mSelf.m_CheckpointTriggered)
					{
						if(m_CheckPoints.Count < m_CheckPointCount)
						{
							if(PlayerShip.mSelf.m_IsAlive && SpriteBase.CountUnavailableForLayer("Enemy",false) <= 0)
							{
								MissionSpawnManager.mSelf.ResetFlags();
								SaveCheckpoint ();
							}
						}
						else 
						{
							if(PlayerShip.mSelf.m_IsAlive && SpriteBase.CountUnavailableForLayer("Enemy",false) <= 0)
							{
								if(m_EndMissionStarted == 0)
								{
									m_EndMissionStarted = mSceneInfo.m_Time;
								}
								else if(m_EndMissionStarted+2 < mSceneInfo.m_Time)
								{
									EndMissionChallenge ();
								}
							}
						}
					}
					else if(MissionSpawnManager.mSelf != null)
					{		
						MissionSpawnManager.mSelf.UpdateSpawn();
					}
					break;
				}

				break;
			case MissionChallengeState.Started:
				switch(MissionSpawnManager.CurrentMissionType)
				{
				case MissionSpawnManager.MissionType.BossBattle:
					break;
				case MissionSpawnManager.MissionType.Sequence:

					if(MissionSpawnManager.mSelf != null)
					{
						MissionSpawnManager.mSelf.UpdateSpawn();
					}
					break;
				case MissionSpawnManager.MissionType.HenchmenBattle:
					break;
				}

				break;
			// Queued and Completed both land here; CheckMissionSequence does nothing until the
			// state is Completed, so Queued waits for StartMissionChallenge.
			default:
				CheckMissionSequence();
				break;
			}
		}
	}
	
	/// <summary>
	/// A henchmen battle is marked Completed at once; boss and sequence missions start their
	/// challenge 3 seconds of scene time later.
	/// </summary>
	private void QueueMissionChallenge()
	{		
		m_MissionChallengeState = MissionChallengeState.Queued;
		switch(MissionSpawnManager.CurrentMissionType)
		{
		case MissionSpawnManager.MissionType.BossBattle:
			break;
		case MissionSpawnManager.MissionType.Sequence:
			break;
		case MissionSpawnManager.MissionType.HenchmenBattle:
			EndMissionChallenge();
			return;
		}
		
		AddInvoke("StartMissionChallenge",this,3);
	}
	
	/// <summary>
	/// For boss and sequence missions m_CheckPointCount is 0, so only the flag is needed, as long
	/// as no checkpoint has been saved.
	/// </summary>
	public bool IsMissionComplete { get { return MissionSpawnManager.mSelf.m_CheckpointTriggered && m_CheckPoints.Count == m_CheckPointCount; } }
	
	public SharedCode.CheckPoint CreateCheckpoint()
	{
		SharedCode.AddIns.CheckpointReached();
		// Snapshots the current shared info, planets, backgrounds and player ship, after notifying
		// AddIns.
		return new SharedCode.CheckPoint(mPlayerInfo,mSceneInfo,m_Planets, m_Backgrounds, PlayerShip.mSelf);
	}
	
	//create a checkpoint snapshot out of current settings, save it to the stack
	public void SaveCheckpoint()
	{
		m_CheckPoints.Add (CreateCheckpoint());
		ScrollingText scrollingTextToUse;
		if(ScrollingTextManager.GetAvailableScrollingText(out scrollingTextToUse))
		{
			scrollingTextToUse.ShowScrolling("CHECKPOINT REACHED",new Vector3(),new Vector2(0,0),1.5f,ScrollingTextManager.MaterialColor.Red);
		}
	}
	
	//player has died
	public void HandleGameOver()
	{
		if(mSelf.m_GameState == GameState.Over)
		{
			return; //only need to handle this once, but sometimes it gets called multiple times at the end of a level
		}
		m_GameState = GameState.Over;
		Invoke ("ShowGameOver",0.5f);
	}
	void ShowGameOver()
	{
		GameOverBG.mSelf.Show ();
	}

	/// <summary>
	/// When a final sequence manager exists it takes precedence, and the boss manager is then left
	/// untouched; the same rule holds in StartMissionChallenge and EndMissionChallenge.
	/// </summary>
	public void InitMissionChallenge()
	{
		m_MissionChallengeState = MissionChallengeState.NotStarted;
		if(EnvironmentList.mSelf.m_FinalSequenceManager != null)
		{
			EnvironmentList.mSelf.m_FinalSequenceManager.enabled = false;
		}
		else if(m_BossManager != null)
		{
			m_BossManager.enabled = false;
		}
	}
	
	/// <summary>
	/// In boss battles EndMissionChallenge is queued 0.1 seconds after the bosses spawn. The state
	/// then reads Completed while the bosses are still alive, which lets the kill handler drop
	/// pickups and the completion check wait on m_AllBossesKilled.
	/// </summary>
	public void StartMissionChallenge()
	{
		m_MissionChallengeState = MissionChallengeState.Started;
		if(EnvironmentList.mSelf.m_FinalSequenceManager != null)
		{
			EnvironmentList.mSelf.m_FinalSequenceManager.enabled = true;
			EnvironmentList.mSelf.m_FinalSequenceManager.ResetAll();
		}
		else if(m_BossManager != null)
		{
			m_BossManager.enabled = true;
			m_BossManager.ResetAll();
			m_BossManager.ManualSpawn();
			AddInvoke("EndMissionChallenge",this,0.1f);
		}
	}

	void m_FinalSequenceManager_OnPatternComplete ()
	{
		EndMissionChallenge();
	}
	
	public void EndMissionChallenge()
	{
		if(EnvironmentList.mSelf.m_FinalSequenceManager != null)
		{
			EnvironmentList.mSelf.m_FinalSequenceManager.enabled = false;
		}
		else if(m_BossManager != null)
		{
			m_BossManager.enabled = false;
		}
		m_MissionChallengeState = MissionChallengeState.Completed;
		m_EndMissionStarted = 0;
	}
	
	//for sequences and boss battles, when no more enemies/projectiles are available, mission is complete
	public void CheckMissionSequence()
	{
		if(m_MissionChallengeState == MissionChallengeState.Completed && CountActiveSpritesForLayer("Pickup") == 0 )
		{
			switch(MissionSpawnManager.CurrentMissionType)
			{
			case MissionSpawnManager.MissionType.Sequence:
	
				if(EnvironmentList.mSelf.m_FinalSequenceManager != null && EnvironmentList.mSelf.m_FinalSequenceManager.AreAllProjectilesAvailable())
				{
					HandleMissionComplete();
				}
				break;
			case MissionSpawnManager.MissionType.BossBattle:
				if(m_AllBossesKilled && !InvokeExists("HandleMissionComplete",this) )
				{
					AddInvoke("HandleMissionComplete",this,0.5f);
				}
				break;
			default:
				HandleMissionComplete();
				break;
			}
		}
	}
	
	void m_Boss_OnSpriteDetonate (SpriteBase sender)
	{
		// Counts boss-layer sprites whose m_Detonating flag is false and sets the flag when at
		// most one remains.
		m_AllBossesDying = CountDetonatingSpritesForLayer("EnemyBoss") <= 1;
	}
	
	
	//with boss battles, when we know all enemyBosses are destroyed, pepare for mission complete
	void m_Boss_OnSpriteKill (SpriteBase sender)
	{
		//for mission controller 3D, when the boss expolodes, spawn items
		if(m_MissionChallengeState == MissionChallengeState.Completed)
		{
			// Drops one crate plus the fortune bonus and 2 to 14 gold bars, because the integer
			// Random.Range excludes its upper bound.
			PickupManager.ForceSpawnPickup(Pickup.PickupType.ItemCrate, sender.m_Transform.position, 1 + PickupManager.GetAdditionalQtyForFortune(2), sender.m_SphereColliderRadus);
			PickupManager.ForceSpawnPickup(Pickup.PickupType.GoldBar, sender.m_Transform.position, UnityEngine.Random.Range(2,15), sender.m_SphereColliderRadus);
			
			//gold shield sometimes dropped on mission 48 (for going to lower difficulty settings)
			if(MissionSpawnManager.mCurrentMission == MissionMap.Missions.Mission48 && (int)SaveSlots.mCurrentDifficulty >= (int) SaveSlots.Difficulty.Hard && Random.Range(0,3) == 0)
			{
				PickupManager.ForceSpawnPickup(Pickup.PickupType.GoldShield, sender.m_Transform.position,1, sender.m_SphereColliderRadus);
			}
			// Counts bosses still in use; at most one left sets the flag that CheckMissionSequence
			// waits for.
			m_AllBossesKilled = CountActiveSpritesForLayer("EnemyBoss") <= 1;
		}
	}
	
	/// <summary>
	/// A sprite counts as active when it is not available in its pool; the result is 0 when no
	/// sprite array exists.
	/// </summary>
	public int CountActiveSpritesForLayer(string layer)
	{
		int count = 0;
		if(SpriteBase.mAllSprites!=null)
		{
			for(int n=0;n<SpriteBase.mAllSprites.Length;n++)
			{
				if(!SpriteBase.mAllSprites[n].m_Available && SpriteBase.mAllSprites[n].m_LayerName == layer)
				{
					count++;
				}
			}
		}
		return count;
	}
	
	/// <summary>
	/// Unlike CountActiveSpritesForLayer, this expects SpriteBase.mAllSprites to be set.
	/// </summary>
	public int CountDetonatingSpritesForLayer(string layer)
	{
		int count = 0;
		for(int n=0;n<SpriteBase.mAllSprites.Length;n++)
		{
			if(!SpriteBase.mAllSprites[n].m_Detonating && SpriteBase.mAllSprites[n].m_LayerName == layer)
			{
				count++;
			}
		}
		return count;
	}
	
	public void HandleMissionComplete()
	{
		MusicController.Play(MusicController.Clip.MissionComplete,false);
		m_GameState = GameState.Over;
		// The highest mission only ever rises: with 12 recorded, completing mission 10 leaves 12.
		if(mPlayerInfo.m_HighestMissionCompleted < (int) MissionSpawnManager.mCurrentMission)
		{
			mPlayerInfo.m_HighestMissionCompleted = (int) MissionSpawnManager.mCurrentMission;
		}
		
		mPlayerInfo.m_TotalMissionsCompleted++;
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.missionCompletions,1);
		// Removing the backup means a later level start does not restore this finished mission.
		SharedCode.CheckPoint.DeleteBackup();
		MissionSummary.mSelf.Show ();
	}
}
