// The "Credits" scene: the captions CreditsBG fades one after another, the copyright and version lines,
// the Back button and the screen fade.
using UnityEngine;

static class CreditsScene
{
	static readonly string[] mCaptions = { "Design and Programming", "Music", "3D Content", "Sound Effects", "Special Thanks", "Thank you for playing!" };

	[Scene("Credits")]
	public static void Build()
	{
		ProfilesScene.CameraAndFade();

		GameObject screen = Kit.Obj("Credits");
		CreditsBG credits = Kit.Add<CreditsBG>(screen);
		credits.m_Back = ProfilesScene.Button("Back", screen, -10, -9, "Back");
		credits.m_Copyright = Kit.Text("Copyright", screen, "", 0, -8);
		credits.m_Version = Kit.Text("Version", screen, "", 10, -9);
		credits.m_TextMeshFades = new TextMeshFade[mCaptions.Length];
		credits.m_SpawnGaps = new float[mCaptions.Length];
		credits.m_FadeSpeeds = new float[mCaptions.Length];
		for (int i = 0; i < mCaptions.Length; i++)
		{
			TextMesh caption = Kit.Text("Caption " + (i + 1), screen, mCaptions[i], 0, 2);
			credits.m_TextMeshFades[i] = Kit.Add<TextMeshFade>(caption.gameObject);
			credits.m_TextMeshFades[i].m_Color = Color.white;
			credits.m_SpawnGaps[i] = 3f;
			credits.m_FadeSpeeds[i] = 0.4f;
		}
	}
}
