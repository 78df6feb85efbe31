/*
 * Plays missions of the GlobalMission scene through a PlayerSession and checks the rules behind
 * them. Mission builds each run from a new data folder holding a one-profile save, after setting
 * the static profile, save, difficulty and mission the scene reads. Fresh clears sprite and pause
 * statics left over from a previous test. Play presses Play and keeps the mouse down; WaitFor then
 * steps the session a second at a time until a condition holds, and PlayToCheckpoint combines the
 * two to reach Mission4's first checkpoint. The rule tests call MissionSpawnManager, SceneInfo and
 * CheckPoint directly, some on a started mission and some on objects built inside the test.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;
using Missions = MissionMap.Missions;
using RowType = MissionMapStarRow.RowType;

/// <summary>
/// A mission: the jobs played through the player's GlobalMission scene, then the rules
/// they rest on (spawn tables, order and delays, stars from the stats, checkpoint snapshots).
/// </summary>
public class MissionTests
{
	/// <summary>
	/// Save shared by every data folder: profile Pilot, save 1 on Easy, highest mission completed
	/// 2, and no Missions element yet.
	/// </summary>
	const string Save = "<Profiles NextIdentity=\"2\"><Profile Name=\"Pilot\"><SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\"><PlayerInfo><m_HighestMissionCompleted>2</m_HighestMissionCompleted></PlayerInfo></SaveGame></Profile></Profiles>";

	/// <summary>
	/// Makes a new GUID-named folder holding only that save. Each session therefore starts from the
	/// same prefs, and the backup test can reuse one folder across two sessions.
	/// </summary>
	static string NewData()
	{
		string data = Path.Combine(Path.GetTempPath(), "mission-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + Save + "\n");
		return data;
	}

	/// <summary>A fresh start of the program: the last test's scene goes (as a scene change would take
	/// it) and nothing is left of its sprites or pause.</summary>
	static void Fresh()
	{
		SpriteBase.ResetStatic();
		PauseButton.mGamePaused = false;
	}

	/// <summary>The mission picked as the map does, in the save of "Pilot", loaded from a fresh data folder.</summary>
	static PlayerSession Mission(Missions mission, StringWriter output, SaveSlots.Difficulty difficulty = SaveSlots.Difficulty.Easy, string data = null)
	{
		// These statics are set before the session that starts in GlobalMission is created. The
		// mission goes into both the spawn manager and the map's selection.
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		SaveSlots.mCurrentDifficulty = difficulty;
		MissionSpawnManager.mCurrentMission = MissionMap.mSelectedMission = mission;
		Fresh();
		// Callers can pass a data folder to keep its prefs and backup between sessions; otherwise
		// a new one is made.
		return new PlayerSession(data ?? NewData(), output, "GlobalMission");
	}

	/// <summary>Mission control's Play, then the mouse held down (steering in place, cannons firing).</summary>
	static void Play(PlayerSession s)
	{
		// Waits three seconds for mission control to come up, presses Play, and allows one more
		// second before the state must be Playing. The mouse is still down when Play returns;
		// tests release it with a mouse up at the same point.
		s.Do("wait 3");
		s.Do("click Play");
		s.Do("wait 1");
		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);
		s.Do("mouse 100 384 down");
	}

	/// <summary>
	/// Steps the session one second at a time, for at most the given number of waits, and stops
	/// early once done holds. It returns done's final value, so a condition met on the last wait
	/// still passes.
	/// </summary>
	static bool WaitFor(PlayerSession s, Func<bool> done, int seconds)
	{
		try
		{
			for (int i = 0; i < seconds && !done(); i++)
				s.Do("wait 1");
		}
		catch (NullReferenceException e)
		{
			Assert.Fail(e.ToString());
		}
		return done();
	}

	/// <summary>
	/// Plays Mission4 on Easy until the first checkpoint is recorded; data is passed through so a
	/// caller can reuse the folder.
	/// </summary>
	static PlayerSession PlayToCheckpoint(StringWriter output, string data = null)
	{
		PlayerSession s = Mission(Missions.Mission4, output, SaveSlots.Difficulty.Easy, data);
		Play(s);
		// the first wave flies in and fires at the ship
		Assert.True(WaitFor(s, () => LevelManager.mSelf.CountActiveSpritesForLayer("EnemyWeapon") > 0, 60), output.ToString());
		Assert.True(LevelManager.mSelf.CountActiveSpritesForLayer("Enemy") > 0);
		// Waits up to 300 seconds for the first checkpoint. Each failure message is the session's
		// output so far.
		Assert.True(WaitFor(s, () => LevelManager.mSelf.m_CheckPoints.Count == 1, 300), output.ToString());
		return s;
	}

	// ---- jobs ----

	[Fact]
	public void HenchmenMission_WavesToCheckpointAndEnd_SummarySavesStars_NextGoesToTheMap()
	{
		StringWriter output = new StringWriter();
		PlayerSession s = PlayToCheckpoint(output);
		// The banner is read from the screen, and by now at least one shot must have been counted.
		Assert.Contains("CHECKPOINT REACHED", s.Show());
		Assert.True(LevelManager.mSceneInfo.m_ShotsFired > 0);

		// The summary appears once the mission ends; 15 more seconds pass before its rows are
		// read.
		Assert.True(WaitFor(s, () => MissionSummary.mSelf.gameObject.activeSelf, 300), output.ToString());
		Assert.Equal(LevelManager.GameState.Over, LevelManager.mSelf.m_GameState);
		s.Do("wait 15");
		string shown = s.Show();
		Assert.Contains("Ship Damage:", shown);
		Assert.Contains("Enemies Killed:", shown);

		// The profile in prefs now holds a Mission4 node with a Kills_Stars attribute, and the
		// highest completed mission has risen from 2 to 3.
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(PlayerPrefs.GetString("Profiles", ""));
		XmlNode mission = doc.SelectSingleNode("//SaveGame[@ID='1']/Missions/Mission4");
		Assert.NotNull(mission);
		Assert.NotNull(mission.Attributes["Kills_Stars"]);
		Assert.Equal("3", doc.SelectSingleNode("//SaveGame[@ID='1']/PlayerInfo/m_HighestMissionCompleted").InnerText);

		// Next returns to the map, and no checkpoint backup is left behind.
		s.Do("click Next");
		s.Do("wait 5");
		Assert.Equal("MissionMap", s.SceneName);
		Assert.False(SharedCode.CheckPoint.BackupExists);
	}

	[Fact]
	public void BossMission_EndsWhenTheBossDies()
	{
		StringWriter output = new StringWriter();
		// Mission6 has no spawn triggers. Once its summary shows, the first boss ship's sprite
		// must be m_Available.
		PlayerSession s = Mission(Missions.Mission6, output);
		Play(s);
		Assert.Empty(MissionSpawnManager.mSelf.m_SpawnTriggers);
		Assert.True(WaitFor(s, () => MissionSummary.mSelf.gameObject.activeSelf, 120), output.ToString());
		Assert.True(LevelManager.mSelf.m_BossManager.m_EnemyBossShips[0].m_SpriteBase.m_Available);
		s.Do("wait 10");
		Assert.Contains("Mission Time:", s.Show());
	}

	[Fact]
	public void SequenceMission_EndsWhenItsPatternIsDone()
	{
		StringWriter output = new StringWriter();
		PlayerSession s = Mission(Missions.Mission3, output);
		Play(s);
		// Mission3's final sequence manager is enabled within five seconds, and when the summary
		// shows, all its projectiles are m_Available.
		PatternSpawnManager pattern = EnvironmentList.mSelf.m_FinalSequenceManager;
		Assert.NotNull(pattern);
		s.Do("wait 5");
		Assert.True(pattern.enabled);
		Assert.True(WaitFor(s, () => MissionSummary.mSelf.gameObject.activeSelf, 200), output.ToString());
		Assert.True(pattern.AreAllProjectilesAvailable());
	}

	[Fact]
	public void Death_WithTheLastLife_ShowsGameOver_AndRestartStartsTheMissionAgain()
	{
		StringWriter output = new StringWriter();
		// On Insane the run starts with a single life, so one death ends the game.
		PlayerSession s = Mission(Missions.Mission4, output, SaveSlots.Difficulty.Insane);
		Play(s);
		Assert.Equal(1, LevelManager.mPlayerInfo.m_Lives);
		// The mouse is released, and the game over screen must then appear within 120 seconds.
		s.Do("mouse 100 384 up");
		Assert.True(WaitFor(s, () => GameOverBG.mSelf.gameObject.activeSelf, 120), output.ToString());
		s.Do("wait 2");
		string shown = s.Show();
		Assert.Contains("RESTART", shown);
		Assert.Contains("EXIT", shown);

		// Restart starts the mission over: the state is back at Initializing, the Play button
		// shows, and the spawn index is 0.
		s.Do("click Restart");
		s.Do("wait 6");
		Assert.Equal(LevelManager.GameState.Initializing, LevelManager.mSelf.m_GameState);
		Assert.Contains("PLAY", s.Show());
		Assert.Equal(0, LevelManager.mSceneInfo.m_EnemySpawnIndex);
	}

	[Fact]
	public void Death_RespawnsWhileLivesLast_ThenGameOverReloadsTheCheckpoint()
	{
		StringWriter output = new StringWriter();
		PlayerSession s = PlayToCheckpoint(output);
		// The checkpoint time is kept to check where the reload lands.
		float checkpointTime = LevelManager.mSelf.m_CheckPoints[0].m_SceneInfo.m_Time;
		s.Do("wait 10");

		// a lethal hit detonates the ship, as a collision does: with lives left it comes back
		int lives = LevelManager.mPlayerInfo.m_Lives;
		if (PlayerShip.mSelf.m_SpriteBase.ApplyDamage(10000, null)) PlayerShip.mSelf.m_SpriteBase.Detonate();
		s.Do("wait 4");
		// Four seconds after the hit, one life is gone and the ship is alive again.
		Assert.Equal(lives - 1, LevelManager.mPlayerInfo.m_Lives);
		Assert.True(PlayerShip.mSelf.m_IsAlive);

		// the last life is lost
		LevelManager.mPlayerInfo.m_Lives = 1;
		if (PlayerShip.mSelf.m_SpriteBase.ApplyDamage(10000, null)) PlayerShip.mSelf.m_SpriteBase.Detonate();
		// With lives at 1, the same hit ends the game. Checkpoint on the game over screen then
		// resumes play within three seconds of the checkpoint time.
		Assert.True(WaitFor(s, () => GameOverBG.mSelf.gameObject.activeSelf, 30), output.ToString());
		s.Do("wait 2");
		s.Do("click Checkpoint");
		s.Do("wait 6");

		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);
		Assert.True(PlayerShip.mSelf.m_IsAlive);
		Assert.InRange(LevelManager.mSceneInfo.m_Time, checkpointTime, checkpointTime + 3);
	}

	[Fact]
	public void InterruptedMission_WithABackup_ResumesAtItsCheckpointOnTheNextStart()
	{
		StringWriter output = new StringWriter();
		string data = NewData();
		// The first session stops at the checkpoint and leaves a backup in the shared folder.
		PlayToCheckpoint(output, data);
		Assert.True(SharedCode.CheckPoint.BackupExists);
		float checkpointTime = LevelManager.mSelf.m_CheckPoints[0].m_SceneInfo.m_Time;

		// the app is closed here; the next start forgets the mission
		MissionSpawnManager.mCurrentMission = Missions.Mission1;
		// Mission and difficulty are set to other values, so the asserts below pass only if the
		// backup restored them.
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Insane;
		Fresh();
		// Starts a new session from Logo on the same folder. Within eight seconds it is playing
		// GlobalMission, Mission4 on Easy, at most six seconds past the checkpoint time.
		PlayerSession s = new PlayerSession(data, output, "Logo");
		s.Do("wait 8");
		Assert.Equal("GlobalMission", s.SceneName);
		Assert.Equal(Missions.Mission4, MissionSpawnManager.mCurrentMission);
		Assert.Equal(SaveSlots.Difficulty.Easy, SaveSlots.mCurrentDifficulty);
		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);
		Assert.InRange(LevelManager.mSceneInfo.m_Time, checkpointTime, checkpointTime + 6);
	}

	[Fact]
	public void Pause_MissionMenu_ReloadsTheCheckpoint_AndExitLeavesForTheMap()
	{
		StringWriter output = new StringWriter();
		PlayerSession s = PlayToCheckpoint(output);
		float checkpointTime = LevelManager.mSelf.m_CheckPoints[0].m_SceneInfo.m_Time;
		// The mouse is released and ten more seconds pass, so the reload has some distance to go
		// back.
		s.Do("mouse 100 384 up");
		s.Do("wait 10");

		s.Do("click Pause");
		s.Do("wait 1");
		Assert.True(PauseButton.mGamePaused);
		s.Do("click MENU");
		// The Mission page of the pause menu offers Checkpoint, which unpauses the game and
		// resumes play within three seconds of the checkpoint time.
		s.Do("click Mission");
		s.Do("wait 1");
		s.Do("click Checkpoint");
		s.Do("wait 6");
		Assert.False(PauseButton.mGamePaused);
		Assert.Equal(LevelManager.GameState.Playing, LevelManager.mSelf.m_GameState);
		Assert.InRange(LevelManager.mSceneInfo.m_Time, checkpointTime, checkpointTime + 3);

		s.Do("click Pause");
		s.Do("click MENU");
		s.Do("click Mission");
		s.Do("wait 1");
		// Exit Mission on the same page goes back to the map.
		s.Do("click Exit Mission");
		s.Do("wait 5");
		Assert.Equal("MissionMap", s.SceneName);
	}

	// ---- rules ----

	[Theory]
	[InlineData(Missions.Mission4, 2, true)]
	[InlineData(Missions.Mission40, 2, true)]
	[InlineData(Missions.Mission3, 0, true)]
	[InlineData(Missions.Mission6, 0, false)]
	public void SpawnTables_FollowTheMissionType(Missions mission, int checkpointSteps, bool hasWaves)
	{
		// Only the spawn manager's setup is read; nothing is played. Mission4 and Mission40 have
		// two checkpoint steps, Mission3 has waves without any, and Mission6 has no triggers at
		// all.
		Mission(mission, new StringWriter());
		MissionSpawnManager.SpawnTrigger[] triggers = MissionSpawnManager.mSelf.m_SpawnTriggers;
		Assert.Equal(hasWaves, triggers.Length > 0);
		Assert.Equal(checkpointSteps, Array.FindAll(triggers, t => t.m_EndCheckpoint).Length);
		// When a mission has checkpoint steps, its last trigger is one of them.
		if (checkpointSteps > 0)
			Assert.True(triggers[triggers.Length - 1].m_EndCheckpoint);
		// Every trigger that names an enemy (all but Pause and ShipGroup steps) needs its enemy
		// manager initialized.
		foreach (MissionSpawnManager.SpawnTrigger t in triggers)
			if (t.m_TriggerType != MissionSpawnManager.TriggerType.Pause && t.m_TriggerType != MissionSpawnManager.TriggerType.ShipGroup)
				Assert.True(MissionSpawnManager.mSelf.m_InitializedEnemyManagers[(int)t.m_EnemyType]);
		Assert.True(MissionSpawnManager.mSelf.m_TimeRequirement > 0);
	}

	[Fact]
	public void SortSpanTriggers_ShufflesOnlyInsideEachSpan_CheckpointAndPauseStepsStay()
	{
		// Builds nine sequential steps with distinct enemy types E + i. Steps 3 and 8 end a
		// checkpoint, and step 4 is replaced by a three-second Pause.
		var E = MissionSpawnManager.EnemyType.SnakeDrone_Unarmed;
		var T = MissionSpawnManager.TriggerType.Sequential;
		MissionSpawnManager.SpawnTrigger[] triggers = new MissionSpawnManager.SpawnTrigger[9];
		for (int i = 0; i < triggers.Length; i++)
			triggers[i] = new MissionSpawnManager.SpawnTrigger(E + i, T, 1, 0f, i == 3 || i == 8);
		triggers[4] = new MissionSpawnManager.SpawnTrigger(MissionSpawnManager.EnemyType.Length, MissionSpawnManager.TriggerType.Pause, 0, 3f);
		// A shallow clone, so Assert.Same compares the very trigger objects before and after
		// sorting.
		MissionSpawnManager.SpawnTrigger[] before = (MissionSpawnManager.SpawnTrigger[])triggers.Clone();

		// The sort is repeated 20 times because the shuffle can come out differently on each call.
		for (int n = 0; n < 20; n++)
		{
			MissionSpawnManager.SortSpanTriggers(ref triggers);
			Assert.Same(before[3], triggers[3]);
			Assert.Same(before[4], triggers[4]);
			Assert.Same(before[8], triggers[8]);
			// The spans are 0 to 2 and 5 to 7 (the ranges exclude their end), and each slot must
			// hold a trigger from its own span.
			for (int i = 0; i < 3; i++) Assert.Contains(triggers[i], before[0..3]);
			for (int i = 5; i < 8; i++) Assert.Contains(triggers[i], before[5..8]);
		}
	}

	[Fact]
	public void UpdateSpawn_FirstStepAfterThreeSeconds_SequentialStepWaitsForItsShips()
	{
		// The mission is only set up; its time is driven by hand.
		Mission(Missions.Mission4, new StringWriter());
		SharedCode.SceneInfo info = LevelManager.mSceneInfo;
		MissionSpawnManager spawns = MissionSpawnManager.mSelf;
		info.m_Time = 10;
		// Initialized at time 10, with the first step then forced to Sequential.
		spawns.Initialize();
		spawns.m_SpawnTriggers[0].m_TriggerType = MissionSpawnManager.TriggerType.Sequential;

		// 12.9 is less than three seconds after 10, so no step starts. At 13 the first step starts
		// and the index moves to 1.
		info.m_Time = 12.9f;
		spawns.UpdateSpawn();
		Assert.Equal(0, info.m_EnemySpawnIndex);
		info.m_Time = 13f;
		spawns.UpdateSpawn();
		Assert.Equal(1, info.m_EnemySpawnIndex);
		Assert.Equal(MissionSpawnManager.TriggerType.Sequential, spawns.m_CurrentSpawnTrigger.m_TriggerType);

		// the first step's ships are out: nothing more until they are gone
		info.m_Time = 60f;
		spawns.UpdateSpawn();
		Assert.Equal(1, info.m_EnemySpawnIndex);
		// Resetting every enemy manager clears the first step's ships, after which the next step
		// starts.
		foreach (EnemyManager m in UnityEngine.Object.FindObjectsOfType(typeof(EnemyManager))) m.ResetAll();
		info.m_Time = 63f;
		spawns.UpdateSpawn();
		Assert.Equal(2, info.m_EnemySpawnIndex);
	}

	[Theory]
	[InlineData(Missions.Mission4, RowType.Health, 50, 3)]
	[InlineData(Missions.Mission4, RowType.Health, 150, 2)]
	[InlineData(Missions.Mission4, RowType.Health, 250, 1)]
	[InlineData(Missions.Mission4, RowType.Health, 300, 0)]
	[InlineData(Missions.Mission4, RowType.Time, 90, 3)]
	[InlineData(Missions.Mission4, RowType.Time, 140, 2)]
	[InlineData(Missions.Mission4, RowType.Time, 199, 1)]
	[InlineData(Missions.Mission4, RowType.Kills, 9, 3)]
	[InlineData(Missions.Mission4, RowType.Kills, 5, 1)]
	[InlineData(Missions.Mission4, RowType.Kills, 4, 0)]
	[InlineData(Missions.Mission6, RowType.Kills, 10, 0)]
	[InlineData(Missions.Mission3, RowType.Time, 10, 0)]
	public void Stars_FromTheMissionStats(Missions mission, RowType row, int stat, int stars)
	{
		// SetRequirements gets fixed arguments. stat is written into damage, play time and kills
		// alike, so one number drives whichever row is asked; ten enemies spawned makes kills out
		// of 10.
		SharedCode.SceneInfo info = new SharedCode.SceneInfo();
		info.SetRequirements(100f, 1, 100);
		info.m_MissionTotalDamage = stat;
		info.m_MissionPlayTime_InSeconds = stat;
		info.m_EnemiesSpawned = 10;
		info.m_EnemiesKilled = stat;

		XmlDocument doc = new XmlDocument();
		// Earlier stars come from this element's attributes (Health 2, Time 1, Kills 0) and are
		// checked as existing.
		doc.LoadXml("<Mission4 Health_Stars=\"2\" Time_Stars=\"1\" Kills_Stars=\"0\"/>");
		string value; string[] goals; int earned, existing;
		// For Mission4, damage 50 earns 3 stars and 300 earns none; play time 90 earns 3 and 199
		// earns 1; kills 9 earn 3 and 4 earn none. Mission6 kills and Mission3 time earn none at
		// the values given, and goals always hold three entries.
		info.GetMissionStatValuesForRowType(mission, row, out value, out goals, out earned, out existing, doc.DocumentElement);
		Assert.Equal(stars, earned);
		Assert.Equal(3, goals.Length);
		Assert.Equal(row == RowType.Health ? 2 : row == RowType.Time ? 1 : 0, existing);
	}

	[Fact]
	public void CheckPoint_KeepsACopy_AndItsBackupRestoresPlayerAndScene()
	{
		Fresh();
		// A new data folder with log lines dropped; no scene is loaded.
		Engine.Reset(NewData(), line => { });
		MissionSpawnManager.mCurrentMission = Missions.Mission10;
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Hard;
		SharedCode.PlayerInfo player = new SharedCode.PlayerInfo();
		player.m_Gold = 1234;
		// An arbitrary cell of the weapon grid, checked after the round trip.
		player.m_WeaponModifiers[1, 5] = 7;
		player.m_CurrentWeaponSet = WeaponModWindow.WeaponSet.Set2;
		SharedCode.SceneInfo scene = new SharedCode.SceneInfo();
		scene.m_Time = 42.5f;
		scene.m_EnemySpawnIndex = 4;

		// Building the checkpoint copies the player and the scene: changing the originals
		// afterwards leaves it at 42.5 and 1234. It also leaves the backup that BackupExists finds
		// below.
		SharedCode.CheckPoint checkpoint = new SharedCode.CheckPoint(player, scene, new Planet[0], new ScrollingBackground[0], null);
		scene.m_Time = 99;
		player.m_Gold = 0;
		Assert.Equal(42.5f, checkpoint.m_SceneInfo.m_Time);
		Assert.Equal(1234, checkpoint.m_PlayerInfo.m_Gold);

		// The statics are changed so that LoadBackup_Awake has to restore Mission10 and Hard from
		// the backup.
		MissionSpawnManager.mCurrentMission = Missions.Mission1;
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		Assert.True(SharedCode.CheckPoint.BackupExists);
		SharedCode.CheckPoint.LoadBackup_Awake();
		Assert.Equal(Missions.Mission10, MissionSpawnManager.mCurrentMission);
		Assert.Equal(SaveSlots.Difficulty.Hard, SaveSlots.mCurrentDifficulty);

		SharedCode.CheckPoint restored = new SharedCode.CheckPoint(new Planet[0], new ScrollingBackground[0]);
		// LoadBackup fills this new checkpoint from the backup, including the weapon grid cell and
		// the current set. A second new checkpoint then gets false.
		Assert.True(restored.LoadBackup());
		Assert.False(new SharedCode.CheckPoint(new Planet[0], new ScrollingBackground[0]).LoadBackup());
		Assert.Equal(42.5f, restored.m_SceneInfo.m_Time);
		Assert.Equal(4, restored.m_SceneInfo.m_EnemySpawnIndex);
		Assert.Equal(1234, restored.m_PlayerInfo.m_Gold);
		Assert.Equal(7, restored.m_PlayerInfo.m_WeaponModifiers[1, 5]);
		Assert.Equal(WeaponModWindow.WeaponSet.Set2, restored.m_PlayerInfo.m_CurrentWeaponSet);

		// Deleting the backup is what makes BackupExists false.
		SharedCode.CheckPoint.DeleteBackup();
		Assert.False(SharedCode.CheckPoint.BackupExists);
	}
}
