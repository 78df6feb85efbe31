/*
 * A sign-in dialog. It takes a member name and a password through two InputFields, posts them to a
 * web endpoint from a coroutine, and reads a member ID from the reply. On success, or when Back is
 * pressed, it hides itself, turns the screen it replaced back on, reinitializes SaveSlots if one
 * exists, and raises OnSignInComplete. An ID of 0 with an empty name means the user backed out.
 * Start hides the dialog, and Show opens it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeviceDataSignInDialog : MonoBehaviour 
{
	// Declare the delegate (if using non-generic pattern).
	public delegate void OnSignInComplete_EventHandler(DeviceDataSignInDialog sender, int userid, string username);
	
	/// <summary>
	/// Event
	/// </summary>
	public event OnSignInComplete_EventHandler OnSignInComplete;	
	
	public static DeviceDataSignInDialog mSelf;
	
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
	
	GameObject m_ParentScreen;
	
	public string m_CameraTag;
	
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
		m_PasswordField.InputComplete += new InputField.InputComplete_EventHandler (m_PasswordField_InputComplete);
		m_JoinButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_JoinButton_OnMouseUp);
		m_Description.text = "In order to register or restore a device you must sign in.\nEnter your RaldaDex Games member name and password\nbelow or click \"Join\" to create an account.";
	}

	void m_JoinButton_OnMouseUp (object sender, int TouchID)
	{
		Application.OpenURL("https://www.raldadexgames.com/Registration.aspx");
	}
	
	void m_OkButton_OnMouseUp (object sender, int TouchID)
	{
		// Both fields must be non-empty; otherwise the click does nothing and no message appears.
		if(!string.IsNullOrEmpty(m_GamertagField.m_Value) && !string.IsNullOrEmpty(m_PasswordField.m_Value))
		{
			StartCoroutine(SignInUser(m_GamertagField.m_Value, m_PasswordField.m_Value));
		}
	}
	
	void SignInResult (string username, string result)
	{
		// The reply is read as "text=id". For example, "OK=42" gives member ID 42. A reply with no
		// '=' leaves the ID at 0, and its text is shown as the error. int.Parse throws if the part
		// after '=' is not a whole number.
		string[] splitString = result.Split(new char[]{ '=' });
		int memberId = 0;
		
		if(splitString.Length > 1)
		{
			memberId = int.Parse(splitString[1]);
		}
		if(memberId > 0)
		{
			mSelf.gameObject.SetActive(false);
			if(m_ParentScreen != null)
			{
				m_ParentScreen.SetActive(true);
				if(SaveSlots.mSelf != null)
				{
					SaveSlots.mSelf.Initialize();
				}
			}
			if(OnSignInComplete != null)
			{
				OnSignInComplete(this,memberId,username);
			}
		}
		else if(splitString[0].Length > 0)
		{
			m_ErrorMessage.Show(splitString[0]);
		}
		else
		{
			m_ErrorMessage.Show("An unknown error occurred when attempting to sign in.\nPlease contact support.");
		}
		
	}
	
	void m_PasswordField_InputComplete (InputField sender, string text)
	{
		m_PasswordButton.m_Text.text = text;
	}

	void m_GamertagField_InputComplete (InputField sender, string text)
	{
		m_GamertagButton.m_Text.text = text;
		// In the editor or the Windows player, finishing the name moves straight on to password
		// entry.
		if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			EditPassword();
	}
	
	void m_PasswordButton_OnMouseUp (object sender, int TouchID)
	{
		EditPassword();
	}
	
	void EditPassword()
	{
		// Only one input field is open at a time, so the other is hidden first.
		m_GamertagField.Hide();
		m_PasswordField.Show(ref m_PasswordButton.m_Text);
	}

	void m_GamertagButton_OnMouseUp (object sender, int TouchID)
	{
		m_PasswordField.Hide();
		m_GamertagField.Show(ref m_GamertagButton.m_Text);
	}

	void m_BackButton_OnMouseUp (object sender, int TouchID)
	{
		mSelf.gameObject.SetActive(false);
		if(m_ParentScreen != null)
		{
			m_ParentScreen.SetActive(true);
			if(SaveSlots.mSelf != null)
			{
				SaveSlots.mSelf.Initialize();
			}
		}
		if(OnSignInComplete != null)
		{
			OnSignInComplete(this,0,string.Empty);
		}
	}
	
	void Start()
	{
		if(m_CameraTag != string.Empty)
		{
			gameObject.BroadcastMessage("SetCameraForTag", m_CameraTag, SendMessageOptions.DontRequireReceiver);
		}
		// Starts hidden until Show is called.
		gameObject.SetActive(false);
	}
	
	public void Show(GameObject parentScreen)
	{
		gameObject.SetActive(true);
		m_ErrorMessage.gameObject.SetActive(false);
		m_ParentScreen = parentScreen;
		// parentScreen may be null. Then no screen is hidden here or turned back on later.
		if(m_ParentScreen != null)
		{
			m_ParentScreen.SetActive(false);
		}
	}
	
	IEnumerator SignInUser(string username, string password)
	{
		// The password is never added as a field of its own. It is sent only inside CreateSerial's
		// result over the time stamp, password and name, while the same time stamp is sent
		// alongside.
		string timeString = Time.time.ToString();
		WWWForm frm = new WWWForm();
		frm.AddField("act", "SIUE");
		frm.AddField("UID", username);
		frm.AddField("TS", timeString);
		frm.AddField("PE",ScreenLeaderboard.CreateSerial(timeString + password + username));
		WWW w = new WWW(SharedCode.LVG_Data,frm);
		// Waits for the request to finish before its reply text is handed to SignInResult.
		yield return w;
		SignInResult(username, w.text);
	}
	
	public void ValidateProfileName()
	{
		string parsedString = ParseGamerTag(m_GamertagButton.m_Text.text);
	}
	
	private string ParseGamerTag(string gamerTag)
	{
		// Rebuilds the string without the ignored characters, so "a b!c" becomes "abc".
		char[] chars = gamerTag.ToCharArray();
		gamerTag = string.Empty;
		foreach(char c in chars)
		{
			if(!IsCharIgnored(c))
			{
				gamerTag+=c;
			}
		}
		return gamerTag;
	}
	
	private bool IsCharIgnored(char c)
	{
		string ignoredChars = "|,./;'[]\\<>?:\"{}!@#$%^&*()-=_+ ";
		return ignoredChars.Contains(c.ToString());
	}

	// Update is called once per frame
	void Update()
	{
		// Both input fields stay disabled while the error message is visible and are turned back
		// on once it closes. Testing m_GamertagField.enabled means they are only re-enabled when
		// they were actually off.
		if(m_ErrorMessage.gameObject.activeSelf)
		{
			m_PasswordField.enabled = false;
			m_GamertagField.enabled = false;
		}
		else if(!m_GamertagField.enabled)
		{
			m_PasswordField.enabled = true;
			m_GamertagField.enabled = true;
		}
	}
}
