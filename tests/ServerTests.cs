/*
 * Runs the game's server-facing screens against a GameServer started on a free loopback port, with
 * SharedCode's three server URLs pointed at it. Each test checks what the screens show and what
 * the server's state holds afterwards. Tests seed the server by registering accounts and writing
 * stats, devices or clear requests straight into mState, then play through PlayerSession from the
 * Logo scene. Play sets the static current profile, save ID and difficulty on every start, because
 * the screens read them. The last test exercises the per-profile leaderboard counters through
 * PlayerPrefs alone, with no server running.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs that talk to the game server, run through the game's own classes against the server
/// stand-in on a free loopback port; and the stat counting they rest on.
/// </summary>
public class ServerTests
{
	const string Profile = "Pilot";

	/// <summary>One profile with one save; userID signs the profile in to the leaderboard.</summary>
	static string Profiles_(int userID)
	{
		// A positive userID adds UserID and UserName attributes, so the profile counts as signed
		// in; zero leaves them out. The save is on Easy, with one star in each of Mission1's rows.
		return "<Profiles NextIdentity=\"2\"><Profile Name=\"" + Profile + "\"" + (userID > 0 ? " UserID=\"" + userID + "\" UserName=\"bob\">" : ">")
			+ "<SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\"><PlayerInfo><m_HighestMissionCompleted>0</m_HighestMissionCompleted>"
			+ "<m_LastMissionPlayed>0</m_LastMissionPlayed></PlayerInfo><Missions><Mission1 Health_Stars=\"1\" Time_Stars=\"1\" Kills_Stars=\"1\"/></Missions>"
			+ "</SaveGame></Profile></Profiles>";
	}

	/// <summary>The server stand-in on a free port, the game's server settings pointing at it.</summary>
	static GameServer StartServer()
	{
		GameServer server = new GameServer(GameServer.FreePort());
		server.Start();
		PointAt(server.BaseUrl);
		return server;
	}

	static void PointAt(string baseUrl)
	{
		// All three roots come from one base URL, so data, support and LVG calls all reach this
		// server.
		SharedCode.TELLEREN_Data = baseUrl + "/data";
		SharedCode.TELLEREN_Support = baseUrl + "/support";
		SharedCode.LVG_Data = baseUrl + "/lvg";
	}

	/// <summary>A player started at the first scene (which makes the kept objects), then sent to scene.</summary>
	static PlayerSession Play(string scene, string profiles, StringWriter output)
	{
		string data = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		if (profiles != null)
			File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + profiles + "\n");
		// The statics are set before the session starts, so the first scene already sees profile
		// Pilot, save 1 and Easy.
		Profiles.mCurrentProfile = Profile;
		SaveSlots.mCurrentSaveGameID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		PlayerSession session = new PlayerSession(data, output, "Logo");
		if (scene != "Logo")
			Application.LoadLevel(scene);
		// past the scene's fade-in, during which no button takes a click
		session.Do("wait 4");
		return session;
	}

	static GameObject Named(string name)
	{
		// Only active objects match, so a hidden object with the same name is passed over.
		return Engine.Objects.Find(go => go.name == name && go.activeInHierarchy);
	}

	/// <summary>Opens the screen's sign-in dialog and signs in with name and password.</summary>
	static void SignIn(PlayerSession s, string name, string password)
	{
		s.Do("click Sign In");
		s.Do("click Member Name");
		s.Do("type " + name);
		s.Do("click Password");
		s.Do("type " + password);
		s.Do("click Sign In OK");
		// The wait lets the sign-in reply arrive before the caller reads the screen.
		s.Do("wait 0.5");
	}

	static void GiveStats(GameServer server, int id, double kills, double stars)
	{
		// Writes straight into the server's account state, so setting a score needs no request;
		// First throws if the id was never registered.
		GameServer.Account a = server.mState.Accounts.First(x => x.Id == id);
		a.Stats["kills"] = kills;
		a.Stats["stars"] = stars;
	}

	[Fact]
	public void Leaderboard_ShowsServerRows_AndSignsInOnlyWithTheRightPassword()
	{
		using (GameServer server = StartServer())
		{
			int bob = server.Register("bob", "pw");
			// Both expected scores in this file fit ten points a kill and a hundred a star: bob's
			// 7 kills and 2 stars give 270, and 4 kills and 1 star give 140 in the upload test.
			GiveStats(server, bob, 7, 2);
			GiveStats(server, server.Register("amy", "x"), 30, 1);
			for (int i = 1; i <= 6; i++)
				GiveStats(server, server.Register("low" + i, "x"), 0, 0);
			PlayerSession s = Play("Leaderboard", Profiles_(0), new StringWriter());

			string board = s.Show();
			Assert.Contains("(not signed in)", board);
			Assert.True(board.IndexOf("amy") < board.IndexOf("bob"), board);
			Assert.DoesNotContain("low6", board);

			// A page holds six rows: dragging the scroll bar down shows the last ones.
			Camera cam = Camera.main;
			Vector3 knob = cam.WorldToScreenPoint(Named("Leaderboard Scroll Button").renderer.bounds.center);
			Vector3 end = cam.WorldToScreenPoint(Named("Leaderboard Scroll Bar").renderer.bounds.min);
			// Invariant formatting writes the coordinates with a dot in any culture, so the
			// command parses. The drag presses the knob's centre, moves to the bar's bottom edge
			// and releases there.
			s.Do(FormattableString.Invariant($"mouse {knob.x} {knob.y} down"));
			s.Do(FormattableString.Invariant($"mouse {knob.x} {end.y} down"));
			s.Do(FormattableString.Invariant($"mouse {knob.x} {end.y} up"));
			Assert.Contains("low6", s.Show());

			SignIn(s, "bob", "nope");
			Assert.Contains("Invalid member name or password.", s.Show());
			// A wrong password leaves the user ID at 0.
			Assert.Equal(0, Profiles.GetUserID());

			// After the error is dismissed, only the password is typed again; the member name from
			// before is still in its field.
			s.Do("click Sign In Error OK");
			s.Do("click Password");
			s.Do("type pw");
			s.Do("click Sign In OK");
			s.Do("wait 0.5");
			Assert.Contains("Signed in as bob", s.Show());
			Assert.Equal(bob, Profiles.GetUserID());

			// Clicking Sign In while signed in signs out, which drops the user ID back to 0.
			s.Do("click Sign In");
			Assert.Contains("(not signed in)", s.Show());
			Assert.Equal(0, Profiles.GetUserID());
		}
	}

	[Fact]
	public void Ticker_ShowsTheTopPlayersFromTheServer()
	{
		using (GameServer server = StartServer())
		{
			GiveStats(server, server.Register("bob", "pw"), 7, 2);
			PlayerSession s = Play("Logo", null, new StringWriter());
			s.Do("wait 1");
			Assert.Contains("#1   bob   Score:  270", s.Show());
		}
	}

	[Fact]
	public void MissionMap_ShowsTheSignedInUsersScore_AndItsBackgroundRequestsRunClean()
	{
		using (GameServer server = StartServer())
		{
			int bob = server.Register("bob", "pw");
			GiveStats(server, bob, 7, 2);
			StringWriter output = new StringWriter();
			// Profiles_(bob) signs the profile in, so the map shows bob's score from the server.
			PlayerSession s = Play("MissionMap", Profiles_(bob), output);

			Assert.Contains("SCORE:  270", s.Show());
			// A positive InstallID, no quit and no logged exception show that the map's background
			// requests completed.
			Assert.True(AppGlobal.InstallID > 0);
			Assert.False(s.Quit);
			Assert.DoesNotContain("exception", output.ToString());
		}
	}

	[Fact]
	public void SavedMission_UploadsTheStats_WhichThenAppearOnTheBoard()
	{
		using (GameServer server = StartServer())
		{
			int bob = server.Register("bob", "pw");
			PlayerSession s = Play("MissionMap", Profiles_(bob), new StringWriter());
			// Counts are reset first, so the upload carries exactly 4 kills and 1 star.
			SharedCode.LeaderBoardStats.ResetAll();
			SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.kills, 4);
			SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.stars, 1);

			// Showing the saving message starts the upload, and ten seconds lets it finish, so
			// nothing is left waiting.
			SavingMessage.mSelf.Show(true);
			s.Do("wait 10");

			Assert.False(SharedCode.LeaderBoardStats.WaitingToUpload);
			Application.LoadLevel("Leaderboard");
			s.Do("wait 1");
			string board = s.Show();
			Assert.Contains("bob", board);
			Assert.Contains("140", board);
		}
	}

	[Fact]
	public void DeviceData_TwoDevicesRegister_AndTheSecondRestoresTheFirstsSave()
	{
		using (GameServer server = StartServer())
		{
			int bob = server.Register("bob", "pw");
			// the first device (data folder): a new save, which goes to the server, then registered
			PlayerSession s = Play("SavedGames", Profiles_(bob), new StringWriter());
			// Slot2 is empty, so the click opens the difficulty picker and OK creates a second
			// save at the picker's starting difficulty.
			foreach (string command in new[] { "click Slot2", "click DifficultyOk", "wait 0.5" })
				s.Do(command);
			string firstSave = PlayerPrefs.GetString("Profiles");
			// Splitting on the SaveGame tag yields one piece more than there are saves, so 2 means
			// the seeded save plus the new one.
			Assert.Equal(2, firstSave.Split("<SaveGame ").Length - 1);
			Application.LoadLevel("DeviceData");
			s.Do("wait 4");
			SignIn(s, "bob", "pw");
			s.Do("click Register Device");
			s.Do("wait 0.5");

			// the second device
			StringWriter output = new StringWriter();
			s = Play("DeviceData", Profiles_(0), output);
			Assert.Contains("This device has not been registered.", s.Show());
			SignIn(s, "bob", "pw");
			s.Do("click Register Device");
			s.Do("wait 0.5");
			string list = s.Show();
			Assert.Contains("Current Device (cannot restore to self)", list);
			Assert.Contains("This device is registered.", list);
			// Both registrations are stored under bob's account.
			Assert.Equal(2, server.mState.Devices.Count(d => d.AccountId == bob));

			s.Do("click Restore");
			s.Do("click Confirm Yes");
			s.Do("wait 5");
			// The restore replaces this device's Profiles with the first device's XML exactly,
			// reloads Splash and leaves one request in the clear queue.
			Assert.Equal(firstSave, PlayerPrefs.GetString("Profiles"));
			Assert.Contains("load: Splash", output.ToString());
			Assert.Single(server.mState.ClearQueue);
		}
	}

	[Fact]
	public void RestoredDevice_ClearsItsOwnSaveAtTheNextStart()
	{
		using (GameServer server = StartServer())
		{
			int bob = server.Register("bob", "pw");
			Play("Logo", Profiles_(0), new StringWriter());
			// The device record carries this machine's identifier, and the clear request refers to
			// it through MemberDeviceId 500; the ids only need to match each other.
			server.mState.Devices.Add(new GameServer.MemberDevice { Id = 500, AccountId = bob, DeviceID = SystemInfo.deviceUniqueIdentifier });
			server.mState.ClearQueue.Add(new GameServer.ClearRequest { Id = 600, MemberDeviceId = 500 });

			new PlayerSession(Engine.DataDir, new StringWriter()).Do("wait 4");   // the device's next start
			// The stored profiles become the empty-profile XML, and the server's clear queue is
			// drained.
			Assert.Equal(Profiles.mEmptyProfileXML, PlayerPrefs.GetString("Profiles"));
			Assert.Empty(server.mState.ClearQueue);
		}
	}

	[Fact]
	public void AddInsPage_OpenedRightAfterTheServersCopyArrives_ShowsItsCounts()
	{
		using (GameServer server = StartServer())
		{
			PlayerSession s = Play("Logo", Profiles_(0), new StringWriter());
			// Add-ins are loaded before the server holds any copy. The copy is then placed on the
			// server under this device's identifier, and the shop opened soon after must show it.
			SharedCode.AddIns.Load(true);
			server.mState.Data[SystemInfo.deviceUniqueIdentifier] = new GameServer.DeviceData { AddIns = "<AddIns gold_10k=\"2\" advanced_stacking=\"1\" />" };
			Application.LoadLevel("MissionMap");
			foreach (string command in new[] { "wait 4", "click Shop", "wait 3", "click ADD-INS", "wait 1" })
				s.Do(command);
			string shown = s.Show();
			// The x 2 matches the count of 2 in the server's copy.
			Assert.Contains("x 2\nBuy\nUse", shown);
			Assert.Contains("Active", shown);
		}
	}

	[Fact]
	public void SavedGames_NamesTheNewerVersion_WhenTheServerKnowsOne()
	{
		using (GameServer server = StartServer())
		{
			// A server version of 1.1 against the game's 1.0 is reported as available. The second
			// run sets the server to the game's own version, and the trailing newline checks that
			// nothing follows 1.0.
			server.mState.AppVersion = "1.1";
			PlayerSession s = Play("Logo", Profiles_(0), new StringWriter());
			Application.LoadLevel("SavedGames");
			s.Do("wait 4");
			Assert.Contains("Version 1.0 (1.1 available)", s.Show());

			server.mState.AppVersion = AppGlobal.mVersion;
			s = Play("Logo", Profiles_(0), new StringWriter());
			Application.LoadLevel("SavedGames");
			s.Do("wait 4");
			Assert.Contains("Version 1.0\n", s.Show());
		}
	}

	[Fact]
	public void WithoutTheServer_TheScreensReportTheFailure()
	{
		// FreePort gives a port no server is started on, so every request fails to connect.
		PointAt("http://127.0.0.1:" + GameServer.FreePort());
		StringWriter output = new StringWriter();
		PlayerSession s = Play("Leaderboard", Profiles_(0), output);
		Assert.Contains("Failed to download leaderboard statistics.", s.Show());

		SignIn(s, "bob", "pw");
		Assert.Equal(0, Profiles.GetUserID());
		Assert.Contains("An unknown error occurred", s.Show());

		Application.LoadLevel("DeviceData");
		s.Do("wait 4");
		SignIn(s, "bob", "pw");
		Assert.Contains("An unknown error occurred", s.Show());
		// The screens must handle each failure without an exception reaching the log.
		Assert.DoesNotContain("exception", output.ToString());
	}

	[Fact]
	public void MapVisit_OfABuildThatIsNotGenuine_EndsTheGame()
	{
		using (GameServer server = StartServer())
		{
			PlayerSession s = Play("Logo", Profiles_(0), new StringWriter());
			// With the genuine flag cleared, visiting the map must end the session.
			Application.mGenuine = false;
			Application.LoadLevel("MissionMap");
			s.Do("wait 4");
			Assert.True(s.Quit);
		}
	}

	[Fact]
	public void LeaderBoardStats_CountPerProfile_KeptUntilUploaded()
	{
		string dir = Path.Combine(Path.GetTempPath(), "stats-" + Guid.NewGuid().ToString("N"));
		// Loading from a new folder starts every counter at zero, and each count is kept under the
		// current profile's name.
		PlayerPrefs.Load(dir);
		Profiles.mCurrentProfile = "A";
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.kills, 2);
		// Increments accept fractions, so A's kills reach 2 + 1.5 = 3.5.
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.kills, 1.5f);
		Profiles.mCurrentProfile = "B";
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.deaths, 1);
		// Profile B has counted a death but no kills.
		Assert.Contains("kills=\"0\"", SharedCode.LeaderBoardStats.Data);

		// A restart reads back what each profile counted.
		PlayerPrefs.Load(dir);
		Profiles.mCurrentProfile = "A";
		Assert.Contains("kills=\"3.5\"", SharedCode.LeaderBoardStats.Data);
		Assert.False(SharedCode.LeaderBoardStats.WaitingToUpload);   // nobody signed in

		// ResetAll clears only the current profile: after a reload, B still has its death while
		// A's kills stay 0, so the reset was stored as well.
		SharedCode.LeaderBoardStats.ResetAll();
		Assert.Contains("kills=\"0\"", SharedCode.LeaderBoardStats.Data);
		PlayerPrefs.Load(dir);
		Profiles.mCurrentProfile = "B";
		Assert.Contains("deaths=\"1\"", SharedCode.LeaderBoardStats.Data);
		Profiles.mCurrentProfile = "A";
		Assert.Contains("kills=\"0\"", SharedCode.LeaderBoardStats.Data);
	}
}
