// Scene "DeviceData": ScreenDeviceData with its Sign In / Register Device / Back buttons and messages,
// and the prefabs it instantiates: the member sign-in screen, the confirmation prompt and the device row.
using UnityEngine;

static class DeviceDataScene
{
	[Scene("DeviceData")]
	public static void Build()
	{
		ProfilesScene.CameraAndFade();
		ProfilesScene.WebInterfaceIfNone();

		GameObject screen = Kit.Obj("Device Data");
		ScreenDeviceData data = Kit.Add<ScreenDeviceData>(screen);
		data.m_Button_SignIn = ProfilesScene.Button("Sign In", screen, -6, -9, "Sign In");
		data.m_Button_RegisterDevice = ProfilesScene.Button("Register Device", screen, 0, -9, "Register Device");
		data.m_Button_Back = ProfilesScene.Button("Back", screen, 6, -9, "Back");
		data.m_Message = Kit.Text("Message", screen, "", 0, 8);
		data.m_RestoreStatus = Kit.Text("Restore Status", screen, "", 0, 5);
		data.m_SignInMessage = Kit.Text("Sign In Message", screen, "Sign in to list your registered devices.", 0, 3).gameObject;
		data.m_ErrorMessage = Kit.Obj("Error Message", screen, 0, -6);
		Kit.Text("Error Message Text", data.m_ErrorMessage, "");

		// One row a device, 0.5 below the one before: the rows are less than that high.
		GameObject row = Kit.Prefab("Device Row");
		row.transform.position = new Vector3(0, 2, 0);
		DeviceDataRow rowScript = Kit.Add<DeviceDataRow>(row);
		rowScript.m_DeviceModel = Kit.Text("Device Model", row, "", -5, 0);
		rowScript.m_LastUpdated = Kit.Text("Last Updated", row, "", 2, 0);
		GameObject restore = Kit.Quad("Restore", row, 7, 0, 0, 2, 0.4f);
		rowScript.m_Button_Restore = Kit.Add<Clickable3DObject>(restore);
		rowScript.m_Button_Restore.m_CameraTag = "MainCamera";
		Kit.Text("Restore Caption", restore, "Restore", 0, 0, -0.1f);
		data.m_DatarowPrefab = rowScript;

		GameObject confirm = Kit.Prefab("Confirmation Prompt");
		confirm.transform.position = new Vector3(0, -3, -4);
		ConfirmationPrompt prompt = Kit.Add<ConfirmationPrompt>(confirm);
		prompt.m_Caption = Kit.Text("Confirm Caption", confirm, "", 0, 1);
		prompt.m_ButtonYes = ProfilesScene.Button("Confirm Yes", confirm, -3, -1, "Yes");
		prompt.m_ButtonNo = ProfilesScene.Button("Confirm No", confirm, 3, -1, "No");
		data.m_ConfirmationPromptPrefab = prompt;

		GameObject prefab = Kit.Prefab("Device Sign In");
		DeviceDataSignInDialog signIn = Kit.Add<DeviceDataSignInDialog>(prefab);
		signIn.m_CameraTag = "MainCamera";
		LeaderboardScene.SignInParts p = LeaderboardScene.SignIn(prefab, "DEVICE DATA SIGN IN");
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
		data.m_SignInDialogPrefab = signIn;
	}
}
