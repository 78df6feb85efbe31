// Scene "Profiles": the profile buttons with Load/Delete, the name entry (InputScreen) and the
// delete prompt, the screen fade with its camera.
using UnityEngine;

static class ProfilesScene
{
	/// <summary>A clickable button (through the main camera) with its caption as a child TextMesh.</summary>
	internal static Clickable3DObject Button(string name, GameObject parent, float x, float y, string caption, float w = 3f)
	{
		GameObject go = Kit.Quad(name, parent, x, y, 0, w, 1);
		Clickable3DObject c = Kit.Add<Clickable3DObject>(go);
		c.m_CameraTag = "MainCamera";
		Kit.Text(name + " Caption", go, caption, 0, 0, -0.1f);
		return c;
	}

	/// <summary>The main camera first, then the screen fade with its own camera.</summary>
	internal static void CameraAndFade()
	{
		Kit.Cam("Main Camera");
		Camera fadeCamera = Kit.Cam("Screen Fade Camera", "Untagged", true, 10, -30);
		GameObject fade = Kit.Obj("Screen Fade", null, 0, 0, -20);
		Kit.Add<MeshRenderer>(fade).m_Size = new Vector3(30, 22, 1);
		Kit.Add<ScreenFade>(fade).m_ScreenFadeCamera = fadeCamera;
	}

	/// <summary>A WebInterface for a scene started directly; otherwise the one kept from Logo serves.</summary>
	internal static void WebInterfaceIfNone()
	{
		if (WebInterface.mSelf == null)
			Kit.Add<WebInterface>(Kit.Obj("WebInterface"));
	}

	[Scene("Profiles")]
	public static void Build()
	{
		CameraAndFade();

		GameObject screen = Kit.Obj("Profiles");
		Profiles profiles = Kit.Add<Profiles>(screen);
		profiles.m_ProfileButtons = new HoldableButton[4];
		for (int i = 0; i < profiles.m_ProfileButtons.Length; i++)
			profiles.m_ProfileButtons[i] = Kit.Add<HoldableButton>(Button("Profile" + (i + 1), screen, -4, 6 - 2 * i, "").gameObject);
		profiles.m_ButtonLoad = Button("Load", screen, 4, 2, "Load");
		profiles.m_ButtonDelete = Button("Delete", screen, 4, 0, "Delete");

		GameObject input = Kit.Obj("InputScreen", null, 0, -3, 0);
		InputScreen inputScreen = Kit.Add<InputScreen>(input);
		profiles.m_InputTextFieldCaption = Kit.Text("InputCaption", input, "", 0, 2);
		inputScreen.m_TextInput = Button("TextInput", input, 0, 0, "", 8);
		inputScreen.m_ButtonOk = Button("InputOk", input, -3, -2, "OK");
		inputScreen.m_ButtonCancel = Button("InputCancel", input, 3, -2, "Cancel");

		GameObject prompt = Kit.Obj("DeleteProfilePrompt", null, 0, -8, 0);
		DeleteProfilePrompt deletePrompt = Kit.Add<DeleteProfilePrompt>(prompt);
		deletePrompt.m_Caption = Kit.Text("DeleteProfileCaption", prompt, "", 0, 1);
		deletePrompt.m_ButtonYes = Button("DeleteProfileYes", prompt, -3, 0, "Yes");
		deletePrompt.m_ButtonCancel = Button("DeleteProfileCancel", prompt, 3, 0, "Cancel");
	}
}
