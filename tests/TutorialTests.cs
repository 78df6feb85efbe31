/*
 * Plays the tutorial mission from a save with no tutorial progress. It checks that the crates fill
 * the inventory and that the pause screen's Done button stays locked until both warheads are
 * equipped. It also checks that finishing returns to the map with the save marked complete, and
 * that Tutorial on the map replays the mission. Find and Drag turn object names into
 * inventory-camera screen points for the session's mouse commands.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tutorial mission, from a save whose tutorial is not done, driven through the player.
public class TutorialTests
{
	static GameObject Find(string name)
	{
		// The loop walks a ToArray copy of Engine.Objects.
		foreach (GameObject go in Engine.Objects.ToArray())
			if (go.name == name && go.activeInHierarchy) return go;
		return null;
	}

	static void Drag(PlayerSession s, WeaponButton.WeaponType type, string target)
	{
		Camera cam = GameObject.FindGameObjectWithTag("InventoryCamera").GetComponent<Camera>();
		Func<Vector3, string> at = w => { Vector3 p = cam.WorldToScreenPoint(w); return FormattableString.Invariant($"{p.x} {p.y}"); };
		// The drag starts at the background of this weapon's item in the Equip store window.
		string from = at(StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].m_Items[(int)type].m_BackgroundMesh.bounds.center);
		string to = at(Find(target).renderer.bounds.center);
		s.Do("mouse " + from + " down");
		// A second down at the target moves the held item before it is released there.
		s.Do("mouse " + to + " down");
		s.Do("mouse " + to + " up");
	}

	[Fact]
	public void TutorialStepsThroughCratesAndEquipThenMarksTheSaveDone()
	{
		string data = Path.Combine(Path.GetTempPath(), "tutorial-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// The save has no PlayerInfo, so the tutorial starts out not complete.
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t<Profiles NextIdentity=\"2\"><Profile Name=\"Pilot\"><SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\" /></Profile></Profiles>\n");
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		// Pausing opens the HUD on the EQUIP page, where the crate items can be dragged.
		InventoryHUD_BG.mLastSelectedScreen = "EQUIP";
		StringWriter output = new StringWriter();
		PlayerSession s = new PlayerSession(data, output, "Logo");
		Assert.False(SharedCode.PlayerInfo.GetTutorialComplete());
		Application.LoadLevel("TutorialMission");
		s.Do("wait 4");
		s.Do("click Tutorial Next");
		s.Do("click Tutorial Next");
		s.Do("show");
		Assert.Contains("Fly into the item crates", output.ToString());
		// Pause stays disabled while the player is collecting crates.
		Assert.True(TutorialMessage.mSelf.m_DisablePause);

		// a crate of cannons, then one of missiles, drift onto the ship
		s.Do("wait 10");
		Assert.Equal(1, LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(1, LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Missile_Standard]);

		s.Do("click Pause");
		Assert.True(PauseButton.mGamePaused);
		s.Do("click Done");
		Assert.True(PauseButton.mGamePaused);   // Done stays locked until both are equipped
		Drag(s, WeaponButton.WeaponType.Warhead_Cannon_Standard, "Set 1 Warhead");
		Drag(s, WeaponButton.WeaponType.Warhead_Missile_Standard, "Set 1 Warhead");
		s.Do("click Done");
		Assert.False(PauseButton.mGamePaused);
		// Equipping the missile warhead sets its modifier in set 0 to 1.
		Assert.Equal(1, LevelManager.mPlayerInfo.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Missile_Standard]);

		s.Do("click Tutorial Next");
		s.Do("click Tutorial Next");
		s.Do("wait 4");
		Assert.Equal("MissionMap", s.SceneName);
		Assert.True(SharedCode.PlayerInfo.GetTutorialComplete());

		s.Do("click Tutorial");
		s.Do("wait 4");
		Assert.Equal("TutorialMission", s.SceneName);
	}
}
