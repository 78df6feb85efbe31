// The "MissionMap" scene: the map with one anchor per mission, its buttons, details box, messages,
// help, the two prompts (the leaderboard sign-in inside the first) and the inventory HUD that Shop opens.
using UnityEngine;

/// <summary>
/// Builds the MissionMap scene by creating objects through Kit and wiring the new components into
/// the fields of MissionMap and its dialogs. Build first sets up the main camera, the screen fade
/// and a WebInterface if none exists, then the fixed overlay and the map with a clickable
/// MissionAnchor for each Missions value below Length, placed 2 units apart, with TheEnd at
/// Mission30's x and 3 units up. It then adds the HUD buttons and totals, the details box,
/// messages, help dialog, sign-in prompt, inventory HUD and rating prompt. The details box gets one
/// star row per RowType, each with three star meshes 0.5 units apart.
/// </summary>
static class MissionMapScene
{
	/// <summary>An object with a MeshRenderer and a TypingText on its TextMesh.</summary>
	internal static TypingText Typing(string name, GameObject parent, float x, float y)
	{
		return Kit.Add<TypingText>(Kit.Text(name, parent, "", x, y, 0).gameObject);
	}

	static MeshRenderer Mesh(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		return Kit.Add<MeshRenderer>(Kit.Obj(name, parent, x, y, z));
	}

	[Scene("MissionMap")]
	public static void Build()
	{
		ProfilesScene.CameraAndFade();
		ProfilesScene.WebInterfaceIfNone();

		Material red = Kit.Mat("Red Text");

		// The frame the map must keep covered, fixed on screen; the map moves under it.
		GameObject overlay = Kit.Obj("Map Overlay", null, 0, 0, 5);
		Kit.Add<MeshRenderer>(overlay).m_Size = new Vector3(26, 20, 1);

		GameObject mapObject = Kit.Obj("Map");
		MissionMap map = Kit.Add<MissionMap>(mapObject);
		map.m_MapOverlay = overlay.renderer;
		map.m_MapBG = Mesh("Map Background", mapObject, 96, 0, 6);
		map.m_MapBG.m_Size = new Vector3(232, 24, 1);
		map.m_LineMaterial = Kit.Mat("Line");
		map.m_LineColor = Color.white;

		// One anchor per mission, 2 units apart along the map (the first at the screen centre); The End
		// sits above Mission30, the last base mission.
		for (int i = 0; i < (int)MissionMap.Missions.Length; i++)
		{
			MissionMap.Missions mission = (MissionMap.Missions)i;
			bool end = mission == MissionMap.Missions.TheEnd;
			GameObject go = Kit.Quad(mission.ToString(), mapObject, end ? 2 * (int)MissionMap.Missions.Mission30 : 2 * i, end ? 3 : 0, 0, 1, 1);
			Clickable3DObject click = Kit.Add<Clickable3DObject>(go);
			click.m_CameraTag = "MainCamera";
			MissionAnchor anchor = Kit.Add<MissionAnchor>(go);
			anchor.m_Mission = mission;
			anchor.m_Foreground = go.transform;
			anchor.m_Title = Kit.Text(mission + " Title", go, "", 0, -0.8f, -0.1f);
			anchor.m_EndPoint = Mesh(mission + " End", go, 0.5f, 0, 0).transform;
			anchor.m_ForegroundOverlay = Mesh(mission + " Selected", go, 0, 0, -0.05f);
			anchor.m_IncompleteIcon = Mesh(mission + " Incomplete", go, 0.3f, 0.3f, -0.05f);
			anchor.m_LockedIcon = Mesh(mission + " Locked", go, 0.3f, 0.3f, -0.05f);
			anchor.m_CompletedIcon = Mesh(mission + " Completed", go, 0.3f, 0.3f, -0.05f);
			anchor.m_RedText = red;
		}

		// Buttons along the bottom edge and the totals along the top, outside the draggable area.
		GameObject hud = Kit.Obj("Map HUD", null, 0, 0, -1);
		map.m_ButtonStart = ProfilesScene.Button("Start", hud, -11, -9, "Start Mission");
		map.m_ButtonBack = ProfilesScene.Button("Back", hud, -8, -9, "Back");
		map.m_ButtonShop = ProfilesScene.Button("Shop", hud, -5, -9, "Shop");
		map.m_ButtonCredits = ProfilesScene.Button("Credits", hud, -2, -9, "Credits");
		map.m_ButtonHelp = ProfilesScene.Button("Map Help", hud, 1, -9, "Help");
		map.m_ButtonTutorial = ProfilesScene.Button("Tutorial", hud, 4, -9, "Tutorial");
		map.m_ButtonLeaderboard = ProfilesScene.Button("Leaderboard", hud, 7, -9, "Leaderboard");
		map.m_ButtonSwapDevice = ProfilesScene.Button("Swap Device", hud, 10, -9, "Swap Device");
		map.m_TotalStars = Kit.Text("Total Stars", hud, "", -10, 9);
		map.m_AttributePoints = Kit.Text("Attribute Points", hud, "", -6, 9);
		map.m_Gold = Kit.Text("Gold", hud, "", -2, 9);
		map.m_ScoreTab = Kit.Obj("Score Tab", hud, 6, 9);
		map.m_TotalScore = Kit.Text("Total Score", map.m_ScoreTab, "");

		BuildDetailsBox(red);

		GameObject message = Kit.Obj("Map Message", null, 0, 6, -2);
		Kit.Add<MeshFadeRecursive>(message);
		Kit.Add<MissionMapMessage>(message);
		Kit.Text("Map Message Text", message, "");

		GameObject saving = Kit.Obj("Saving Message", null, 0, 7, -2);
		Kit.Add<MeshFadeRecursive>(saving);
		Kit.Add<SavingMessage>(saving).m_Caption = Kit.Text("Saving Message Text", saving, "");

		GameObject caption = Kit.Obj("Event Caption", null, 0, 3, -2);
		Kit.Add<EventCaption>(caption);
		Kit.Text("Event Caption Text", caption, "");

		BuildHelpDialog();
		BuildLeaderboardSignInPrompt();
		InventoryHud.Build();

		GameObject rating = Kit.Obj("Rating Prompt", null, 0, 0, -3);
		RatingPrompt ratingPrompt = Kit.Add<RatingPrompt>(rating);
		ratingPrompt.m_Caption = Kit.Text("Rating Caption", rating, "", 0, 2);
		ratingPrompt.m_RatingURL = "https://store.example/app";   // placeholder for the store page
		ratingPrompt.m_ButtonRate = ProfilesScene.Button("Rate", rating, -3, -6, "Rate");
		ratingPrompt.m_ButtonNoThanks = ProfilesScene.Button("No Thanks", rating, 3, -6, "No Thanks");
	}

	static void BuildDetailsBox(Material red)
	{
		GameObject box = Kit.Obj("Details Box", null, 9, 5, -1);
		Kit.Add<MeshFadeRecursive>(box);
		MissionMapDetailsBox details = Kit.Add<MissionMapDetailsBox>(box);
		details.m_TopBorder = Mesh("Details Top", box, 0, 2);
		details.m_BottomBorder = Mesh("Details Bottom", box, 0, -2.5f);
		details.m_CenterBG = Mesh("Details Background", box, 0, 0, 0.1f);
		details.m_TypeIcon = Mesh("Details Type Icon", box, -3, 1.5f);
		details.m_Title = Typing("Details Title", box, 0, 1.5f);
		details.m_StarRequirementText = Kit.Text("Details Star Requirement", box, "", 0, 0.8f);
		details.m_RedText = red;
		details.m_TypeMaterials = new[] { Kit.Mat("Henchmen Battle"), Kit.Mat("Sequence"), Kit.Mat("Boss Battle") };

		Material blank = Kit.Mat("Blank Star"), filled = Kit.Mat("Filled Star");
		details.m_StarRows = new MissionMapStarRow[(int)MissionMapStarRow.RowType.Length];
		for (int i = 0; i < details.m_StarRows.Length; i++)
		{
			MissionMapStarRow.RowType type = (MissionMapStarRow.RowType)i;
			GameObject rowObject = Kit.Obj(type + " Row", box, 0, -0.7f * i);
			MissionMapStarRow row = details.m_StarRows[i] = Kit.Add<MissionMapStarRow>(rowObject);
			row.m_RowType = type;
			row.m_BlankStarMaterial = blank;
			row.m_FilledStarMaterial = filled;
			Typing(type + " Row Text", rowObject, -1, 0);
			row.m_Stars = new MeshRenderer[3];
			for (int s = 0; s < 3; s++)
				row.m_Stars[s] = Mesh(type + " Star " + (s + 1), rowObject, 2 + 0.5f * s, 0);
		}
	}

	static void BuildHelpDialog()
	{
		GameObject help = Kit.Obj("Help Dialog", null, 0, 0, -2);
		HelpDialog dialog = Kit.Add<HelpDialog>(help);
		dialog.m_Title = Kit.Text("Help Title", help, "", 0, 6);
		dialog.m_Caption = Typing("Help Text", help, 0, 2);
		dialog.m_PageText = Kit.Text("Help Page", help, "", 0, -4);
		dialog.m_PrevButton = ProfilesScene.Button("Help Prev", help, -3, -5.5f, "Prev");
		dialog.m_OkButton = ProfilesScene.Button("Help Next", help, 3, -5.5f, "Next");
		dialog.m_CloseButton = ProfilesScene.Button("Help Close", help, 8, 6, "Close");
	}

	/// <summary>The prompt box and, beside it, the leaderboard sign-in screen it opens.</summary>
	static void BuildLeaderboardSignInPrompt()
	{
		GameObject root = Kit.Obj("Leaderboard Sign In Prompt", null, 0, 0, -3);
		LeaderboardSignInPrompt prompt = Kit.Add<LeaderboardSignInPrompt>(root);
		prompt.m_PromptBox = Kit.Obj("Leaderboard Prompt Box", root);
		prompt.m_Caption = Kit.Text("Leaderboard Prompt Caption", prompt.m_PromptBox, "", 0, 2);
		prompt.m_ButtonSignIn = ProfilesScene.Button("Sign In", prompt.m_PromptBox, -3, -6, "Sign In");
		prompt.m_ButtonNotNow = ProfilesScene.Button("Not Now", prompt.m_PromptBox, 3, -6, "Not Now");

		LeaderboardScene.LeaderboardSignIn(Kit.Obj("Leaderboard Sign In", root));
	}
}
