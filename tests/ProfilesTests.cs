/*
 * Drives the game's profile and save screens through PlayerSession, which takes click, type and
 * wait commands and prints the visible text. The tests check both what the screens show and the
 * Profiles XML that PlayerPrefs keeps. Each job test seeds a new temp data folder with a
 * playerprefs.txt, sets the static current profile and save ID, and only then starts the session.
 * The tests after FreshSave make no player: they reset Engine, write the XML straight into
 * PlayerPrefs and call PlayerInfo, SceneInfo and Overwrite directly. The game keeps its state in
 * statics, so every helper sets the ones the screens read before each run.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// Profiles and saved games: the jobs driven through the player (Splash → Profiles →
/// SavedGames → MissionMap/TutorialMission), then the rules they rest on.
/// </summary>
public class ProfilesTests
{
	const string Alice = "<Profile Name=\"Alice\" />";
	/// <summary>
	/// One save in slot 1 on Easy. Mission1 holds 3+2+1 stars and Mission2 holds 1+0+0, a total of
	/// 7. m_TotalPlaytime is 3725 seconds, and the {0} inside PlayerInfo takes the optional
	/// tutorial flag from Saved.
	/// </summary>
	const string AliceWithSave = "<Profile Name=\"Alice\" CaptionIdentity=\"2\"><SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\"><PlayerInfo><m_Level>12</m_Level><m_Gold>1500</m_Gold><m_TotalKills>345</m_TotalKills><m_HighestMissionCompleted>3</m_HighestMissionCompleted><m_TotalPlaytime>3725</m_TotalPlaytime>{0}</PlayerInfo><Missions><Mission1 Health_Stars=\"3\" Time_Stars=\"2\" Kills_Stars=\"1\" /><Mission2 Health_Stars=\"1\" Time_Stars=\"0\" Kills_Stars=\"0\" /></Missions></SaveGame></Profile>";
	const string TutorialDone = "<m_TutorialComplete>1</m_TutorialComplete>";

	/// <summary>
	/// rootAttributes is pasted straight after NextIdentity, so a non-empty value must begin with a
	/// space, as the maxDifficulty cases do. Profiles are concatenated in the order given, and the
	/// tests below expect the Profiles screen to list them in that order.
	/// </summary>
	static string Profiles(string rootAttributes, params string[] profiles)
	{
		return "<Profiles NextIdentity=\"2\"" + rootAttributes + ">" + string.Concat(profiles) + "</Profiles>";
	}

	/// <summary>
	/// Fills the {0} placeholder of AliceWithSave with the m_TutorialComplete element or with
	/// nothing, which is what decides whether loading the save opens MissionMap or TutorialMission.
	/// </summary>
	static string Saved(bool tutorialDone)
	{
		return string.Format(AliceWithSave, tutorialDone ? TutorialDone : "");
	}

	/// <summary>A player on a new data folder holding profilesXml (if any), started at scene and
	/// past its fade-in.</summary>
	static PlayerSession Start(string profilesXml, string scene, StringWriter output, out string data)
	{
		// A new folder for each call keeps one test from reading another test's stored
		// preferences.
		data = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// The preferences file holds one tab-separated line per key: a type tag, the key Profiles,
		// then the XML. With null the game starts with no stored profiles.
		if (profilesXml != null)
			File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + profilesXml + "\n");
		// SavedGames shows the current profile's slots, so only that scene is opened with Alice
		// picked; every other scene starts with no profile.
		global::Profiles.mCurrentProfile = scene == "SavedGames" ? "Alice" : string.Empty;
		// Clearing the save ID keeps one from an earlier test from carrying into this one.
		SaveSlots.mCurrentSaveGameID = string.Empty;
		PlayerSession session = new PlayerSession(data, output, scene);
		session.Do("wait 3");
		return session;
	}

	static PlayerSession Start(string profilesXml, string scene, StringWriter output)
	{
		string data;
		return Start(profilesXml, scene, output, out data);
	}

	static string Show(PlayerSession session)
	{
		return session.Show();
	}

	/// <summary>
	/// Parses the Profiles XML as the game last stored it; every call reads PlayerPrefs again, so
	/// it sees writes made since the previous call.
	/// </summary>
	static XmlDocument Stored()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(PlayerPrefs.GetString("Profiles"));
		return doc;
	}

	// ---- jobs ----

	[Fact]
	public void Splash_LeadsOnToProfiles()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(null, "Splash", output);
		// Four more seconds, seven in all, carry the splash on to the Profiles screen.
		session.Do("wait 4");
		Assert.Equal("Profiles", session.SceneName);
		Assert.Contains("New Profile", Show(session));
	}

	[Fact]
	public void CreateProfile_IsListedAndSurvivesARestart()
	{
		StringWriter output = new StringWriter();
		string data;
		PlayerSession session = Start(null, "Profiles", output, out data);
		// With no stored profiles, Profile1 is the New Profile entry; the name goes into the text
		// input and is confirmed.
		foreach (string command in new[] { "click Profile1", "click TextInput", "type Alice", "click InputOk", "wait 0.2" })
			session.Do(command);
		// The new profile is listed above the New Profile entry.
		Assert.Contains("Alice\nNew Profile", Show(session));
		Assert.Equal("Alice", Stored().SelectSingleNode("Profiles/Profile/@Name").Value);

		// A second session on the same data folder reads playerprefs.txt again, so finding Alice
		// there shows the profile was written to disk.
		PlayerSession restarted = new PlayerSession(data, output, "Profiles");
		restarted.Do("wait 3");
		Assert.Contains("Alice", Show(restarted));
	}

	[Fact]
	public void DeleteProfile_RemovesItAndItsSaves()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(Profiles("", Saved(false), "<Profile Name=\"Bob\" />"), "Profiles", output);
		// Alice is listed first, so Profile1 selects her; removing her Profile element removes her
		// SaveGame with it.
		foreach (string command in new[] { "click Profile1", "click Delete", "click DeleteProfileYes", "wait 0.2" })
			session.Do(command);
		Assert.DoesNotContain("Alice", Show(session));
		Assert.Contains("Bob", Show(session));
		Assert.Null(Stored().SelectSingleNode("//Profile[@Name='Alice']"));
	}

	[Fact]
	public void PickProfile_ShowsItsSaveSlots()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(Profiles("", "<Profile Name=\"Bob\" />", Saved(false)), "Profiles", output);
		// Bob comes first here, so Profile2 picks Alice.
		foreach (string command in new[] { "click Profile2", "click Load", "wait 4" })
			session.Do(command);
		Assert.Equal("SavedGames", session.SceneName);
		Assert.Equal("Alice", global::Profiles.mCurrentProfile);
		string shown = Show(session);
		Assert.Contains("Alice's Saved Games", shown);
		// Four slots are shown, and only slot 1 holds a save.
		Assert.Contains("Save 1\nEmpty Slot\nEmpty Slot\nEmpty Slot", shown);
	}

	[Fact]
	public void SlotDetails_ShowTheSavedPlayerAndItsStarTotal()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(Profiles("", Saved(false)), "SavedGames", output);
		session.Do("click Slot1");
		session.Do("wait 1");
		// difficulty 1, rank 12, experience 0, gold, kills 345, deaths 0, stars 3+2+1+1, Mission 4
		string shown = Show(session);
		Assert.Contains("Total Stars:", shown);
		// The pattern accepts anything around 1,500 on the gold line, so only the digit grouping
		// is fixed. The last value is 3725 seconds as 1 hour, 2 minutes and 5 seconds.
		Assert.Matches("1\n12\n0\n[^\n]*1,500[^\n]*\n345\n0\n7\nMission 4\n0\n01:02:05", shown);
	}

	[Fact]
	public void CreateNewSave_AtTheChosenDifficulty_StartsTheTutorial()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(Profiles("", Alice), "SavedGames", output);
		// On an empty slot, Slot1 opens the difficulty picker, where one DifficultyUp moves Easy
		// to Normal.
		foreach (string command in new[] { "click Slot1", "click DifficultyUp", "click DifficultyOk", "wait 4" })
			session.Do(command);
		XmlNode save = Stored().SelectSingleNode("//Profile[@Name='Alice']/SaveGame");
		Assert.Equal("Normal", save.Attributes["Difficulty"].Value);
		// Alice's profile carries no CaptionIdentity, and the first new save is given caption 1.
		Assert.Equal("1", save.Attributes["CaptionID"].Value);
		// The new save is made current before the tutorial scene loads.
		Assert.Equal(save.Attributes["ID"].Value, SaveSlots.mCurrentSaveGameID);
		Assert.Equal("TutorialMission", session.SceneName);
	}

	[Theory]
	[InlineData(true, "MissionMap")]
	[InlineData(false, "TutorialMission")]
	public void LoadSave_GoesToTheMapOnceTheTutorialIsDone(bool tutorialDone, string scene)
	{
		StringWriter output = new StringWriter();
		// Only the stored tutorial flag differs between the two cases; the current difficulty is
		// read from the save's Difficulty attribute in both.
		PlayerSession session = Start(Profiles("", Saved(tutorialDone)), "SavedGames", output);
		foreach (string command in new[] { "click Slot1", "click Load", "wait 4" })
			session.Do(command);
		Assert.Equal(scene, session.SceneName);
		Assert.Equal("1", SaveSlots.mCurrentSaveGameID);
		Assert.Equal(SaveSlots.Difficulty.Easy, SaveSlots.mCurrentDifficulty);
	}

	[Fact]
	public void DeleteSave_EmptiesItsSlot()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(Profiles("", Saved(false)), "SavedGames", output);
		foreach (string command in new[] { "click Slot1", "click Delete", "click DeleteSaveYes", "wait 0.2" })
			session.Do(command);
		// All four slots are empty afterwards, and the store holds no SaveGame at all.
		Assert.Contains("Empty Slot\nEmpty Slot\nEmpty Slot\nEmpty Slot", Show(session));
		Assert.Null(Stored().SelectSingleNode("//SaveGame"));
	}

	[Theory]
	[InlineData("ConfirmYes", "Normal")]
	[InlineData("ConfirmNo", "Easy")]
	public void ChangeDifficulty_WhenConfirmed_ResetsStarsAndMissionsButKeepsTheRest(string answer, string difficulty)
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(Profiles("", Saved(true)), "SavedGames", output);
		// The picker raises Easy to Normal, then a confirmation is answered; ConfirmNo must leave
		// the save as stored.
		foreach (string command in new[] { "click Slot1", "click ChangeDifficulty", "click DifficultyUp", "click DifficultyOk", "click " + answer, "wait 0.2" })
			session.Do(command);
		XmlNode save = Stored().SelectSingleNode("//SaveGame");
		Assert.Equal(difficulty, save.Attributes["Difficulty"].Value);
		// Confirming drops the Missions element and sets m_HighestMissionCompleted to -1, while
		// gold stays 1500 whichever answer is given.
		Assert.Equal(answer == "ConfirmYes", save.SelectSingleNode("Missions") == null);
		Assert.Equal(answer == "ConfirmYes" ? "-1" : "3", save.SelectSingleNode("PlayerInfo/m_HighestMissionCompleted").InnerText);
		Assert.Equal("1500", save.SelectSingleNode("PlayerInfo/m_Gold").InnerText);
		// The confirmation prompt closes after either answer.
		Assert.DoesNotContain("Are you sure", Show(session));
	}

	[Fact]
	public void Back_FromSavedGames_GoesToProfiles()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Start(Profiles("", Alice), "SavedGames", output);
		session.Do("click Back");
		session.Do("wait 2");
		Assert.Equal("Profiles", session.SceneName);
	}

	// ---- rules ----

	[Theory]
	[InlineData("", "Please enter a name")]
	[InlineData("alice", "\"alice\" already exists")]
	[InlineData("Bob", null)]
	public void ProfileName_MustBeGivenAndNew(string name, string error)
	{
		StringWriter output = new StringWriter();
		// With Alice stored, Profile2 is the New Profile entry. An empty name is refused, and so
		// is "alice", which differs from Alice only in case; so the duplicate check ignores case,
		// and the message quotes the name as it was typed.
		PlayerSession session = Start(Profiles("", Alice), "Profiles", output);
		foreach (string command in new[] { "click Profile2", "click TextInput", "type " + name, "click InputOk", "wait 0.2" })
			session.Do(command);
		XmlNodeList profiles = Stored().SelectNodes("//Profile");
		// A refused name leaves Alice as the only profile, and an accepted one is appended after
		// her.
		if (error != null)
		{
			Assert.Contains(error, Show(session));
			Assert.Equal(1, profiles.Count);
		}
		else
		{
			Assert.Equal(2, profiles.Count);
			Assert.Equal(name, profiles[1].Attributes["Name"].Value);
		}
	}

	[Theory]
	[InlineData(" maxDifficulty=\"Normal\"", 3, "Normal")]
	[InlineData(" maxDifficulty=\"Hard\"", 1, "Normal")]
	[InlineData("", 9, "Hard")]
	public void NewSaveDifficulty_IsCappedByTheUnlockedMaximum(string rootAttributes, int ups, string difficulty)
	{
		StringWriter output = new StringWriter();
		// Each DifficultyUp moves one step up from Easy. With maxDifficulty Normal, three ups stop
		// at Normal; with Hard, one up reaches Normal; with no attribute, nine ups end at Hard,
		// the top of the range.
		PlayerSession session = Start(Profiles(rootAttributes, Alice), "SavedGames", output);
		session.Do("click Slot1");
		for (int i = 0; i < ups; i++)
			session.Do("click DifficultyUp");
		session.Do("click DifficultyOk");
		Assert.Equal(difficulty, Stored().SelectSingleNode("//SaveGame/@Difficulty").Value);
	}

	static void FreshSave(string profilesXml)
	{
		// Engine.Reset is given a new folder name and a logger that discards its lines. The XML
		// then goes straight into PlayerPrefs, with Alice's save 1 made current.
		string data = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));
		Engine.Reset(data, line => { });
		PlayerPrefs.SetString("Profiles", profilesXml);
		global::Profiles.mCurrentProfile = "Alice";
		SaveSlots.mCurrentSaveGameID = "1";
		// Clears any LevelManager instance an earlier test left set, so these calls run outside a
		// level.
		LevelManager.mSelf = null;
	}

	[Fact]
	public void PlayerInfo_SaveAndLoad_RoundTripUnderTheSaveNode()
	{
		FreshSave(Profiles("", Saved(true), "<Profile Name=\"Bob\" />"));
		SharedCode.PlayerInfo info = new SharedCode.PlayerInfo();
		// Load reads the PlayerInfo of Alice's save 1, and Save(false) writes the changed fields
		// back under that same SaveGame node.
		info.Load();
		Assert.Equal(12, info.m_Level);
		info.m_Gold = 777;
		info.m_AdditionalBarter = 2;
		info.m_TotalPlaytime = 12.5f;
		info.m_CurrentWeaponSet = WeaponModWindow.WeaponSet.Set2;
		info.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke] = 4;
		// Modifiers are kept per weapon set: setting row 1 must leave row 0 at zero after the
		// round trip.
		info.m_WeaponModifiers[1, (int)WeaponButton.WeaponType.Booster_Fortune] = 3;
		info.Save(false);

		SharedCode.PlayerInfo loaded = new SharedCode.PlayerInfo();
		loaded.Load();
		Assert.Equal(777, loaded.m_Gold);
		Assert.Equal(2, loaded.m_AdditionalBarter);
		Assert.Equal(12.5f, loaded.m_TotalPlaytime);
		Assert.Equal(WeaponModWindow.WeaponSet.Set2, loaded.m_CurrentWeaponSet);
		Assert.Equal(4, loaded.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);
		Assert.Equal(3, loaded.m_WeaponModifiers[1, (int)WeaponButton.WeaponType.Booster_Fortune]);
		Assert.Equal(0, loaded.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Booster_Fortune]);
		// the save keeps its place, its stars and its tutorial flag; the other profile is untouched
		Assert.True(SharedCode.PlayerInfo.GetTutorialComplete());
		Assert.Equal(7, SharedCode.SceneInfo.GetTotalStarCount("1"));
		Assert.NotNull(Stored().SelectSingleNode("//Profile[@Name='Bob']"));
	}

	[Fact]
	public void LeavingTheTutorial_MarksItDone_WithoutStoringItsDefaultPlayer()
	{
		FreshSave(Profiles("", Saved(false)));
		// A LevelManager marked as the tutorial level makes SaveCumulativeStats set the tutorial
		// flag. The level's own player must not be written over the stored save, so the stored
		// kill count of 345 remains.
		Kit.Add<LevelManager>(Kit.Obj("LevelManager")).m_IsTutorialLevel = true;
		LevelManager.mPlayerInfo.SaveCumulativeStats();
		// Cleared at once so later tests do not run inside this level.
		LevelManager.mSelf = null;
		Assert.True(SharedCode.PlayerInfo.GetTutorialComplete());
		Assert.Equal("345", Stored().SelectSingleNode("//m_TotalKills").InnerText);
	}

	[Fact]
	public void CheckpointCopy_KeepsTheLifetimeTotals()
	{
		SharedCode.PlayerInfo checkpoint = new SharedCode.PlayerInfo();
		checkpoint.m_Gold = 100;
		checkpoint.m_TotalKills = 5;
		SharedCode.PlayerInfo current = new SharedCode.PlayerInfo();
		current.m_Gold = 300;
		current.m_TotalKills = 9;
		// CopyTo brings gold back from 300 to the checkpoint's 100 but leaves total kills at the
		// current 9.
		checkpoint.CopyTo(ref current);
		Assert.Equal(100, current.m_Gold);
		Assert.Equal(9, current.m_TotalKills);
		// The weapon item arrays are not shared after the copy, so writing into current leaves the
		// checkpoint's entry at 0.
		current.m_WeaponItems[0] = 1;
		Assert.Equal(0, checkpoint.m_WeaponItems[0]);
	}

	[Fact]
	public void MissionComplete_KeepsTheBestStarsOfEachRow()
	{
		FreshSave(Profiles("", Saved(true)));
		// Mission1 is the mission being completed; the save already holds 3, 2 and 1 stars for it.
		MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission1;
		// no damage, but too slow for any time star and no kills
		LevelManager.mSceneInfo = new SharedCode.SceneInfo();
		LevelManager.mSceneInfo.SetRequirements(10, 1, 100);
		LevelManager.mSceneInfo.m_MissionPlayTime_InSeconds = 1000;
		LevelManager.mSceneInfo.m_EnemiesSpawned = 10;
		SharedCode.PlayerInfo info = new SharedCode.PlayerInfo();
		info.Load();
		// Save(true) records a completion; each star row keeps the higher of the stored and the
		// new value, so 3, 2 and 1 remain.
		info.Save(true);
		XmlNode mission = SharedCode.PlayerInfo.GetMissionNode();
		Assert.Equal("3", mission.Attributes["Health_Stars"].Value);
		Assert.Equal("2", mission.Attributes["Time_Stars"].Value);
		Assert.Equal("1", mission.Attributes["Kills_Stars"].Value);

		// a first completion of Mission5 adds its stars to the total
		MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission5;
		// Mission5 has no node in the save yet, so its stars, at least 3, are added to the
		// existing total of 7.
		info.Save(true);
		mission = SharedCode.PlayerInfo.GetMissionNode();
		int stars = 0;
		foreach (string row in new[] { "Health_Stars", "Time_Stars", "Kills_Stars" })
			stars += SharedCode.ParseInt(mission.Attributes[row].Value);
		Assert.True(stars >= 3);
		Assert.Equal(7 + stars, SharedCode.SceneInfo.GetTotalStarCount("1"));
		// Restores the statics so later tests start on Mission1 with no scene info.
		MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission1;
		LevelManager.mSceneInfo = null;
	}

	[Fact]
	public void Overwrite_TakesAWholeProfilesDocument_AndIgnoresText()
	{
		FreshSave(Profiles("", Alice));
		// Text that is not a Profiles document leaves the store untouched; a whole document
		// replaces it, profiles and all.
		SharedCode.PlayerInfo.Overwrite("failed");
		Assert.NotNull(Stored().SelectSingleNode("//Profile[@Name='Alice']"));
		SharedCode.PlayerInfo.Overwrite(Profiles("", "<Profile Name=\"Carol\" />"));
		Assert.Null(Stored().SelectSingleNode("//Profile[@Name='Alice']"));
		Assert.NotNull(Stored().SelectSingleNode("//Profile[@Name='Carol']"));
	}
}
