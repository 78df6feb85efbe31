/*
 * Drives the inventory HUD end to end through a PlayerSession. Each test builds a throwaway save
 * with Map, opens the HUD from the mission map, then sends command strings such as click, wait,
 * show and raw mouse down/up at screen points. Helpers turn a HUD object's world position into
 * those screen points through the inventory camera, so drags and presses land where the object is
 * drawn. Results are read back from static game state (chiefly LevelManager.mPlayerInfo and the
 * static StoreWindow and WeaponModWindow arrays) and from the text the show command writes to the
 * session's output. The first group plays whole jobs; the second pins down single rules such as
 * prices, slot columns and stack limits.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The inventory HUD (shop, equip, stats, menu pages, help, Done), opened from the mission map's Shop
// button and driven with the player's mouse.
public class MenuTests
{
	/// <summary>
	/// Default weapon set for Equipped, and the set the rule tests query.
	/// </summary>
	const WeaponModWindow.WeaponSet Set1 = WeaponModWindow.WeaponSet.Set1;

	/// <summary>
	/// Builds a session sitting in the inventory HUD with the given gold and attribute points. The
	/// output writer collects whatever the session prints, so tests can search it after a show
	/// command.
	/// </summary>
	static PlayerSession Map(int gold, int points, StringWriter output)
	{
		// A new GUID-named folder on every call, so no test reads prefs that another test wrote.
		string data = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// A single profile, Pilot, with save 1 on Easy, missions through 3 completed and the
		// tutorial marked complete; only gold and points vary between callers.
		string profiles = "<Profiles NextIdentity=\"2\"><Profile Name=\"Pilot\"><SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\"><PlayerInfo>"
			+ "<m_HighestMissionCompleted>3</m_HighestMissionCompleted><m_Gold>" + gold + "</m_Gold><m_AttributePoints>" + points
			+ "</m_AttributePoints><m_TutorialComplete>1</m_TutorialComplete></PlayerInfo><Missions /></SaveGame></Profile></Profiles>";
		// Written as one tab-separated line under the key Profiles, the same key
		// DoneSavesTheProfile later reads with PlayerPrefs.GetString.
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t" + profiles + "\n");
		// These statics point at the profile and save written above, and they are set before the
		// session is created.
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		// This field is static, so it is set on every call to give each test the same starting
		// page; tests then pick their own page with a click.
		InventoryHUD_BG.mLastSelectedScreen = "MENU";
		// The session starts at Logo and the mission map is loaded straight after. The four-second
		// wait lets the map come up before its Shop button is clicked, and the one-second wait
		// lets the HUD open.
		PlayerSession session = new PlayerSession(data, output, "Logo");
		Application.LoadLevel("MissionMap");
		session.Do("wait 4");
		session.Do("click Shop");
		session.Do("wait 1");
		return session;
	}

	/// <summary>
	/// The camera tagged InventoryCamera, looked up on each use because every session loads new
	/// scenes.
	/// </summary>
	static Camera HudCamera { get { return GameObject.FindGameObjectWithTag("InventoryCamera").GetComponent<Camera>(); } }

	/// <summary>
	/// Projects a world point through the HUD camera into the screen coordinates the mouse command
	/// takes, formatted as "x y".
	/// </summary>
	static string At(Vector3 world)
	{
		Vector3 p = HudCamera.WorldToScreenPoint(world);
		// Invariant culture keeps the decimal point a period, so the two numbers stay separable by
		// the space whatever the machine's locale.
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns the nth active object (counting from zero) with the given name, or null when fewer
	/// match. Press uses nth to tell apart clones that share a name.
	/// </summary>
	static GameObject Find(string name, int nth = 0)
	{
		foreach (GameObject go in Engine.Objects.ToArray())
			if (go.name == name && go.activeInHierarchy && nth-- == 0) return go;
		return null;
	}

	/// <summary>
	/// Gets the row of an item type in one of the static store windows; both arrays are indexed by
	/// the enums' integer values.
	/// </summary>
	static StoreWindowItem Row(StoreWindow.WindowAction window, WeaponButton.WeaponType type)
	{
		return StoreWindow.mStoreWindows[(int)window].m_Items[(int)type];
	}

	/// <summary>Drags the row of the type in a store window (scrolled into view) onto the named object.</summary>
	static void Drag(PlayerSession s, StoreWindow.WindowAction window, WeaponButton.WeaponType type, string target)
	{
		// A row scrolled out of its list is disabled. The window's Down button is clicked until
		// the row is enabled, at most 60 times, and after that the drag goes ahead regardless.
		StoreWindowItem row = Row(window, type);
		for (int i = 0; i < 60 && !row.enabled; i++) s.Do("click " + StoreWindow.mStoreWindows[(int)window].name + " Down");
		// The source is the centre of the row's background mesh and the target is the centre of
		// the named object's renderer, both converted to screen points.
		string from = At(row.m_BackgroundMesh.bounds.center), to = At(Find(target).renderer.bounds.center);
		// Press at the source, move to the target with the button still down, then release there:
		// the three events that make one drag.
		s.Do("mouse " + from + " down");
		s.Do("mouse " + to + " down");
		s.Do("mouse " + to + " up");
	}

	/// <summary>
	/// A tap: down and up at the centre of the nth active object with the name.
	/// </summary>
	static void Press(PlayerSession s, string name, int nth = 0)
	{
		string at = At(Find(name, nth).renderer.bounds.center);
		s.Do("mouse " + at + " down");
		s.Do("mouse " + at + " up");
	}

	/// <summary>
	/// Count of a type in a weapon set's slots, read from the [set, type] grid in the player's
	/// info; Owned below gives the count still in inventory.
	/// </summary>
	static int Equipped(WeaponButton.WeaponType type, WeaponModWindow.WeaponSet set = Set1)
	{
		return LevelManager.mPlayerInfo.m_WeaponModifiers[(int)set, (int)type];
	}

	static int Owned(WeaponButton.WeaponType type) { return LevelManager.mPlayerInfo.m_WeaponItems[(int)type]; }

	// ---- jobs ----

	[Fact]
	public void ShopBuysWithTheSliderAndSellsAtTheBarterPrice()
	{
		StringWriter output = new StringWriter();
		// With 5000 gold, dragging from the Buy list onto the Sell window makes a purchase.
		PlayerSession s = Map(5000, 0, output);
		s.Do("click SHOP");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Useable_Nuke, "Sell Window");
		// The quantity picker starts at one, so two More clicks make three.
		s.Do("click Quantity More");
		s.Do("click Quantity More");
		s.Do("click Quantity OK");
		// Three nukes at 50 each: 5000 - 150 = 4850.
		Assert.Equal(5000 - 3 * 50, LevelManager.mPlayerInfo.m_Gold);
		Assert.Equal(3, Owned(WeaponButton.WeaponType.Useable_Nuke));
		// Bought items appear in the Sell list with the owned count.
		Assert.Equal(3, Row(StoreWindow.WindowAction.Sell, WeaponButton.WeaponType.Useable_Nuke).m_Quantity);

		// Dragging the other way sells; OK without More sells one.
		Drag(s, StoreWindow.WindowAction.Sell, WeaponButton.WeaponType.Useable_Nuke, "Buy Window");
		s.Do("click Quantity OK");
		// One nuke fetches 25, half its 50 buy price: 4850 + 25 = 4875, leaving two.
		Assert.Equal(4850 + 25, LevelManager.mPlayerInfo.m_Gold);
		Assert.Equal(2, Owned(WeaponButton.WeaponType.Useable_Nuke));
	}

	[Fact]
	public void ShopRefusesAPurchaseBeyondTheGoldHeld()
	{
		StringWriter output = new StringWriter();
		// 1000 gold cannot cover a standard cannon warhead, whose buy price is 5000 (see
		// SellPriceRisesWithBarterFromHalfToFull).
		PlayerSession s = Map(1000, 0, output);
		s.Do("click SHOP");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Warhead_Cannon_Standard, "Sell Window");
		s.Do("click Quantity OK");
		// show prints the screen's text into output, where the refusal message is looked for; gold
		// and stock stay unchanged.
		s.Do("show");
		Assert.Equal(1000, LevelManager.mPlayerInfo.m_Gold);
		Assert.Equal(0, Owned(WeaponButton.WeaponType.Warhead_Cannon_Standard));
		Assert.Contains("INSUFFICIENT FUNDS", output.ToString());
	}

	[Fact]
	public void ShopFilterHidesItsCategory()
	{
		PlayerSession s = Map(1000, 0, new StringWriter());
		s.Do("click SHOP");
		Assert.True(Row(StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Useable_Nuke).m_BackgroundMesh.enabled);
		// The Single Use filter disables the nuke row's background, while the warhead row, which
		// is in another category, stays shown.
		s.Do("click Filter Single Use");
		Assert.False(Row(StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Useable_Nuke).m_BackgroundMesh.enabled);
		Assert.True(Row(StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Warhead_Cannon_Standard).m_BackgroundMesh.enabled);
	}

	[Fact]
	public void EquipPutsAWeaponAndABoundEnhancerInASetPicksTheSetAndTheMissionGetsThem()
	{
		StringWriter output = new StringWriter();
		// There is gold enough for every purchase: one warhead, two cannon damage enhancers and
		// two double binders (the More click makes each of those two).
		PlayerSession s = Map(100000, 0, output);
		s.Do("click SHOP");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Warhead_Cannon_Standard, "Sell Window");
		s.Do("click Quantity OK");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Enhancer_Cannon_Damage, "Sell Window");
		s.Do("click Quantity More");
		s.Do("click Quantity OK");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Enhancer_Compound_Double, "Sell Window");
		s.Do("click Quantity More");
		s.Do("click Quantity OK");

		s.Do("click EQUIP");
		// Drops go onto Set 2's columns rather than the default set, so the later set switch and
		// mission load have something to prove.
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Warhead_Cannon_Standard, "Set 2 Warhead");
		// Dropping the binder opens the quantity picker; More then OK puts both owned binders in
		// Set 2.
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Enhancer_Compound_Double, "Set 2 Binder");
		s.Do("click Quantity More");
		s.Do("click Quantity OK");
		Assert.Equal(2, Equipped(WeaponButton.WeaponType.Warhead_Cannon_Standard, WeaponModWindow.WeaponSet.Set2));
		Assert.Equal(2, Equipped(WeaponButton.WeaponType.Enhancer_Compound_Double, WeaponModWindow.WeaponSet.Set2));

		// a tap on the equipped binder opens it; enhancers dropped in are bound up to the binder count
		s.Do("click Set 2 Binder Slot 1");
		// The binder window must be active, because Find only returns active objects and the Dual
		// Binder drop target lives in it.
		Assert.True(CompoundEnhancerWindow.IsAnyActive);
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Enhancer_Cannon_Damage, "Dual Binder");
		s.Do("click Quantity More");
		s.Do("click Quantity OK");
		s.Do("show");
		// 2/2 means two enhancers are bound against the two binders equipped.
		Assert.Contains("2/2", output.ToString());
		s.Do("click Dual Binder Close");
		// After the window closes, the bound enhancers count as equipped in Set 2 and none remain
		// in inventory.
		Assert.Equal(2, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Damage, WeaponModWindow.WeaponSet.Set2));
		Assert.Equal(0, Owned(WeaponButton.WeaponType.Enhancer_Cannon_Damage));

		// Clicking a set makes it the player's current weapon set.
		s.Do("click Set 2");
		Assert.Equal(WeaponModWindow.WeaponSet.Set2, LevelManager.mPlayerInfo.m_CurrentWeaponSet);
		// The test clicks Done and then waits 2.5 seconds before a mission scene is loaded.
		s.Do("click Done");
		s.Do("wait 2.5");

		// Loading the mission scene directly checks that the chosen set and its contents reach the
		// mission unchanged.
		MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission4;
		Application.LoadLevel("GlobalMission");
		s.Do("wait 1");
		Assert.Equal(WeaponModWindow.WeaponSet.Set2, LevelManager.mPlayerInfo.m_CurrentWeaponSet);
		Assert.Equal(2, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Damage, WeaponModWindow.WeaponSet.Set2));
		Assert.Equal(2, Equipped(WeaponButton.WeaponType.Warhead_Cannon_Standard, WeaponModWindow.WeaponSet.Set2));
	}

	[Fact]
	public void StatsSpendAndRefundAttributePoints()
	{
		// No gold and two attribute points.
		PlayerSession s = Map(0, 2, new StringWriter());
		s.Do("click STATS");
		// each row makes its minus button, then its plus button
		Press(s, "Health Button(Clone)", 1);
		Press(s, "Health Button(Clone)", 1);
		// The third plus press finds no points left and changes nothing, so health stops at 2 with
		// 0 points.
		Press(s, "Health Button(Clone)", 1);
		Assert.Equal(2, LevelManager.mPlayerInfo.m_AdditionalHealthBlocks);
		Assert.Equal(0, LevelManager.mPlayerInfo.m_AttributePoints);
		// nth 0 is the minus button: it removes one block and refunds its point.
		Press(s, "Health Button(Clone)", 0);
		Assert.Equal(1, LevelManager.mPlayerInfo.m_AdditionalHealthBlocks);
		Assert.Equal(1, LevelManager.mPlayerInfo.m_AttributePoints);
	}

	[Fact]
	public void MenuPagesSetOptionsControlsAndGraphics()
	{
		PlayerSession s = Map(0, 0, new StringWriter());
		s.Do("click MENU");
		s.Do("click Options");
		// Sound is forced on first, so the Off click makes an observable change.
		SharedCode.GameOptions.mSoundOn = true;
		s.Do("click Sound Off");
		Assert.False(SharedCode.GameOptions.mSoundOn);
		s.Do("click Controls");
		s.Do("click Tilt");
		Assert.Equal(PlayerShip.ControlStyle.Accelerometer, PlayerShip.mControlStyle);
		s.Do("click Graphics");
		s.Do("click Fastest");
		// The quality level is read only after a one-second wait.
		s.Do("wait 1");
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		PlayerShip.mControlStyle = PlayerShip.ControlStyle.Swipe;   // the defaults other tests expect
		SharedCode.GameOptions.mSoundOn = true;
	}

	[Fact]
	public void HelpShowsThePagesOfTheOpenPage()
	{
		StringWriter output = new StringWriter();
		PlayerSession s = Map(0, 0, output);
		s.Do("click EQUIP");
		// Help follows the page that is open when it is pressed. EQUIP is open here, so show must
		// print the equip help title, and Next moves to the second of three pages.
		s.Do("click Help");
		s.Do("click Help Next");
		s.Do("wait 2");
		s.Do("show");
		Assert.Contains("EQUIP HELP", output.ToString());
		Assert.Contains("2 / 3", output.ToString());
	}

	[Fact]
	public void DoneSavesTheProfile()
	{
		StringWriter output = new StringWriter();
		// 300 gold buys one 50-gold nuke, leaving 250.
		PlayerSession s = Map(300, 0, output);
		s.Do("click SHOP");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Useable_Nuke, "Sell Window");
		s.Do("click Quantity OK");
		s.Do("click Done");
		// The saving message is checked right after Done; the saved XML is checked only after a
		// 2.5-second wait.
		s.Do("show");
		Assert.Contains("Saving Profile...", output.ToString());
		s.Do("wait 2.5");
		// The written profile holds the new gold: 300 - 50 = 250.
		Assert.Contains("<m_Gold>250</m_Gold>", PlayerPrefs.GetString("Profiles"));
	}

	// ---- rules ----

	[Theory]
	[InlineData(6, 3750)]
	public void SellPriceRisesWithBarterFromHalfToFull(int barter, int price)
	{
		// No gold is needed because the test only reads prices. Barter is set directly before the
		// shop opens, then both rows of the 5000-gold warhead are read.
		PlayerSession s = Map(0, 0, new StringWriter());
		LevelManager.mPlayerInfo.m_AdditionalBarter = barter;
		s.Do("click SHOP");
		Assert.Equal(5000, Row(StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Warhead_Cannon_Standard).m_Price);
		// With barter 6 the sell row shows 3750, three quarters of 5000.
		Assert.Equal(price, Row(StoreWindow.WindowAction.Sell, WeaponButton.WeaponType.Warhead_Cannon_Standard).m_Price);
	}

	[Theory]
	[InlineData(WeaponButton.WeaponType.Warhead_Cannon_Standard, WeaponModWindow.ModCategory.Warhead)]
	[InlineData(WeaponButton.WeaponType.Enhancer_Compound_Tri, WeaponModWindow.ModCategory.Binder)]
	[InlineData(WeaponButton.WeaponType.Enhancer_Gravity, WeaponModWindow.ModCategory.Enhancer)]
	[InlineData(WeaponButton.WeaponType.Booster_Fortune, WeaponModWindow.ModCategory.Booster)]
	[InlineData(WeaponButton.WeaponType.Special_GoldShield, WeaponModWindow.ModCategory.Special)]
	[InlineData(WeaponButton.WeaponType.Useable_Nuke, WeaponModWindow.ModCategory.Length)]
	[InlineData(WeaponButton.WeaponType.Useable_Decoy, WeaponModWindow.ModCategory.Length)]
	public void EachTypeHasItsSlotColumn(WeaponButton.WeaponType type, WeaponModWindow.ModCategory category)
	{
		// A pure lookup that needs no session. The single-use items map to ModCategory.Length
		// rather than one of the real columns, so they have no slot column.
		Assert.Equal(category, WeaponModWindowItem.GetCategoryForType(type));
	}

	[Theory]
	[InlineData(WeaponButton.WeaponType.Warhead_Cannon_Standard, 8)]   // 9 shots, one equipped by default
	[InlineData(WeaponButton.WeaponType.Warhead_Cannon_Laser, 3)]
	[InlineData(WeaponButton.WeaponType.Enhancer_Gravity, 10)]         // asked on the warhead column
	[InlineData(WeaponButton.WeaponType.Enhancer_Compound_Quad, int.MaxValue)]
	[InlineData(WeaponButton.WeaponType.Useable_Nuke, 0)]
	public void OpenSlotsFollowTheStackLimit(WeaponButton.WeaponType type, int open)
	{
		// Counts come from Set 1's warhead column on a freshly opened equip page. int.MaxValue for
		// the quad binder means no limit, and the nuke gets 0.
		Map(0, 0, new StringWriter()).Do("click EQUIP");
		Assert.Equal(open, WeaponModWindow.mWeaponModWindows[(int)Set1, (int)WeaponModWindow.ModCategory.Warhead].CountOpenSlotsForType(type));
	}

	[Fact]
	public void AFullColumnAsksToSwapAndTheOldItemGoesBack()
	{
		StringWriter output = new StringWriter();
		// Buys one homing and one damage enhancer for the cannon. The homing one is equipped
		// first, which fills Set 1's enhancer column.
		PlayerSession s = Map(100000, 0, output);
		s.Do("click SHOP");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Enhancer_Cannon_Homing, "Sell Window");
		s.Do("click Quantity OK");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Enhancer_Cannon_Damage, "Sell Window");
		s.Do("click Quantity OK");
		s.Do("click EQUIP");
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Enhancer_Cannon_Homing, "Set 1 Enhancer");
		s.Do("click Quantity OK");
		// A second drop onto the full column asks to replace instead of equipping, and the homing
		// enhancer stays until the answer.
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Enhancer_Cannon_Damage, "Set 1 Enhancer");
		s.Do("click Quantity OK");
		s.Do("show");
		Assert.Contains("Replace Cannon Homing with Cannon Damage?", output.ToString());
		Assert.Equal(1, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Homing));
		// Yes makes the swap: homing returns to inventory, and damage takes its place and leaves
		// inventory.
		s.Do("click Confirm Yes");
		Assert.Equal(0, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Homing));
		Assert.Equal(1, Owned(WeaponButton.WeaponType.Enhancer_Cannon_Homing));
		Assert.Equal(1, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Damage));
		Assert.Equal(0, Owned(WeaponButton.WeaponType.Enhancer_Cannon_Damage));
	}

	[Fact]
	public void ABinderAddsEnhancerSlotsAndTakingItOutSendsTheExtraBack()
	{
		// Buys one each of the homing enhancer, the damage enhancer and the double binder.
		PlayerSession s = Map(100000, 0, new StringWriter());
		s.Do("click SHOP");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Enhancer_Cannon_Homing, "Sell Window");
		s.Do("click Quantity OK");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Enhancer_Cannon_Damage, "Sell Window");
		s.Do("click Quantity OK");
		Drag(s, StoreWindow.WindowAction.Buy, WeaponButton.WeaponType.Enhancer_Compound_Double, "Sell Window");
		s.Do("click Quantity OK");
		s.Do("click EQUIP");
		// The binder goes in first; the extra slot it adds is what lets the second enhancer into
		// the enhancer column.
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Enhancer_Compound_Double, "Set 1 Binder");
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Enhancer_Cannon_Homing, "Set 1 Enhancer");
		Drag(s, StoreWindow.WindowAction.Equip, WeaponButton.WeaponType.Enhancer_Cannon_Damage, "Set 1 Enhancer");
		Assert.Equal(1, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Damage));

		// Dragging the binder out of its slot onto the Equip window unequips it.
		string from = At(Find("Set 1 Binder Slot 1").renderer.bounds.center), to = At(Find("Equip Window").renderer.bounds.center);
		s.Do("mouse " + from + " down");
		s.Do("mouse " + to + " down");
		s.Do("mouse " + to + " up");
		// Without the binder the column loses that slot. Homing, which went in first, stays, while
		// the later damage enhancer goes back to inventory along with the binder.
		Assert.Equal(0, Equipped(WeaponButton.WeaponType.Enhancer_Compound_Double));
		Assert.Equal(1, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Homing));
		Assert.Equal(0, Equipped(WeaponButton.WeaponType.Enhancer_Cannon_Damage));
		Assert.Equal(1, Owned(WeaponButton.WeaponType.Enhancer_Cannon_Damage));
		Assert.Equal(1, Owned(WeaponButton.WeaponType.Enhancer_Compound_Double));
	}

	[Fact]
	public void AttributeRowStopsAtItsMaximumAndAtNoPoints()
	{
		// Starts with 20 points, so the barter row reaches its limit before points run out.
		PlayerSession s = Map(0, 20, new StringWriter());
		s.Do("click STATS");
		// Fifteen presses on barter's plus button, more than the row accepts.
		for (int i = 0; i < 15; i++) Press(s, "Barter Button(Clone)", 1);
		Assert.Equal(AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Barter), LevelManager.mPlayerInfo.m_AdditionalBarter);
		// 20 points less the 12 spent on barter leaves 8.
		Assert.Equal(8, LevelManager.mPlayerInfo.m_AttributePoints);
		for (int i = 0; i < 10; i++) Press(s, "Armor Button(Clone)", 1);
		// Ten armor presses spend only those 8 points, one block each, then stop at zero points.
		Assert.Equal(8, LevelManager.mPlayerInfo.m_AdditionalArmorBlocks);
		Assert.Equal(0, LevelManager.mPlayerInfo.m_AttributePoints);
	}
}
