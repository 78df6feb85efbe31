// Scene "Leaderboard": the board (ScreenLeaderboard with its value columns, the area the rows are drawn
// in, the scroll bar), its Sign In / Join / Back buttons and the sign-in screen prefab it instantiates.
using UnityEngine;

static class LeaderboardScene
{
	/// <summary>The parts of a member sign-in screen (LeaderBoardSignIn and DeviceDataSignInDialog
	/// have the same fields), built under root.</summary>
	internal class SignInParts
	{
		public Clickable3DObject Back, Ok, Join, Name, Password;
		public TextMesh Heading, Description;
		public InputField NameField, PasswordField;
		public ErrorMessageDialog Error;
	}

	internal static SignInParts SignIn(GameObject root, string heading)
	{
		SignInParts p = new SignInParts();
		p.Heading = Kit.Text("Sign In Heading", root, heading, 0, 8);
		p.Description = Kit.Text("Sign In Description", root, "", 0, 4);
		p.Name = ProfilesScene.Button("Member Name", root, -4, 1, "");
		p.Password = ProfilesScene.Button("Password", root, 4, 1, "");
		p.NameField = Field("Member Name Field", root, -4, 2.5f, false);
		p.PasswordField = Field("Password Field", root, 4, 2.5f, true);
		p.Ok = ProfilesScene.Button("Sign In OK", root, -6, -6, "OK");
		p.Back = ProfilesScene.Button("Sign In Back", root, 0, -6, "Back");
		p.Join = ProfilesScene.Button("Join", root, 6, -6, "Join");

		GameObject error = Kit.Obj("Sign In Error", root, 0, -2, -1);
		p.Error = Kit.Add<ErrorMessageDialog>(error);
		p.Error.m_Caption = Kit.Text("Sign In Error Text", error, "", 0, 1);
		p.Error.m_ButtonOk = ProfilesScene.Button("Sign In Error OK", error, 0, -1.5f, "OK");
		return p;
	}

	static InputField Field(string name, GameObject parent, float x, float y, bool password)
	{
		GameObject go = Kit.Quad(name, parent, x, y, 0, 2, 0.5f);
		Kit.Add<Clickable3DObject>(go).m_CameraTag = "MainCamera";
		InputField field = Kit.Add<InputField>(go);
		field.m_IsPassword = password;
		return field;
	}

	static MeshRenderer Mesh(string name, GameObject parent, float x, float y, float w, float h)
	{
		MeshRenderer r = Kit.Add<MeshRenderer>(Kit.Obj(name, parent, x, y, 0.5f));
		r.m_Size = new Vector3(w, h, 1);
		return r;
	}

	[Scene("Leaderboard")]
	public static void Build()
	{
		ProfilesScene.CameraAndFade();
		ProfilesScene.WebInterfaceIfNone();

		GameObject screen = Kit.Obj("Leaderboard");
		ScreenLeaderboard board = Kit.Add<ScreenLeaderboard>(screen);
		board.m_Button_SignIn = ProfilesScene.Button("Sign In", screen, -6, -9, "Sign In");
		board.m_Button_Join = ProfilesScene.Button("Join Leaderboard", screen, 0, -9, "Join");
		board.m_Button_Back = ProfilesScene.Button("Back", screen, 6, -9, "Back");
		board.m_SignInStatusText = Kit.Text("Sign In Status", screen, "", -6, 9);
		board.m_DownloadStatusText = Kit.Text("Download Status", screen, "", 0, 0);
		board.m_StatStyle = new GUIStyle();

		// Column anchors along the top of the row area; the rows are drawn 22 pixels apart below
		// them, five to a page (the area is 3 units, about 115 pixels, high).
		board.m_ValuesRoot = Kit.Obj("Values", screen).transform;
		GameObject values = board.m_ValuesRoot.gameObject;
		board.m_Value_Rank = Kit.Text("Rank", values, "", -9, 6);
		board.m_Value_Name = Kit.Text("Name", values, "", -6, 6);
		board.m_Value_Kills = Kit.Text("Kills", values, "", 0, 6);
		board.m_Value_Score = Kit.Text("Score", values, "", 3, 6);
		board.m_Value_Stars = Kit.Text("Stars", values, "", 6, 6);
		board.m_ValueAreaGuide = Mesh("Value Area", screen, 0, 4.6f, 20, 3f);
		board.m_TopBorder = Mesh("Top Border", screen, 0, 6.5f, 20, 0.2f);
		board.m_BottomBorder = Mesh("Bottom Border", screen, 0, 2.9f, 20, 0.2f);

		GameObject bar = Kit.Obj("Leaderboard Scroll Bar", screen, 11, 4.6f, 0);
		Kit.Add<MeshRenderer>(bar).m_Size = new Vector3(0.6f, 3.4f, 1);
		board.m_ScrollBar = Kit.Add<ScrollBar>(bar);
		board.m_ScrollBar.m_CameraTag = "MainCamera";
		GameObject knob = Kit.Obj("Leaderboard Scroll Button", bar, 0, 0, -0.05f);
		Kit.Add<MeshRenderer>(knob).m_Size = new Vector3(0.6f, 0.5f, 1);
		Kit.Add<ScrollBarButton>(knob);

		board.m_SignInDialogPrefab = LeaderboardSignIn(Kit.Prefab("Leaderboard Sign In"));
	}

	/// <summary>The leaderboard sign-in screen on go (the board's prefab, the map's prompt).</summary>
	internal static LeaderBoardSignIn LeaderboardSignIn(GameObject go)
	{
		LeaderBoardSignIn signIn = Kit.Add<LeaderBoardSignIn>(go);
		signIn.m_CameraTag = "MainCamera";
		SignInParts p = SignIn(go, "LEADERBOARD SIGN IN");
		signIn.m_BackButton = p.Back;
		signIn.m_OkButton = p.Ok;
		signIn.m_JoinButton = p.Join;
		signIn.m_GamertagButton = p.Name;
		signIn.m_PasswordButton = p.Password;
		signIn.m_Heading = p.Heading;
		signIn.m_Description = p.Description;
		signIn.m_GamertagField = p.NameField;
		signIn.m_PasswordField = p.PasswordField;
		signIn.m_ErrorMessage = p.Error;
		return signIn;
	}
}
