// Scene "SavedGames": the save slots with their details and buttons, the difficulty bar with its
// confirmation prompt prefab, the delete prompt, the screen fade with its camera.
using UnityEngine;

/// <summary>
/// Builds the SavedGames scene: after the camera and fade, four HoldableButton slots stacked 2
/// units apart, the details box with its buttons, the difficulty bar and the delete prompt.
/// DifficultyBar creates the bar, a block prefab and a ConfirmationPrompt prefab placed at promptY,
/// which it assigns to the bar.
/// </summary>
static class SavedGamesScene
{
	[Scene("SavedGames")]
	public static void Build()
	{
		ProfilesScene.CameraAndFade();

		GameObject screen = Kit.Obj("SaveSlots");
		SaveSlots slots = Kit.Add<SaveSlots>(screen);
		slots.m_SaveSlots = new HoldableButton[4];
		for (int i = 0; i < slots.m_SaveSlots.Length; i++)
			slots.m_SaveSlots[i] = Kit.Add<HoldableButton>(ProfilesScene.Button("Slot" + (i + 1), screen, -6, 6 - 2 * i, "").gameObject);
		slots.m_Heading = Kit.Text("Heading", screen, "", 0, 9);
		slots.m_Version = Kit.Text("Version", screen, "", -8, -9);
		slots.m_IID = Kit.Text("IID", screen, "", 8, -9);
		slots.m_SignInStatus = Kit.Text("SignInStatus", screen, "Not signed in to the leaderboard", 0, -8);
		slots.m_DetailsBox = Kit.Obj("DetailsBox", screen, 4, 2);
		slots.m_DetailsHeading = Kit.Add<TypingText>(Kit.Text("DetailsHeading", slots.m_DetailsBox, "", 0, 4).gameObject);
		slots.m_DetailsLeft = Kit.Text("DetailsLeft", slots.m_DetailsBox, "", -2, 0);
		slots.m_DetailsRight = Kit.Text("DetailsRight", slots.m_DetailsBox, "", 2, 0);
		slots.m_ButtonBack = ProfilesScene.Button("Back", screen, -6, -4, "Back");
		slots.m_ButtonLoad = ProfilesScene.Button("Load", slots.m_DetailsBox, -4, -6, "Load");
		slots.m_ButtonDelete = ProfilesScene.Button("Delete", slots.m_DetailsBox, 0, -6, "Delete");
		slots.m_ButtonChangeDifficulty = ProfilesScene.Button("ChangeDifficulty", slots.m_DetailsBox, 4, -6, "Change Difficulty");

		DifficultyBar(-2, -6);

		GameObject delete = Kit.Obj("DeleteSaveGameConfirmationPrompt", null, 0, -6, -2);
		DeleteSaveGameConfirmationPrompt deletePrompt = Kit.Add<DeleteSaveGameConfirmationPrompt>(delete);
		deletePrompt.m_Caption = Kit.Text("DeleteSaveCaption", delete, "", 0, 1);
		deletePrompt.m_ButtonYes = ProfilesScene.Button("DeleteSaveYes", delete, -3, 0, "Yes");
		deletePrompt.m_ButtonCancel = ProfilesScene.Button("DeleteSaveCancel", delete, 3, 0, "Cancel");
	}

	/// <summary>The difficulty bar with its confirmation prompt prefab (also in "GameOverSequence").</summary>
	public static void DifficultyBar(float buttonY, float promptY)
	{
		GameObject bar = Kit.Obj("DifficultySelectionBar", null, 0, 0, -2);
		DifficultySelectionBar selection = Kit.Add<DifficultySelectionBar>(bar);
		selection.m_Placeholder = Kit.Add<MeshRenderer>(Kit.Obj("DifficultyPlaceholder", bar, -4, 2));
		GameObject block = Kit.Prefab("DifficultyBlock");
		selection.m_BlockPrefab = Kit.Add<MeshRenderer>(block);
		selection.m_Checked = Kit.Mat("Checked");
		selection.m_Unchecked = Kit.Mat("Unchecked");
		selection.m_Disabled = Kit.Mat("Disabled");
		selection.m_Heading = Kit.Text("DifficultyHeading", bar, "", 0, 5);
		selection.m_SubDescription = Kit.Text("DifficultyDescription", bar, "", 0, 4);
		selection.m_Warning = Kit.Text("DifficultyWarning", bar, "", 0, 0);
		selection.m_Button_Down = ProfilesScene.Button("DifficultyDown", bar, -6, buttonY, "Down");
		selection.m_Button_Up = ProfilesScene.Button("DifficultyUp", bar, -2, buttonY, "Up");
		selection.m_Button_Ok = ProfilesScene.Button("DifficultyOk", bar, 2, buttonY, "OK");
		selection.m_Button_Back = ProfilesScene.Button("DifficultyBack", bar, 6, buttonY, "Back");

		GameObject confirm = Kit.Prefab("ConfirmationPrompt");
		ConfirmationPrompt prompt = Kit.Add<ConfirmationPrompt>(confirm);
		confirm.transform.position = new Vector3(0, promptY, -4);
		prompt.m_Caption = Kit.Text("ConfirmCaption", confirm, "", 0, 1);
		prompt.m_ButtonYes = ProfilesScene.Button("ConfirmYes", confirm, -3, 0, "Yes");
		prompt.m_ButtonNo = ProfilesScene.Button("ConfirmNo", confirm, 3, 0, "No");
		selection.m_ConfirmationPromptPrefab = prompt;
	}
}
