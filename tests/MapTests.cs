/*
 * Drives the mission map, its help, credits and closing sequence with a PlayerSession started on a
 * profiles document written into a new temporary data folder, then checks the unlock rules
 * directly on MissionAnchor. Profiles_ and Mission build that document: each Mission element
 * carries its health, time and kill stars, and PlayerInfo gives the highest completed and last
 * played missions, counted from 0 (3 means Mission4, as mSave shows). Map clears the statics a
 * previous scene leaves, sets the current profile, slot, difficulty and whether a mission was won
 * last game, and loads the map. Stored then reads back attributes that the game saved into the
 * Profiles pref.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The mission map, its help, the credits and the end of the game, driven through the player from a
/// save of profile "Pilot", save game 1; then the unlock, star and prompt rules they rest on.
/// </summary>
public class MapTests
{
	/// <summary>A profiles document with one save on Easy: its missions (stars per row) and progress.</summary>
	static string Profiles_(int highest, int last, string missions, string rootAttributes = "")
	{
		// rootAttributes is pasted inside the Profiles tag as it is, so it must begin with a
		// space, as " maxDifficulty=\"Easy\"" does.
		return "<Profiles NextIdentity=\"2\"" + rootAttributes + "><Profile Name=\"Pilot\">"
			+ "<SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\"><PlayerInfo>"
			+ "<m_HighestMissionCompleted>" + highest + "</m_HighestMissionCompleted><m_LastMissionPlayed>" + last + "</m_LastMissionPlayed>"
			+ "</PlayerInfo><Missions>" + missions + "</Missions></SaveGame></Profile></Profiles>";
	}

	static string Mission(int number, int health, int time, int kills)
	{
		// Each of the three star kinds goes from 0 to 3 in these saves, at most 9 stars a mission.
		return "<Mission" + number + " Health_Stars=\"" + health + "\" Time_Stars=\"" + time + "\" Kills_Stars=\"" + kills + "\"/>";
	}

	/// <summary>Missions 1..count with all their stars (9 each).</summary>
	static string AllStars(int count)
	{
		StringBuilder b = new StringBuilder();
		for (int i = 1; i <= count; i++) b.Append(Mission(i, 3, 3, 3));
		return b.ToString();
	}

	// Mission1 done, Mission2 3 stars, Mission3 (a sequence) 1 of 3, Mission4 3: 16 stars, up to Mission4 completed.
	static readonly string mSave = Profiles_(3, 3, Mission(1, 3, 3, 3) + Mission(2, 2, 1, 0) + Mission(3, 1, 0, 0) + Mission(4, 1, 1, 1));

	/// <summary>A player started afresh on this save, on the map once its fade-in is over.</summary>
	static PlayerSession Map(string profiles, StringWriter output, bool missionCompleted = false)
	{
		// the game's statics outlive a session: no mission scene is left, and the map is seen for the first time
		LevelManager.mSelf = null;
		// The spawn manager's scene reference is cleared too, so nothing from a mission scene is
		// found on the map.
		MissionSpawnManager.mSelf = null;
		// The field is private, so it can only be reset through reflection; if the name or binding
		// flags stop matching it, GetField returns null and SetValue throws.
		typeof(MissionMap).GetField("mLastEnabledMissionCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
		string data = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + profiles + "\n");
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		// The prompt test passes true here, to open the map as it opens after a won mission.
		MissionMap.mMissionCompletedLastGame = missionCompleted;
		PlayerSession session = new PlayerSession(data, output, "Logo");
		// The session starts on Logo; LoadLevel builds the map at the end of the frame, and 3
		// seconds let its fade-in finish.
		Application.LoadLevel("MissionMap");
		session.Do("wait 3");
		return session;
	}

	/// <summary>An attribute of the stored profiles document.</summary>
	static string Stored(string path, string name)
	{
		XmlDocument doc = new XmlDocument();
		// SelectSingleNode takes an XPath: "/Profiles" is the root, and "//SaveGame" or
		// "//Profile" is the first such element anywhere; a missing node or attribute ends in a
		// NullReferenceException.
		doc.LoadXml(PlayerPrefs.GetString("Profiles"));
		return doc.SelectSingleNode(path).Attributes[name].Value;
	}

	// ---- the jobs ----

	[Fact]
	public void Browse_DragSnapsToTheNearestAnchor_PickShowsTitleAndStarRowsFromTheSave()
	{
		PlayerSession session = Map(mSave, new StringWriter());
		// With highest completed 3 (Mission4), the map opens on Mission4.
		Assert.Equal(MissionMap.Missions.Mission4, MissionMap.mSelectedMission);

		// drag the map right by about one anchor gap: Mission3 comes nearest the centre and is centred
		session.Do("mouse 512 414 down");
		// Twelve 8-pixel steps with the button held move the pointer 96 pixels, from 512 to 608,
		// where the release ends the drag.
		for (int i = 1; i <= 12; i++) session.Do("mouse " + (512 + 8 * i) + " 414 down");
		session.Do("mouse 608 414 up");
		session.Do("wait 2");
		Assert.Equal(MissionMap.Missions.Mission3, MissionMap.mSelectedMission);
		Assert.True(MissionAnchor.mMissionAnchors[(int)MissionMap.Missions.Mission3].Selected);

		session.Do("click Mission2");
		session.Do("wait 3");
		Assert.Equal(MissionMap.Missions.Mission2, MissionMap.mSelectedMission);
		string shown = session.Show();
		Assert.Contains("Mission 02", shown);
		Assert.Contains("Least Damage:", shown);
		Assert.Contains("Most Kills:", shown);
		// x 16 is the save's star total: 9 + 3 + 1 + 3.
		Assert.Contains("x 16", shown);
		MissionMapStarRow[] rows = MissionMapDetailsBox.mSelf.m_StarRows;
		// The rows follow Mission2's health, time and kill stars: 2, 1, 0.
		Assert.Equal(new[] { 2, 1, 0 }, new[] { rows[0].StarCount, rows[1].StarCount, rows[2].StarCount });
	}

	[Fact]
	public void Start_LockedSaysNotEnoughStars_UnlockedLoadsGlobalMissionWithThatMission()
	{
		// 3 stars: Mission4 (7 needed on Easy) is locked and shows its requirement
		StringWriter output = new StringWriter();
		// Highest 3 lets Mission4 be reached, but only the 3 health stars of Mission1 are earned.
		PlayerSession session = Map(Profiles_(3, 1, Mission(1, 3, 0, 0)), output);
		session.Do("click Mission4");
		session.Do("wait 3");
		Assert.Contains("7 Stars to Unlock", session.Show());
		session.Do("click Start");
		session.Do("wait 1");
		Assert.Contains("Not Enough Stars", session.Show());
		// A locked start leaves the player on MissionMap.
		Assert.Equal("MissionMap", session.SceneName);

		session = Map(mSave, output = new StringWriter());
		session.Do("click Mission3");
		session.Do("wait 3");
		session.Do("click Start");
		session.Do("wait 3");
		// The "load:" line in the session output shows the scene change, and the mission to spawn
		// is the one picked.
		Assert.Contains("load: GlobalMission", output.ToString());
		Assert.Equal(MissionMap.Missions.Mission3, MissionSpawnManager.mCurrentMission);
	}

	[Fact]
	public void Start_DeepSpaceWithoutTheAddIn_OpensTheAddInsPage_AndStaysLocked()
	{
		// Ten missions with all stars give 90, more than the 75 Mission31 needs on Easy, so only
		// the missing add-in keeps it locked.
		PlayerSession session = Map(Profiles_(30, 30, AllStars(10)), new StringWriter());
		Assert.Equal(MissionMap.Missions.Mission31, MissionMap.mSelectedMission);
		Assert.Contains("Purchase \"Deep Space\"\nAdd-In to Unlock", session.Show());
		session.Do("click Start");
		session.Do("wait 2");
		Assert.Equal("MissionMap", session.SceneName);
		Assert.True(InventoryHUD_BG.mSelf.gameObject.activeSelf);
		Assert.True(AddInsOverlay.mSelf.gameObject.activeInHierarchy);
		Assert.NotEqual(1, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.mission_pack_1));
	}

	[Fact]
	public void Help_PagesGoNextAndTheLastCloses()
	{
		PlayerSession session = Map(mSave, new StringWriter());
		session.Do("click Map Help");
		session.Do("wait 1");
		string shown = session.Show();
		Assert.Contains("MISSION MAP HELP", shown);
		Assert.Contains("1 / 4", shown);
		// Three Next clicks go from page 1 to 4, where the button reads Ok and the next click
		// closes the dialog.
		for (int i = 0; i < 3; i++) session.Do("click Help Next");
		Assert.Contains("4 / 4", session.Show());
		Assert.Equal("Ok", HelpDialog.mSelf.m_OkButton.m_Text.text);
		session.Do("click Help Next");
		Assert.False(HelpDialog.mSelf.gameObject.activeSelf);

		session.Do("click Map Help");
		// Close hides the dialog from its first page as well.
		session.Do("click Help Close");
		Assert.False(HelpDialog.mSelf.gameObject.activeSelf);
	}

	[Fact]
	public void Credits_CaptionsOneByOneThenTheMap_BackReturnsAtOnce()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Map(mSave, output);
		session.Do("click Credits");
		session.Do("wait 3");
		Assert.Equal("Credits", session.SceneName);
		string first = session.Show();
		Assert.Contains("Design and Programming", first);
		// Captions come one by one: Music is not yet shown after 3 seconds but is after 6, and 20
		// more seconds end the credits on the map.
		Assert.DoesNotContain("Music", first);
		session.Do("wait 3");
		Assert.Contains("Music", session.Show());
		session.Do("wait 20");
		Assert.Equal("MissionMap", session.SceneName);

		session.Do("wait 3");
		session.Do("click Credits");
		session.Do("wait 3");
		// Back leaves the credits at once, within a second of the click.
		session.Do("click Back");
		session.Do("wait 1");
		Assert.Equal("MissionMap", session.SceneName);
	}

	[Fact]
	public void TheEnd_CaptionsThenAdvanceResetsTheSaveToTheNextDifficulty_BackReturnsToTheMap()
	{
		// Mission30 done with all stars so far: The End shows above Mission30 and is unlocked
		StringWriter output = new StringWriter();
		// maxDifficulty is the highest level reached so far; Advance raises it in the stored root.
		PlayerSession session = Map(Profiles_(29, 29, AllStars(30), " maxDifficulty=\"Easy\""), output);
		session.Do("click TheEnd");
		session.Do("wait 6");
		// Once TheEnd is picked, the Start button reads "The End".
		Assert.Equal("The End", MissionMap.mSelf.m_ButtonStart.m_Text.text);
		session.Do("click Start");
		session.Do("wait 3");
		Assert.Equal("GameOverSequence", session.SceneName);
		// 45 seconds let the GameOverSequence run to the advance message.
		session.Do("wait 45");
		Assert.True(AdvanceDifficultyMessage.mSelf.gameObject.activeSelf);
		Assert.Contains("You completed the game on difficulty level \"1\"", session.Show());

		session.Do("click Advance");
		// Advance writes the new maximum at once; the save itself is reset to Normal only after
		// the two confirmations below.
		Assert.Equal("Normal", Stored("/Profiles", "maxDifficulty"));
		session.Do("click DifficultyOk");
		session.Do("click ConfirmYes");
		session.Do("wait 2");
		Assert.Equal("MissionMap", session.SceneName);
		Assert.Equal("Normal", Stored("//SaveGame", "Difficulty"));
		Assert.Equal(SaveSlots.Difficulty.Normal, SaveSlots.mCurrentDifficulty);
		// The reset save starts over with no mission completed, stored as -1.
		Assert.Equal(-1, LevelManager.mPlayerInfo.m_HighestMissionCompleted);

		// This save's last played value opens the map where Start leads to the closing sequence
		// without picking TheEnd; Back from it returns to the map and leaves the save on Easy.
		session = Map(Profiles_(29, 48, AllStars(30)), output = new StringWriter());
		session.Do("click Start");
		session.Do("wait 45");
		session.Do("click Back");
		session.Do("wait 2");
		Assert.Equal("MissionMap", session.SceneName);
		Assert.Equal("Easy", Stored("//SaveGame", "Difficulty"));
	}

	[Fact]
	public void Back_LoadsTheSavedGames()
	{
		StringWriter output = new StringWriter();
		PlayerSession session = Map(mSave, output);
		session.Do("click Back");
		session.Do("wait 1");
		Assert.Equal("SavedGames", session.SceneName);
	}

	// ---- the rules ----

	[Theory]
	[InlineData(SaveSlots.Difficulty.Easy, MissionMap.Missions.Mission1, 0)]
	[InlineData(SaveSlots.Difficulty.Easy, MissionMap.Missions.Mission4, 7)]     // henchmen 3, henchmen 3, sequence 1
	[InlineData(SaveSlots.Difficulty.Normal, MissionMap.Missions.Mission4, 14)]  // 6 + 6 + 2
	[InlineData(SaveSlots.Difficulty.Hard, MissionMap.Missions.Mission7, 45)]    // 4 x 9 + 3 + boss 6
	[InlineData(SaveSlots.Difficulty.Insane, MissionMap.Missions.Mission7, 45)]  // above Normal as Hard
	[InlineData(SaveSlots.Difficulty.Easy, MissionMap.Missions.Mission30, 73)]
	[InlineData(SaveSlots.Difficulty.Easy, MissionMap.Missions.Mission31, 75)]
	public void Unlock_StarsNeededAddUpThePerTypeRequirementsOfTheMissionsBefore(SaveSlots.Difficulty difficulty, MissionMap.Missions mission, int stars)
	{
		// The sum reads the current difficulty static, so it is set before the call.
		SaveSlots.mCurrentDifficulty = difficulty;
		Assert.Equal(stars, MissionAnchor.GetTotalStarsToUnlockMission(mission));
	}

	[Fact]
	public void Stars_AnchorsShowTheirStarsUpToTheHighestCompleted_LockAgainstTheTotal_TheEndAfterMission30()
	{
		// Mission5 has stars in the save but is past the highest completed (Mission4)
		PlayerSession session = Map(Profiles_(3, 3, Mission(1, 3, 3, 3) + Mission(2, 2, 1, 0) + Mission(3, 1, 0, 0) + Mission(5, 3, 3, 3)), new StringWriter());
		MissionAnchor[] anchors = MissionAnchor.mMissionAnchors;
		// 22 stars: 9 + 3 + 1 from Missions 1 to 3 and 9 from Mission5, which counts toward the
		// total though its anchor shows none.
		Assert.Equal(22, MissionMap.mSelf.m_CurrentStarCount);
		Assert.True(anchors[0].Completed);
		// A completed anchor hides its title text.
		Assert.False(anchors[0].m_Title.renderer.enabled);
		Assert.Equal("1 / 3", anchors[2].m_Title.text);                 // a sequence gives 3 stars at most
		Assert.Equal(0, anchors[4].m_StarsUnlockedThisMission);
		Assert.Equal("0 / 9", anchors[4].m_Title.text);
		Assert.False(anchors[4].Locked);                                 // 10 needed, 22 earned
		Assert.False(anchors[5].gameObject.activeSelf);                  // Mission6: not reached yet
		Assert.False(anchors[(int)MissionMap.Missions.TheEnd].gameObject.activeSelf);

		// AllStars(8) gives 72 stars, one short of Mission30's 73, while highest 29 makes every
		// anchor up to The End active.
		session = Map(Profiles_(29, 29, AllStars(8)), new StringWriter());
		anchors = MissionAnchor.mMissionAnchors;
		MissionAnchor end = anchors[(int)MissionMap.Missions.TheEnd];
		Assert.True(end.gameObject.activeSelf);
		Assert.True(end.Locked);                                         // 72 of the 73 stars Mission30 needs
		Assert.True(anchors[7].Completed);
		Assert.False(anchors[28].Locked);                                // Mission29 needs 70
		Assert.True(anchors[29].Locked);                                 // Mission30 needs 73, shown in red on the anchor
		Assert.Equal("73", anchors[29].m_Title.text);
		// Assert.Same checks that the locked title uses that very red material instance.
		Assert.Same(anchors[29].m_RedText, anchors[29].m_Title.renderer.sharedMaterial);
	}

	[Fact]
	public void Prompts_LeaderboardFromThreeMissions_RatingFromSix_EachOnlyOnce()
	{
		// Seven missions done and a mission won last game: the map shows the leaderboard prompt
		// first, not the rating one, and stores LeaderboardPrompted on the profile.
		PlayerSession session = Map(Profiles_(6, 6, AllStars(7)), new StringWriter(), true);
		session.Do("wait 5");
		Assert.True(LeaderboardSignInPrompt.mSelf.gameObject.activeSelf);
		Assert.False(RatingPrompt.mSelf.gameObject.activeSelf);
		Assert.Equal("1", Stored("//Profile", "LeaderboardPrompted"));
		session.Do("click Start");                                      // the map ignores its buttons meanwhile
		// While the prompt is up, Start starts no fade, so the fade state stays None.
		Assert.Equal(ScreenFade.FadeState.None, ScreenFade.mSelf.CurrentState);
		session.Do("click Sign In");                                    // the sign-in screen replaces the box; Back brings it back
		Assert.True(LeaderBoardSignIn.mSelf.gameObject.activeSelf);
		Assert.False(LeaderboardSignInPrompt.mSelf.m_PromptBox.activeSelf);
		session.Do("click Sign In Back");
		Assert.True(LeaderboardSignInPrompt.mSelf.m_PromptBox.activeSelf);
		session.Do("click Not Now");
		Assert.False(LeaderboardSignInPrompt.mSelf.gameObject.activeSelf);

		MissionMap.mMissionCompletedLastGame = true;
		// A second visit after a won mission now shows the rating prompt and stores
		// RatingPrompt="1" on the root.
		Application.LoadLevel("MissionMap");
		session.Do("wait 8");
		Assert.False(LeaderboardSignInPrompt.mSelf.gameObject.activeSelf);
		Assert.True(RatingPrompt.mSelf.gameObject.activeSelf);
		Assert.Equal("1", Stored("/Profiles", "RatingPrompt"));
		session.Do("click No Thanks");

		MissionMap.mMissionCompletedLastGame = true;
		// A third visit shows neither prompt, as both flags are now stored.
		Application.LoadLevel("MissionMap");
		session.Do("wait 8");
		Assert.False(LeaderboardSignInPrompt.mSelf.gameObject.activeSelf);
		Assert.False(RatingPrompt.mSelf.gameObject.activeSelf);
	}
}
