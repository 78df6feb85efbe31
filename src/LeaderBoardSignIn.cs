/*
 * Runs the leaderboard sign-in screen. The user enters a gamertag and password through input
 * fields, and OK posts them in a coroutine whose reply SignInResult parses. On success the user is
 * signed in through Profiles, the screen that called Show is reactivated, and OnSignInComplete
 * reports true. Back restores that screen and reports false. Start hides the object, so it appears
 * only through Show. While the error dialog is up, Update disables both input fields.
 */
using System;
using System.Collections;
using UnityEngine;

public class LeaderBoardSignIn : MonoBehaviour
{
	public static LeaderBoardSignIn mSelf = null;
	public delegate void OnSignInComplete_EventHandler(LeaderBoardSignIn sender, bool complete);
	/// <summary>
	/// Raised with true after a successful sign-in and with false when the user leaves through
	/// Back.
	/// </summary>
	public event OnSignInComplete_EventHandler OnSignInComplete;
	public Clickable3DObject m_BackButton;
	public Clickable3DObject m_OkButton;
	public Clickable3DObject m_JoinButton;
	public Clickable3DObject m_GamertagButton;
	public Clickable3DObject m_PasswordButton;
	public TextMesh m_Heading;
	public TextMesh m_Description;
	public InputField m_GamertagField;
	public InputField m_PasswordField;
	public ErrorMessageDialog m_ErrorMessage;
	/// <summary>
	/// Remembered by Show and reactivated when the screen closes. When it is null, no screen is
	/// restored and SaveSlots is not reinitialized.
	/// </summary>
	GameObject m_ParentScreen;
    public string m_CameraTag = "";

	void OnDestory()
	{
		mSelf = null;
	}

	void Awake()
	{
		mSelf = this;
		m_BackButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_BackButton_OnMouseUp);
		m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);
		m_GamertagButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_GamertagButton_OnMouseUp);
		m_PasswordButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PasswordButton_OnMouseUp);
		m_GamertagField.InputComplete += new InputField.InputComplete_EventHandler(m_GamertagField_InputComplete);
		m_PasswordField.InputComplete += new InputField.InputComplete_EventHandler(m_PasswordField_InputComplete);
		m_JoinButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_JoinButton_OnMouseUp);
		m_Description.text = "In order to participate in the leaderboard you must be signed in.\nEnter your Harbor Studio member name and password \nbelow or click \"Join\" to create an account.";
	}

	void m_JoinButton_OnMouseUp(object sender, int TouchID)
	{
		// Opens the registration page outside the game. This screen stays active.
		Application.OpenURL("https://www.harborstudio.example/Registration.aspx");
	}

	void m_OkButton_OnMouseUp(object sender, int TouchID)
	{
		// Both field values must be non-empty. Otherwise OK does nothing and shows no message.
		if (!string.IsNullOrEmpty(m_GamertagField.m_Value) && !string.IsNullOrEmpty(m_PasswordField.m_Value))
		{
			StartCoroutine(SignInUser(m_GamertagField.m_Value, m_PasswordField.m_Value));
		}
	}

	void SignInResult(string username, string result)
	{
        string[] tokens;
        tokens = result.Split('=');
		int value = 0;
        // A reply without '=' keeps value at 0 and falls through to the error branches. "OK=17"
        // signs in user 17. "Bad password" shows that text. An empty reply shows the generic
        // message below.
        if (tokens.Length > 1)
        {
            value = int.Parse(tokens[1]);
        }
        if (value > 0)
		{
			// The screen hides itself before its caller reappears. SaveSlots is reinitialized only
			// when an instance exists and a parent screen was given.
			mSelf.gameObject.SetActive(false);
			Profiles.SignInUserID(value, username);
			if (m_ParentScreen != null)
			{
				m_ParentScreen.SetActive(true);
				if (SaveSlots.mSelf != null)
				{
					SaveSlots.mSelf.Initialize();
				}
			}
			if (OnSignInComplete != null)
			{
				OnSignInComplete(this, true);
			}
		}
		else if(tokens[0].Length > 0)
		{
			m_ErrorMessage.Show(tokens[0]);
		}
        else
        {
            m_ErrorMessage.Show("An unknown error occurred when attempting to sign in.\nPlease contact support.");
        }
	}
	void m_PasswordField_InputComplete(InputField sender, string text)
	{
		m_PasswordButton.m_Text.text = text;
	}

	void m_GamertagField_InputComplete(InputField sender, string text)
	{
		m_GamertagButton.m_Text.text = text;
		// Only in the editor or the Windows player does finishing the gamertag open the password
		// field automatically. On other platforms the user taps the password button.
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			EditPassword();
		}
	}

	void m_PasswordButton_OnMouseUp(object sender, int TouchID)
	{
		EditPassword();
	}

	void EditPassword()
	{
		m_GamertagField.Hide();
		m_PasswordField.Show(ref m_PasswordButton.m_Text);
	}


	void m_GamertagButton_OnMouseUp(object sender, int TouchID)
	{
		m_PasswordField.Hide();
		m_GamertagField.Show(ref m_GamertagButton.m_Text);
	}

	void m_BackButton_OnMouseUp(object sender, int TouchID)
	{
        // Follows the same screen restore as a successful sign-in, but does not sign anyone in and
        // reports false.
        mSelf.gameObject.SetActive(false);
		if (m_ParentScreen != null)
		{
			m_ParentScreen.SetActive(true);
			if (SaveSlots.mSelf != null)
			{
				SaveSlots.mSelf.Initialize();
			}
		}
		if (OnSignInComplete != null)
		{
			OnSignInComplete(this, false);
		}
	}

	// Use this for initialization
	void Start()
	{
        if (m_CameraTag != string.Empty)
        {
            // The tag is broadcast to this object and its children, and no receiver is required.
            // An empty tag skips the broadcast.
            gameObject.BroadcastMessage("SetCameraForTag", m_CameraTag, SendMessageOptions.DontRequireReceiver);
        }
        // Hidden after the broadcast, so the screen starts invisible until Show is called.
        gameObject.SetActive(false);
	}
	public void Show(GameObject parentScreen)
	{
		gameObject.SetActive(true);
		m_ErrorMessage.gameObject.SetActive(false);
		// The caller is stored before it is hidden, so Back or success can bring it back. Passing
		// null shows the sign-in screen without hiding anything.
		m_ParentScreen = parentScreen;
		if (m_ParentScreen != null)
		{
			m_ParentScreen.SetActive(false);
		}
	}

	IEnumerator SignInUser(string username, string password)
	{
		// The same time string is sent as TS and mixed into the serial together with the password
		// and username. The password is not sent as a form field of its own.
		string timeString = Time.time.ToString();
		WWWForm frm = new WWWForm();
		frm.AddField("act", "SIUE");
		frm.AddField("UID", username);
		frm.AddField("TS", timeString);
        frm.AddField("Source", "Leaderboard");
        frm.AddField("PE", ScreenLeaderboard.CreateSerial(timeString + password + username));
        
        WWW w = new WWW(SharedCode.TELLEREN_Data, frm);
		// Execution pauses until the request finishes, then the response text is passed to
		// SignInResult.
		yield return w;
        SignInResult(username, w.text);
	}
	public void ValidateProfileName()
	{

		string parsedName = ParseGamerTag(m_GamertagButton.m_Text.text);

	}

	string ParseGamerTag(string gamerTag)
	{
		char[] cArray = gamerTag.ToCharArray();
		gamerTag = string.Empty;
		foreach (char c in cArray)
		{
			if (!IsCharIgnored(c))
			{
				gamerTag += c;
			}
		}
		return gamerTag;
	}

	// Update is called once per frame
	void Update()
	{
		// While the error dialog is visible, both fields are disabled. Once it closes, the
		// gamertag field's state decides whether both are turned back on.
		if (m_ErrorMessage.gameObject.activeSelf)
		{
			m_PasswordField.enabled = false;
			m_GamertagField.enabled = false;
		}
		else
		{
			if (!m_GamertagField.enabled)
			{
				m_PasswordField.enabled = true;
				m_GamertagField.enabled = true;
			}
		}
	}

	bool IsCharIgnored(char c)
	{
		// Same ignored set as in the join screen. ParseGamerTag strips these characters from the
		// gamertag label.
		string ignoredString = "|,./;'[]\\<>?:\"{}!@#$%^&*()-=_+ ";
		return (ignoredString.Contains(c.ToString()));

	}
}
