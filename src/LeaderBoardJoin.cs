/*
 * Runs the leaderboard account-creation screen, where the gamertag, password and email buttons
 * each open an input field and show the finished text as the button's label. Finishing the
 * gamertag moves straight on to the password field. The back button hides this screen and
 * reactivates the leaderboard screen. CreateResult reads a reply of the form "message=number" and,
 * for a positive number, stores the user id and name in PlayerPrefs before switching back to the
 * leaderboard. The static mSelf lets other screens reach the instance that ran Awake.
 */
using UnityEngine;
using System;

public class LeaderBoardJoin : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently woken instance.
	/// </summary>
	public static LeaderBoardJoin mSelf = null;
	public Clickable3DObject m_BackButton;
	public Clickable3DObject m_OkButton;
	public Clickable3DObject m_GamertagButton;
	public Clickable3DObject m_PasswordButton;
	public Clickable3DObject m_EmailButton;
	public TextMesh m_Heading;
	public InputField m_GamertagField;
	public InputField m_PasswordField;
	public InputField m_EmailField;
	public ErrorMessageDialog m_ErrorMessage;

	void OnDestory()
	{
		mSelf = null;
	}

	void Awake()
	{
		mSelf = this;
		// Handlers are attached in Awake, so clicks and input events are handled from the first
		// frame.
		m_BackButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_BackButton_OnMouseUp);
		m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);
		m_GamertagButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_GamertagButton_OnMouseUp);
		m_PasswordButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PasswordButton_OnMouseUp);
		m_EmailButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_EmailButton_OnMouseUp);
		m_GamertagField.InputComplete += new InputField.InputComplete_EventHandler(m_GamertagField_InputComplete);
		m_PasswordField.InputComplete += new InputField.InputComplete_EventHandler(m_PasswordField_InputComplete);
		m_EmailField.InputComplete += new InputField.InputComplete_EventHandler(m_EmailField_InputComplete);
	}

	void m_EmailButton_OnMouseUp(object sender, int TouchID)
	{
		// Only one editor is open at a time: the password field is closed before the email field
		// opens.
		m_PasswordField.Hide();
		m_EmailField.Show(ref m_EmailButton.m_Text);
	}

	void m_EmailField_InputComplete(InputField sender, string text)
	{
		m_EmailButton.m_Text.text = text;
	}

	void m_OkButton_OnMouseUp(object sender, int TouchID)
	{
	}

	void CreateResult(string username, string result)
	{
		// The reply must contain '=' followed by an integer. For "OK=42", tokens is ["OK","42"]
		// and 42 is stored as the UserID. For "Name taken=0", the text "Name taken" is shown as
		// the error.
		string[] tokens = result.Split('=');
		int value = int.Parse(tokens[1]);
		if (value > 0)
		{
			mSelf.gameObject.SetActive(false);
			ScreenLeaderboard.mSelf.gameObject.SetActive(true);
			PlayerPrefs.SetInt("UserID", value);
			PlayerPrefs.SetString("UserName", username);
		}
		else
		{
			m_ErrorMessage.Show(tokens[0]);
		}
	}
	void m_PasswordField_InputComplete(InputField sender, string text)
	{
		m_PasswordButton.m_Text.text = text;
	}

	void m_GamertagField_InputComplete(InputField sender, string text)
	{
		m_GamertagButton.m_Text.text = text;
		// Completing the gamertag chains directly into password entry, which also closes the
		// gamertag field.
		EditPassword();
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
		mSelf.gameObject.SetActive(false);
		ScreenLeaderboard.mSelf.gameObject.SetActive(true);
	}

	// Use this for initialization
	void Start()
	{

	}
	public void Show()
	{
		gameObject.SetActive(true);
		// The error dialog and password field are reset each time the screen is shown, so earlier
		// state does not carry over.
		m_ErrorMessage.gameObject.SetActive(false);
		m_PasswordField.Hide();


	}
	public void ValidateProfileName()
	{

		string parsedName = ParseGamerTag(m_GamertagButton.m_Text.text);

	}

	string ParseGamerTag(string gamerTag)
	{
		// Drops every character found in the ignored set and keeps the rest in order, so
		// "Ace_Pilot 7!" becomes "AcePilot7".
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

	}

	bool IsCharIgnored(char c)
	{
		// Covers punctuation, symbols and the space. Letters, digits and any other characters pass
		// through.
		string ignoredString = "|,./;'[]\\<>?:\"{}!@#$%^&*()-=_+ ";
		return (ignoredString.Contains(c.ToString()));

	}
}
