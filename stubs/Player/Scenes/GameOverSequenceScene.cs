// The "GameOverSequence" scene: the closing captions (AnimatedTextManager with its AnimatedText prefab),
// the advance-difficulty message, the difficulty bar with its confirmation prompt prefab, the screen fade.
using UnityEngine;

static class GameOverSequenceScene
{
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

		SavedGamesScene.DifficultyBar(-8, -3);
	}
}
