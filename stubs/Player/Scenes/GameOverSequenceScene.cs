// The "GameOverSequence" scene: the closing captions (AnimatedTextManager with its AnimatedText prefab),
// the advance-difficulty message, the difficulty bar with its confirmation prompt prefab, the screen fade.
using UnityEngine;

static class GameOverSequenceScene
{
	static Material Mat(string name)
	{
		Material m = new Material();
		m.name = name;
		return m;
	}

	[Scene("GameOverSequence")]
	public static void Build()
	{
		ProfilesScene.CameraAndFade();

		GameObject text = Kit.Prefab("AnimatedText");
		Kit.Add<MeshRenderer>(text);
		Kit.Add<TextMesh>(text);
		Kit.Add<Animation>(text).AddClip(new AnimationClip("CaptionFly", 4f));
		Kit.Add<AnimatedTextManager>(Kit.Obj("AnimatedTextManager")).m_Prefab = Kit.Add<AnimatedText>(text);

		GameObject message = Kit.Obj("AdvanceDifficultyMessage", null, 0, 0, -1);
		Kit.Add<MeshFadeRecursive>(message);
		AdvanceDifficultyMessage advance = Kit.Add<AdvanceDifficultyMessage>(message);
		advance.m_Caption = MissionMapScene.Typing("AdvanceCaption", message, 0, 3);
		advance.m_Burron_Back = ProfilesScene.Button("Back", message, -4, -6, "Back");
		advance.m_Burron_Advance = ProfilesScene.Button("Advance", message, 4, -6, "Advance");

		GameObject bar = Kit.Obj("DifficultySelectionBar", null, 0, 0, -2);
		DifficultySelectionBar selection = Kit.Add<DifficultySelectionBar>(bar);
		selection.m_Placeholder = Kit.Add<MeshRenderer>(Kit.Obj("DifficultyPlaceholder", bar, -4, 2));
		selection.m_BlockPrefab = Kit.Add<MeshRenderer>(Kit.Prefab("DifficultyBlock"));
		selection.m_Checked = Mat("Checked");
		selection.m_Unchecked = Mat("Unchecked");
		selection.m_Disabled = Mat("Disabled");
		selection.m_Heading = Kit.Text("DifficultyHeading", bar, "", 0, 5);
		selection.m_SubDescription = Kit.Text("DifficultyDescription", bar, "", 0, 4);
		selection.m_Warning = Kit.Text("DifficultyWarning", bar, "", 0, 0);
		selection.m_Button_Down = ProfilesScene.Button("DifficultyDown", bar, -6, -8, "Down");
		selection.m_Button_Up = ProfilesScene.Button("DifficultyUp", bar, -2, -8, "Up");
		selection.m_Button_Ok = ProfilesScene.Button("DifficultyOk", bar, 2, -8, "OK");
		selection.m_Button_Back = ProfilesScene.Button("DifficultyBack", bar, 6, -8, "Back");

		GameObject confirm = Kit.Prefab("ConfirmationPrompt");
		confirm.transform.position = new Vector3(0, -3, -4);
		ConfirmationPrompt prompt = Kit.Add<ConfirmationPrompt>(confirm);
		prompt.m_Caption = Kit.Text("ConfirmCaption", confirm, "", 0, 1);
		prompt.m_ButtonYes = ProfilesScene.Button("ConfirmYes", confirm, -3, 0, "Yes");
		prompt.m_ButtonNo = ProfilesScene.Button("ConfirmNo", confirm, 3, 0, "No");
		selection.m_ConfirmationPromptPrefab = prompt;
	}
}
