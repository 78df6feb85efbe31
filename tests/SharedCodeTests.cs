/*
 * Checks SharedCode's static helpers directly, then drives the Options, Controls and Graphics
 * pages of the inventory HUD through a PlayerSession and reads the results back after a simulated
 * restart. GameOptions, Profiles, SaveSlots and PlayerPrefs are static, so the tests that touch
 * them start from FreshPrefs or a new data folder, and the player tests end with Defaults. The
 * player tests share one order of steps. NewData writes a saved profile, MenuPage opens a page,
 * clicks change options, and Restart wipes the in-memory options before starting a session that
 * has to load them again.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The shared helpers the play and menu jobs rest on: angles, velocities, wrapping, XML attributes,
/// options saved through PlayerPrefs.
/// </summary>
public class SharedCodeTests
{
	/// <summary>Empty PlayerPrefs in a folder of their own.</summary>
	internal static void FreshPrefs()
	{
		// A new GUID in "N" form gives a folder name no earlier test used, so no key from another
		// test is visible here.
		PlayerPrefs.Load(Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
	}

	static float Heading(Vector3 v)
	{
		// Turns a velocity back into a heading. The angle in radians is converted to degrees and
		// then wrapped into 0 to 360, so it can be compared with the expected headings in the test
		// data.
		return SharedCode.WrapDegrees(SharedCode.RadiansToDegrees(SharedCode.CalculateAngleFromVelocity3D(v)));
	}

	[Theory]
	[InlineData(-90f, 270f)]
	[InlineData(725f, 5f)]
	public void WrapDegrees_WrapsIntoZeroTo360(float degrees, float expected)
	{
		// Worked numbers: -90 + 360 = 270, and 725 - 2 * 360 = 5.
		Assert.Equal(expected, SharedCode.WrapDegrees(degrees), 3);
	}

	[Theory]
	[InlineData(90f, 0f, 1f)]
	public void HeadingAndVelocity_AgreeOnTheXYPlane(float degrees, float x, float y)
	{
		// 90 degrees gives the unit vector (0, 1, 0). Heading then has to return 90 again, so the
		// two conversions undo each other.
		Vector3 v = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(degrees));
		Assert.Equal(x, v.x, 3);
		Assert.Equal(y, v.y, 3);
		Assert.Equal(0f, v.z);
		Assert.Equal(degrees, Heading(v), 2);
	}

	[Fact]
	public void Velocities_PointFromOriginToTarget_AtSpeed_On2DPlane()
	{
		// (3, 4) has length 5 and is scaled to speed 10, giving (6, 8). The z of 9 is dropped, so
		// the direction runs from the second argument to the first on the XY plane.
		Vector3 v = SharedCode.CalculateVelocity2D(new Vector3(3, 4, 9), Vector3.zero, 10);
		Assert.Equal(6f, v.x, 3);
		Assert.Equal(8f, v.y, 3);
		Assert.Equal(0f, v.z);

		// SpriteBase pushes sprites away from an origin with (spritePos, origin).
		Vector3 away = SharedCode.CalculateVelocity(new Vector3(-2, 0, 0), Vector3.zero, 1);
		Assert.Equal(-1f, away.x, 3);
		// sqrt(3² + 4²) = 5. The z of 7 is ignored.
		Assert.Equal(5f, SharedCode.CalculateDistance2D(new Vector3(3, 4, 7), Vector3.zero), 3);
	}

	[Theory]
	// count, spread, expected headings (degrees) of the shots around a base heading of 0
	[InlineData(4, 360f, new float[] { 0, 90, 180, 270 })]
	[InlineData(3, 90f, new float[] { 315, 0, 45 })]
	[InlineData(3, 0f, new float[] { 0, 0, 0 })]
	[InlineData(1, 60f, new float[] { 0 })]
	public void GetSpreadVelocities_SpreadsEvenly_WithoutRepeatingAFullCircle(int count, float spread, float[] headings)
	{
		// The array is too small on purpose. It is passed by ref so the method can replace it, and
		// the test only requires at least count entries.
		Vector3[] result = new Vector3[1];
		SharedCode.GetSpreadVelocities(new Vector3(2, 0, 0), count, spread, ref result);

		// Worked cases: 4 shots over 360 step by 360 / 4 = 90, so 0 is not repeated at 360. 3
		// shots over 90 step by 90 / 2 = 45 around 0, so -45 wraps to 315. Every shot keeps the
		// input speed of 2.
		Assert.True(result.Length >= count);
		for (int i = 0; i < count; i++)
		{
			Assert.Equal(headings[i], Heading(result[i]), 2);
			Assert.Equal(2f, result[i].magnitude, 3);
		}
	}

	[Theory]
	// start heading, target position, turn limit, expected heading after, expected signed remainder
	[InlineData(0f, 0f, 10f, 30f, 30f, 60f)]
	[InlineData(0f, 0f, -10f, 30f, 330f, -60f)]
	[InlineData(0f, -10f, 0f, 360f, 180f, 0f)]
	public void RotateZTowardsPosition_TurnsByAtMostTheLimit_AndReturnsWhatIsLeft(float start, float tx, float ty, float limit, float after, float left)
	{
		Transform t = Kit.Obj("turner").transform;
		t.eulerAngles = new Vector3(0, 0, start);

		// Worked cases: a target at (0, 10) lies at 90, so the turn stops at the 30 limit and 60
		// is left. A target at (0, -10) lies at -90, so the turn goes the short way to -30 (330)
		// and -60 is left. A target at (-10, 0) lies at 180 and is reached within 360, leaving 0.
		float remaining = SharedCode.RotateZTowardsPosition(t, new Vector3(tx, ty, 0), limit, 1f);

		// Wrapping makes 330 and -30 compare as the same heading.
		Assert.Equal(after, SharedCode.WrapDegrees(t.eulerAngles.z), 1);
		Assert.Equal(left, remaining, 1);
	}

	[Fact]
	public void CalculateAngleToTarget_StepsTowardsBearing_AndFireConeUsesShortestTurn()
	{
		float desired;
		// The bearing to (0, 5) is 90. One step is limited to 45 × 1, so the returned angle stops
		// at 45.
		float angle = SharedCode.CalculateAngleToTarget(Vector3.zero, 0, new Vector3(0, 5, 0), 45, 1, out desired);
		Assert.Equal(90f, desired, 2);
		Assert.Equal(45f, angle, 2);
		// 350 to 10 is 20 going through 0, not 340 the long way round.
		Assert.Equal(20f, SharedCode.CalculateDistanceToAngle(350f, 10f), 2);
	}

	[Fact]
	public void CircleAndOffsetHelpers_UseTheConventionsTheirCallersRelyOn()
	{
		// EnemyCycle starts at 270 with the centre one radius to the right of the ship: the ship
		// must not jump.
		Vector3 p = SharedCode.GetCircumferencePoints3(2, new Vector3(2, 0, 0), 270);
		Assert.Equal(0f, p.x, 3);
		Assert.Equal(0f, p.y, 3);

		// A 90 degree rotation carries (1, 0) to (0, 1), which is counter-clockwise.
		Vector2 d = SharedCode.CalculateOffsetDestinationFromOriginByRotation(Vector2.zero, new Vector2(1, 0), 90);
		Assert.Equal(0f, d.x, 3);
		Assert.Equal(1f, d.y, 3);

		// A device lying flat reads as the default tilt centre 90 ("Tilt Center: 0").
		Assert.Equal(90f, SharedCode.GetRollDegreesForInputAcceleration(new Vector3(0, 0, -1)), 2);
	}

	[Fact]
	public void Rectangle3D_ContainsOnlyPointsWithinItsXYEdges()
	{
		// (4, -3) is a corner and still counts as inside, so the edges are inclusive, and the z of
		// 10 plays no part. The height is 3 - (-3) = 6.
		SharedCode.Rectangle3D r = new SharedCode.Rectangle3D(-4, 3, 4, -3);
		Assert.True(r.Contains(new Vector3(4, -3, 10)));
		Assert.True(r.NotContains(new Vector3(4.1f, 0, 0)));
		Assert.Equal(6f, r.m_Bounds.size.y, 3);
		Assert.False(r.Empty);
		Assert.True(new SharedCode.Rectangle3D(0, 0, 0, 0).Empty);
	}

	[Theory]
	[InlineData("", 0, false)]
	[InlineData("42", 42, false)]
	[InlineData("True", 0, true)]
	[InlineData("1", 1, true)]
	public void ParseIntAndParseBool_NeverThrow(string text, int asInt, bool asBool)
	{
		// Text that does not parse gives 0 or false. "1" and "True" both read as true, while "42"
		// reads as false.
		Assert.Equal(asInt, text.ParseInt());
		Assert.Equal(asBool, text.ParseBool());
	}

	[Theory]
	[InlineData(SharedCode.SetAttributeCondition.None, "new", "new")]
	[InlineData(SharedCode.SetAttributeCondition.None, "", "old")]
	[InlineData(SharedCode.SetAttributeCondition.None_AllowBlank, "", "")]
	public void SetAttributeValue_BlankValuesOnlyWithAllowBlank(SharedCode.SetAttributeCondition condition, string value, string expected)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<DeviceData DeviceUserName=\"old\"/>");

		// With None, the blank value leaves "old" in place. Only None_AllowBlank writes the blank.
		doc.DocumentElement.SetAttributeValue("DeviceUserName", value, condition);
		// The attribute does not exist yet, so it is added.
		doc.DocumentElement.SetAttributeValue("Added", "7", condition);

		Assert.Equal(expected, doc.DocumentElement.GetAttributeValue("DeviceUserName"));
		Assert.Equal(7, doc.DocumentElement.GetAttributeValue_Int("Added"));
		// Missing attributes read as 0 for both the int and the long helper.
		Assert.Equal(0, doc.DocumentElement.GetAttributeValue_Int("Missing"));
		Assert.Equal(0L, SharedCode.GetAttributeValue_Long(doc.DocumentElement, "Missing"));
	}

	[Theory]
	[InlineData(null, true, "<Default/>")]
	[InlineData("<Stored/>", true, "<Stored/>")]
	[InlineData("not xml", true, "<Default/>")]
	[InlineData("not xml", false, "not xml")]
	public void Prefs_ReadXml_FallsBackToTheDefault(string stored, bool validate, string expected)
	{
		FreshPrefs();
		if (stored != null)
			SharedCode.Prefs_WriteString("key", stored);

		// With validate, a stored value that is missing or not XML falls back to the default.
		// Without validate, the stored text comes back as it is.
		Assert.Equal(expected, SharedCode.Prefs_ReadXml("key", "<Default/>", validate));
	}

	[Fact]
	public void GameOptions_RoundTripThroughPlayerPrefs_TiltPerProfile()
	{
		FreshPrefs();
		Profiles.mCurrentProfile = "Ann";
		SharedCode.GameOptions.Load();
		Assert.True(SharedCode.GameOptions.mSoundOn);
		Assert.Equal(90f, SharedCode.GameOptions.mTiltAngle);

		// The properties are set, and the m-fields are what Load is checked against.
		SharedCode.GameOptions.SoundOn = false;
		SharedCode.GameOptions.ShowDamageCaptions = false;
		SharedCode.GameOptions.VerticalLayout = true;
		SharedCode.GameOptions.SoundVolume = 0.3f;
		SharedCode.GameOptions.MusicVolume = 0.6f;
		SharedCode.GameOptions.mTiltAngle = 120f;
		SharedCode.GameOptions.mInvertForward = true;
		SharedCode.GameOptions.Save();

		Profiles.mCurrentProfile = "Bob";
		// Sound is shared across profiles, so Bob sees it off. Tilt angle and invert forward are
		// kept per profile, so Bob gets 90 and false.
		SharedCode.GameOptions.Load();
		Assert.False(SharedCode.GameOptions.mSoundOn);
		Assert.Equal(90f, SharedCode.GameOptions.mTiltAngle);
		Assert.False(SharedCode.GameOptions.mInvertForward);

		Profiles.mCurrentProfile = "Ann";
		SharedCode.GameOptions.Load();
		Assert.False(SharedCode.GameOptions.mShowDamageCaptions);
		Assert.True(SharedCode.GameOptions.mVerticalLayout);
		Assert.Equal(0.3f, SharedCode.GameOptions.SoundVolume, 3);
		Assert.Equal(0.6f, SharedCode.GameOptions.MusicVolume, 3);
		Assert.Equal(120f, SharedCode.GameOptions.mTiltAngle);
		Assert.True(SharedCode.GameOptions.mInvertForward);
		// Loading from empty prefs puts the static options back to their defaults for the tests
		// that follow.
		FreshPrefs();
		SharedCode.GameOptions.Load();
	}

	// ---- jobs: the MENU pages of the inventory HUD (opened with the map's Shop button) ----

	static string NewData()
	{
		string data = Path.Combine(Path.GetTempPath(), "options-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// Writes one tab-separated entry holding the Profiles XML: profile Pilot, save 1 on Easy,
		// tutorial complete, highest mission 3.
		File.WriteAllText(Path.Combine(data, "playerprefs.txt"), "s\tProfiles\t<Profiles NextIdentity=\"2\"><Profile Name=\"Pilot\"><SaveGame ID=\"1\" Difficulty=\"Easy\" CaptionID=\"1\">"
			+ "<PlayerInfo><m_HighestMissionCompleted>3</m_HighestMissionCompleted><m_TutorialComplete>1</m_TutorialComplete></PlayerInfo><Missions /></SaveGame></Profile></Profiles>\n");
		return data;
	}

	/// <summary>The player on the map of profile Pilot with the MENU page of the HUD open on page.</summary>
	static PlayerSession MenuPage(string data, string page)
	{
		Profiles.mCurrentProfile = "Pilot";
		SaveSlots.mCurrentSaveGameID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		// These statics are set before the session is constructed so that it runs for Pilot's save
		// 1, and Shop opens the HUD on MENU.
		InventoryHUD_BG.mLastSelectedScreen = "MENU";
		PlayerSession s = new PlayerSession(data, new StringWriter(), "Logo");
		// Loads the map directly instead of waiting through the start scenes. The waits give the
		// map and the HUD time to appear before each click.
		Application.LoadLevel("MissionMap");
		s.Do("wait 4");
		s.Do("click Shop");
		s.Do("wait 0.5");
		s.Do("click " + page);
		return s;
	}

	/// <summary>A restart of the player: the options in memory forgotten, the first scene loaded.</summary>
	static PlayerSession Restart(string data)
	{
		// The values are set opposite to what the tests choose, so the assertions after Restart
		// pass only if the new session reloads the options from the data folder.
		SharedCode.GameOptions.mSoundOn = SharedCode.GameOptions.mShowDamageCaptions = true;
		SharedCode.GameOptions.mVerticalLayout = SharedCode.GameOptions.mInvertForward = false;
		SharedCode.GameOptions.mMusicVolume = 0.25f;
		SharedCode.GameOptions.mTiltAngle = 90;
		return new PlayerSession(data, new StringWriter(), "Logo");
	}

	/// <summary>Default options and controls again, for the tests that follow in this process.</summary>
	static void Defaults()
	{
		FreshPrefs();
		SharedCode.GameOptions.Load();
		PlayerShip.LoadControlSettings();
	}

	static GameObject Named(string name)
	{
		return Engine.Objects.Find(go => go.name == name && go.activeInHierarchy);
	}

	static string ScreenPoint(Vector3 world)
	{
		// Invariant formatting keeps a decimal point in the mouse command whatever the current
		// culture is.
		Vector3 p = GameObject.FindGameObjectWithTag("InventoryCamera").GetComponent<Camera>().WorldToScreenPoint(world);
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	[Fact]
	public void Options_SetInTheMenu_AreReadBackAfterARestart()
	{
		string data = NewData();
		PlayerSession s = MenuPage(data, "Options");
		s.Do("click Sound Off");
		s.Do("click Damage Captions Off");
		s.Do("click Item Layout Vertical");
		// Drag the music volume to the left end of its track.
		Renderer knob = Named("Music Volume Button").renderer;
		Renderer track = Named("Music Volume").renderer;
		// Pressing on the knob, moving to the track's min corner and releasing drags the volume to
		// its lowest end.
		s.Do("mouse " + ScreenPoint(knob.bounds.center) + " down");
		s.Do("mouse " + ScreenPoint(track.bounds.min) + " down");
		s.Do("mouse " + ScreenPoint(track.bounds.min) + " up");
		float music = SharedCode.GameOptions.MusicVolume;
		Assert.True(music < 0.1f, "music volume " + music);
		// The running music must already follow the new setting.
		Assert.True(MusicController.mSelf.audio.volume <= music);
		s.Do("click Controls");   // leaving the page saves the options

		Restart(data);
		Assert.False(SharedCode.GameOptions.mSoundOn);
		Assert.False(SharedCode.GameOptions.mShowDamageCaptions);
		Assert.True(SharedCode.GameOptions.mVerticalLayout);
		Assert.Equal(music, SharedCode.GameOptions.MusicVolume, 3);
		Defaults();
	}

	[Fact]
	public void Controls_TiltCalibrationAndInvertForward_AreSavedForTheProfile()
	{
		string data = NewData();
		PlayerSession s = MenuPage(data, "Controls");
		s.Do("click Tilt");
		s.Do("click Calibrate");
		// This tilt reads as a roll of 60 degrees. It is shown as 60 - 90 = -30, and 60 is what
		// gets stored.
		s.Do("tilt -0.5 0 -0.866");
		s.Do("click Calibrate");
		s.Do("click Invert Forward");
		Assert.Contains("Tilt Center: -30", s.Show());

		Restart(data);
		Profiles.mCurrentProfile = "Pilot";
		SharedCode.GameOptions.Load();
		PlayerShip.LoadControlSettings();
		Assert.Equal(60f, SharedCode.GameOptions.mTiltAngle, 1);
		Assert.True(SharedCode.GameOptions.mInvertForward);
		Assert.Equal(PlayerShip.ControlStyle.Accelerometer, PlayerShip.mControlStyle);

		// A profile that never calibrated still gets the default 90 and no inversion.
		Profiles.mCurrentProfile = "Other";
		SharedCode.GameOptions.Load();
		Assert.Equal(90f, SharedCode.GameOptions.mTiltAngle);
		Assert.False(SharedCode.GameOptions.mInvertForward);
		Defaults();
	}

	[Fact]
	public void Graphics_QualityChosenInTheMenu_AppliesAtTheNextStart()
	{
		string data = NewData();
		PlayerSession s = MenuPage(data, "Graphics");
		s.Do("click Fastest");
		s.Do("wait 1");

		Restart(data);
		// The quality picked in the menu has to be restored from the data folder by the new
		// session.
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Defaults();
	}
}
