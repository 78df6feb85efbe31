/*
 * Checks the add-in inventory kept in SharedCode.AddIns, first by calling it directly and then by
 * clicking through a PlayerSession. Every test begins on a new temporary data folder from
 * NewDataDir, reached through Fresh, through AddInsPage or directly. A session is built only after
 * a playerprefs.txt holding the Save profile is written and the current profile and slot statics
 * are set. The inventory, the save-slot id and the inventory's last screen live in process-wide
 * statics, so Dispose puts the screen back to MENU and runs Fresh. Tests that talk to the data
 * server point SharedCode.TELLEREN_Data at a local GameServer and restore it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using AddInType = AddInsWindow.AddInType;

/// <summary>
/// Add-ins: the rules of the inventory (counts per save slot, use, the server's copy,
/// the signed validation reply), then the Add-Ins page jobs driven through the player.
/// </summary>
public class AddInsTests : IDisposable
{
	/// <summary>Leaves no add-ins, open menu or mission behind for the next test.</summary>
	public void Dispose()
	{
		// mLastSelectedScreen is a static that outlives the test, so it is set back to "MENU"
		// here.
		InventoryHUD_BG.mLastSelectedScreen = "MENU";
		Fresh();
	}

	static string NewDataDir()
	{
		// A GUID in the folder name gives each call its own directory, so no test sees files that
		// another one wrote.
		string data = Path.Combine(Path.GetTempPath(), "addins-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		return data;
	}

	/// <summary>The last scene gone (as a scene change takes it), a fresh engine (empty PlayerPrefs)
	/// and an empty add-in inventory.</summary>
	static void Fresh()
	{
		// The logger passed to the engine drops every line.
		Engine.Reset(NewDataDir(), line => { });
		LevelManager.mSelf = null;
		// After the reset, Load(true) rereads the inventory from the now empty prefs, and clearing
		// the event log means GetEventLog checks see only what this test did.
		SharedCode.AddIns.Load(true);
		SharedCode.AddIns.ClearEventLog();
	}

	static int Count(AddInType type)
	{
		// The count is what is left of a type: for a consumable, what was bought less what any
		// save slot used, as the first test traces.
		return SharedCode.AddIns.GetPurchasedAddins(type);
	}

	// ---- rules ----

	[Fact]
	public void Consumables_AreSharedByTheSaveSlots_AndADeletedSlotGivesBackWhatItUsed()
	{
		Fresh();
		SharedCode.AddIns.IncreaseAddIn(AddInType.gold_10k, 2);
		SharedCode.AddIns.Save_Permanent();

		SaveSlots.mCurrentSaveGameID = "1";
		// Two bought and slot 1 uses one, so slot 2 sees 1 left.
		SharedCode.AddIns.UseAddIn(AddInType.gold_10k, 1);
		SaveSlots.mCurrentSaveGameID = "2";
		Assert.Equal(1, Count(AddInType.gold_10k));
		SharedCode.AddIns.UseAddIn(AddInType.gold_10k, 1);
		// The third use finds 0 left and changes nothing, so the count stays 0 and does not go
		// below it.
		SharedCode.AddIns.UseAddIn(AddInType.gold_10k, 1); // none left: nothing is used
		Assert.Equal(0, Count(AddInType.gold_10k));

		// stored: a restart reads the same, and deleting save 1 releases its use
		SharedCode.AddIns.Load(true);
		Assert.Equal(0, Count(AddInType.gold_10k));
		// A slot is named "SG_" plus its save id, the same form as the Slot IDs of the used-counts
		// document; after the release and a reload, slot 1's use is given back and 2 bought less 1
		// used by slot 2 leaves 1.
		SharedCode.AddIns.Release_SaveSlotUsed("SG_1");
		SharedCode.AddIns.Load(true);
		Assert.Equal(1, Count(AddInType.gold_10k));
		// gold_50k was never touched, so the release gives back nothing but what slot 1 used.
		Assert.Equal(0, Count(AddInType.gold_50k));
	}

	[Fact]
	public void PermanentAddIns_CountOneOnceBought_AndNothingUnlocksThemUnbought()
	{
		Fresh();
		foreach (AddInType type in new[] { AddInType.ranks_advanced, AddInType.advanced_stacking, AddInType.mission_pack_1 })
			Assert.Equal(0, Count(type));

		SharedCode.AddIns.IncreaseAddIn(AddInType.mission_pack_1, 1);
		SharedCode.AddIns.IncreaseAddIn(AddInType.mission_pack_1, 1);
		// A second purchase of a permanent add-in still counts 1, which matters because the gate
		// compares with 1 exactly.
		Assert.Equal(1, Count(AddInType.mission_pack_1)); // the Deep Space gate tests == 1
	}

	[Fact]
	public void ServerCopy_ReplacesTheInventory_ButNotWithTextThatIsNotXml()
	{
		Fresh();
		SharedCode.AddIns.Overwrite_Permanent("<AddIns ranks_advanced=\"1\" gold_50k=\"3\" />");
		SharedCode.AddIns.Overwrite_Used("<AddIns_Used><Slot ID=\"SG_7\" gold_50k=\"1\" /></AddIns_Used>");
		Assert.Equal(1, Count(AddInType.ranks_advanced));
		// The permanent copy says 3 gold_50k and slot SG_7 used 1, so the count is 3 - 1 = 2: a
		// use by any slot counts against the total.
		Assert.Equal(2, Count(AddInType.gold_50k));
		Assert.True(SharedCode.AddIns.DataExists);

		// Text that is not XML leaves the last good inventory in place, so ranks_advanced still
		// reads 1.
		SharedCode.AddIns.Overwrite_Permanent("failed");
		Assert.Equal(1, Count(AddInType.ranks_advanced));
	}

	[Fact]
	public void UsesOutsideAMission_AreKept_WhenAMissionIsReset()
	{
		Fresh();
		SharedCode.AddIns.IncreaseAddIn(AddInType.attribute_points, 1);
		SaveSlots.mCurrentSaveGameID = "1";
		SharedCode.AddIns.UseAddIn(AddInType.attribute_points, 1);
		SharedCode.AddIns.CheckpointReached();
		SharedCode.AddIns.ResetToCheckpoint();
		SharedCode.AddIns.ResetToMission();
		// The use came before the checkpoint and outside a mission, so neither reset gives it
		// back: 1 bought less 1 used is 0.
		Assert.Equal(0, Count(AddInType.attribute_points));
	}

	static string Signed(string body)
	{
		// The reply is the body, the separator "|!|" and CreateSerial of the body; the theory
		// below expects the purchase to be added only when that serial belongs to the very body
		// sent.
		return body + "|!|" + SharedCode.CreateSerial(body);
	}

	[Theory]
	[InlineData("signed", 1)]
	[InlineData("wrong signature", 0)]
	[InlineData("unsigned", 0)]
	[InlineData("failed", 0)]
	public void ValidationReply_AddsThePurchaseOnlyWhenItsSignatureMatches(string reply, int expected)
	{
		Fresh();
		string body = "gold_10k|1|T100";
		switch (reply)
		{
			case "signed": reply = Signed(body); break;
			// This serial is made from a body that differs from the sent one only in its second
			// field, so it does not match the body.
			case "wrong signature": reply = body + "|!|" + SharedCode.CreateSerial("gold_10k|5|T100"); break;
			case "unsigned": reply = body; break;
		}
		// A "failed" reply reaches this call as the literal text, with no separator at all.
		StoreKitValidationDialog.HandleValdationResponse(reply);
		Assert.Equal(expected, Count(AddInType.gold_10k));
		// Reloading shows that an accepted purchase was stored and not only held in memory.
		SharedCode.AddIns.Load(true);
		Assert.Equal(expected, Count(AddInType.gold_10k));
	}

	// ---- the jobs of the Add-Ins page, through the player (the map's shop, a mission) ----

	const string Save = "<Profiles NextIdentity=\"2\"><Profile Name=\"Pilot\"><SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\"><PlayerInfo><m_Gold>500</m_Gold><m_AttributePoints>2</m_AttributePoints></PlayerInfo><Missions/></SaveGame></Profile></Profiles>";

	/// <summary>The mission map of save 1 (500 gold), after grant (a test's own call), with the Add-Ins page open.</summary>
	static PlayerSession AddInsPage(StringWriter output, Action grant = null)
	{
		string data = NewDataDir();
		// One tab-separated line stores Save under the key Profiles, the key the game's
		// PlayerPrefs reads the profiles document from.
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + Save + "\n");
		// Profile, slot and difficulty are statics the game reads, so they are set before the
		// session is built on the Logo scene.
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		PlayerSession session = new PlayerSession(data, output, "Logo");
		// The inventory is reloaded from this session's prefs before grant runs, so whatever grant
		// saves with Save_Permanent is what the page later shows.
		SharedCode.AddIns.Load(true);
		SharedCode.AddIns.ClearEventLog();
		if (grant != null)
			grant();
		// LoadLevel only records the scene to build at the end of the frame; the waits that follow
		// let the map and then the shop settle before each click.
		Application.LoadLevel("MissionMap");
		session.Do("wait 3");
		session.Do("click Shop");
		session.Do("wait 3");
		session.Do("click ADD-INS");
		session.Do("wait 1");
		return session;
	}

	[Fact]
	public void OpenPage_ShowsEveryAddInWithTitleAndPrice()
	{
		PlayerSession s = AddInsPage(new StringWriter());
		string shown = s.Show();
		// Every type from 0 up to AddInType.Length must show its title with a line starting with
		// "$" right after it.
		for (int i = 0; i < (int)AddInType.Length; i++)
			Assert.Contains(AddInsWindow.GetItemTitle((AddInType)i) + "\n$", shown);
		// Show gives the texts on screen one per line, so a title and its price are checked as
		// adjacent lines.
		Assert.Contains("$10,000 Gold\n$0.99\n", shown);
		Assert.Contains("Deep Space\n$1.99\n", shown);
	}

	[Fact]
	public void Buy_IsRefusedByTheStore_NothingIsAdded_AndTheLogRecordsIt()
	{
		PlayerSession s = AddInsPage(new StringWriter());
		// Buy opens the first listed add-in, the $10,000 gold one, as its description shows.
		s.Do("click Buy");
		Assert.Contains("Add $10,000 gold to your inventory.", s.Show());
		s.Do("click Purchase");
		Assert.Contains("Purchase Failed!", s.Show());
		Assert.Equal(0, Count(AddInType.gold_10k));
		Assert.Contains("GoogleIABManager_purchaseFailedEvent", SharedCode.AddIns.GetEventLog());
		// The purchase fails, so the count stays 0, and the event log starts with "Errors
		// occurred" and names the failed-purchase event.
		Assert.StartsWith("Errors occurred", SharedCode.AddIns.GetEventLog());
	}

	[Fact]
	public void Restore_FindsNothingBought()
	{
		PlayerSession s = AddInsPage(new StringWriter());
		s.Do("click Support");
		s.Do("click Restore");
		Assert.Contains("Restore request sent!", s.Show());
		// The restore query succeeds but reports 0 items, so every count stays 0.
		Assert.Contains("queryInventorySucceededEvent | arg1: 0", SharedCode.AddIns.GetEventLog());
		for (int i = 0; i < (int)AddInType.Length; i++)
			Assert.Equal(0, Count((AddInType)i));
	}

	[Fact]
	public void Support_OpensTheSupportPageOfThisInstallAndGame()
	{
		PlayerSession s = AddInsPage(new StringWriter());
		s.Do("click Support");
		s.Do("click Contact");
		// The last URL opened is the one Contact asked for; did and dif are matched only by where
		// they stand in it.
		string url = Application.mOpenedURLs[Application.mOpenedURLs.Count - 1];
		Assert.StartsWith(SharedCode.TELLEREN_Support + "?did=", url);
		// sid is the serial of the install id and the game id joined by a colon, so the page can
		// check the pair.
		Assert.Contains("&inid=" + AppGlobal.InstallID + "&sid=" + SharedCode.CreateSerial(AppGlobal.InstallID + ":" + SharedCode.mGameID) + "&dif=", url);
		Assert.EndsWith("&gid=" + SharedCode.mGameID, url);
	}

	[Fact]
	public void PromoCode_AnEmptyCodeIsRefused()
	{
		PlayerSession s = AddInsPage(new StringWriter());
		s.Do("click Redeem");
		// OK with nothing typed keeps the promo dialog open and sends nothing, so no PromoCode
		// entry reaches the event log.
		s.Do("click Promo OK");
		Assert.Contains("Please enter a promo code", s.Show());
		Assert.True(InputPromoCodeDialog.mSelf.gameObject.activeSelf);
		Assert.DoesNotContain("PromoCode", SharedCode.AddIns.GetEventLog());
	}

	[Fact]
	public void Use_AGrantedGoldAddIn_AddsGold_AndCountsItDown()
	{
		PlayerSession s = AddInsPage(new StringWriter(), () =>
		{
			SharedCode.AddIns.IncreaseAddIn(AddInType.gold_10k, 1);
			SharedCode.AddIns.Save_Permanent();
		});
		// The granted add-in shows on the page as "x 1".
		Assert.Contains("x 1", s.Show());
		s.Do("click Use");
		// Using it adds 10,000 to the save's 500 gold, giving 10500, and the count drops to 0.
		Assert.Equal(10500, LevelManager.mPlayerInfo.m_Gold);
		Assert.Equal(0, Count(AddInType.gold_10k));
		Assert.Contains("+ $10,000", s.Show());
	}

	[Fact]
	public void LevelCap_StopsExperienceAtTheAdvancedRankLimit_AndShowsTheAdvancedRanksPrompt()
	{
		string data = NewDataDir();
		// Inserting m_Level 19 starts the pilot one level below the cap, so one level's worth of
		// experience reaches it.
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + Save.Replace("<m_Gold>", "<m_Level>19</m_Level><m_Gold>") + "\n");
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		// The mission to spawn and the map's selection are both set to Mission4, and the session
		// starts straight in GlobalMission, where "click Play" begins it.
		MissionSpawnManager.mCurrentMission = MissionMap.mSelectedMission = MissionMap.Missions.Mission4;
		PlayerSession s = new PlayerSession(data, new StringWriter(), "GlobalMission");
		SharedCode.AddIns.Load(true);
		s.Do("wait 3");
		s.Do("click Play");
		s.Do("wait 2");

		// Exactly m_ExperienceToNextLevel lifts level 19 to the limit, which the next assert and
		// the "Level 20 reached!" text show to be 20.
		PlayerExperienceMeter3D.IncrementExperience(LevelManager.mPlayerInfo.m_ExperienceToNextLevel);
		Assert.Equal(AddInsWindow.mAdvancedRankLimit, LevelManager.mPlayerInfo.m_Level);
		s.Do("wait 2");
		Assert.Contains("Level 20 reached!", s.Show());

		int experience = LevelManager.mPlayerInfo.m_ExperienceTotalCurrent;
		// At the cap, more experience is dropped: adding 50 leaves the total as it was.
		PlayerExperienceMeter3D.IncrementExperience(50);
		Assert.Equal(experience, LevelManager.mPlayerInfo.m_ExperienceTotalCurrent);

		// The prompt's button opens the Add-Ins overlay on the Advanced Ranks price.
		s.Do("click Advanced Rank Add-Ins");
		Assert.True(AddInsOverlay.mSelf.gameObject.activeInHierarchy);
		Assert.Contains("Advanced Ranks\n$2.99", s.Show());
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0)]
	public void UseDuringAMission_IsGivenBackWhenTheMissionIsLeft_UnlessItWasCompletedAndSaved(bool complete, int left)
	{
		string data = NewDataDir();
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + Save + "\n");
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		MissionSpawnManager.mCurrentMission = MissionMap.mSelectedMission = MissionMap.Missions.Mission4;
		PlayerSession s = new PlayerSession(data, new StringWriter(), "GlobalMission");
		SharedCode.AddIns.Load(true);
		// One attribute_points_5 is granted and stored before the mission starts, so the pause
		// menu's Add-Ins page can use it.
		SharedCode.AddIns.IncreaseAddIn(AddInType.attribute_points_5, 1);
		SharedCode.AddIns.Save_Permanent();
		s.Do("wait 3");
		s.Do("click Play");
		s.Do("wait 2");
		s.Do("click PauseButton");
		s.Do("click ADD-INS");
		s.Do("wait 0.5");
		s.Do("click Use");
		// The save holds 2 attribute points, and the add-in adds 5, giving 7.
		Assert.Equal(7, LevelManager.mPlayerInfo.m_AttributePoints);
		Assert.Equal(0, Count(AddInType.attribute_points_5));
		s.Do("click Done");

		if (complete)
		{
			// Completing the mission and waiting lets it save, so the stored profile already holds
			// the 7 points before the mission is left.
			LevelManager.mSelf.HandleMissionComplete();
			s.Do("wait 10");
			Assert.Contains("<m_AttributePoints>7</m_AttributePoints>", PlayerPrefs.GetString(Profiles.PrefsKey, ""));
		}
		LevelManager.ExitMission();
		// The use is given back only when it was not saved with a completed mission: 1 left after
		// an abandoned run, 0 after a completed one.
		Assert.Equal(left, Count(AddInType.attribute_points_5));
	}

	[Fact]
	public void PurchaseTheStoreReports_GoesToTheServer_WhoseReceiptCheckRefusesIt_AndTheLogIsUploaded()
	{
		string dataUrl = SharedCode.TELLEREN_Data;
		// FreePort gives a port for a local server; the data URL is switched to it, and the
		// finally puts the static URL back for later tests.
		using (GameServer server = new GameServer(GameServer.FreePort()))
		{
			server.Start();
			SharedCode.TELLEREN_Data = server.BaseUrl + "/data";
			try
			{
				PlayerSession s = AddInsPage(new StringWriter());
				// CompletePurchaseForTest reports a purchase as finished by the store; after two
				// seconds the session has sent it to the server as a SaveADTrans with
				// pid=gold_10k.
				GoogleIAB.CompletePurchaseForTest(new GooglePurchase { productId = "gold_10k", orderId = "GPA.1", originalJson = "{}", signature = "sig" });
				s.Do("wait 2");
				Assert.Contains(server.mState.Transactions, t => t.StartsWith("SaveADTrans") && t.Contains("pid=gold_10k"));
				// The server's receipt check refuses it, so nothing is added.
				Assert.Equal(0, Count(AddInType.gold_10k));

				s.Do("click Done");
				s.Do("wait 2");
				// Done uploads the event log, whose LogIABEvent entry records the failed
				// validation reply.
				Assert.Contains(server.mState.Log, l => l.StartsWith("LogIABEvent") && l.Contains("HandleValdationResponse = failed"));
				Assert.Equal(0, Count(AddInType.gold_10k));
			}
			finally
			{
				SharedCode.TELLEREN_Data = dataUrl;
			}
		}
	}

	[Fact]
	public void ATransactionTheServerMissed_IsSentAgainOnTheNextVisit_AndForgottenOnceTheServerHasIt()
	{
		string dataUrl = SharedCode.TELLEREN_Data;
		int port = GameServer.FreePort();
		// No server listens on this port yet, so the first send of the transaction fails.
		SharedCode.TELLEREN_Data = "http://127.0.0.1:" + port + "/data";
		try
		{
			PlayerSession s = AddInsPage(new StringWriter());
			string receipt = "{\"orderId\":\"GPA.1\",\"productId\":\"gold_10k\"}";
			GoogleIAB.CompletePurchaseForTest(new GooglePurchase { productId = "gold_10k", orderId = "GPA.1", originalJson = receipt, signature = "s&g" });
			s.Do("wait 2");
			// The failed transaction is kept in the translog pref as a Trans element naming its
			// product.
			Assert.Contains("Trans productid=\"gold_10k\"", PlayerPrefs.GetString("translog", ""));

			using (GameServer server = new GameServer(port))
			{
				server.Start();
				// Initialize runs what opening the Add-Ins page again does: the kept transaction
				// is sent to the now running server, and once it arrives the Trans element leaves
				// translog.
				AddInsOverlay.mSelf.Initialize();
				s.Do("wait 2");
				Assert.Contains(server.mState.Transactions, t => t.StartsWith("SaveADTrans") && t.Contains("pid=gold_10k"));
				Assert.DoesNotContain("<Trans ", PlayerPrefs.GetString("translog", ""));
			}
		}
		finally
		{
			SharedCode.TELLEREN_Data = dataUrl;
		}
	}
}
