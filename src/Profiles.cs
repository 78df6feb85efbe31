using System.Xml;
using UnityEngine;

/// <summary>
/// Profile screen: one button a profile, "New Profile" on the free ones (opens the InputScreen),
/// a picked profile can be loaded (on to its saved games) or deleted (DeleteProfilePrompt).
/// The statics keep the profiles in PlayerPrefs as
/// <Profiles NextIdentity=".." maxDifficulty=".." RatingPrompt=".."><Profile Name=".." UserID=".." UserName=".."><SaveGame/>..</Profile></Profiles>.
/// </summary>
public class Profiles : MonoBehaviour
{
	public static Profiles mSelf;
	public static string PrefsKey = "Profiles";
	public static string mEmptyProfileXML = "<Profiles NextIdentity=\"1\" />";
	/// <summary>
	/// Name of the profile in use; empty until one is loaded.
	/// </summary>
	public static string mCurrentProfile = string.Empty;
	const string ProfileKey = "Profile";
	const string NewProfileCaption = "New Profile";

	public HoldableButton[] m_ProfileButtons;
	public Clickable3DObject m_ButtonLoad;
	public Clickable3DObject m_ButtonDelete;
	public TextMesh m_InputTextFieldCaption;
	int m_SelectedIndex = -1;

	public static bool DataExists
	{
		get { return PlayerPrefs.HasKey(PrefsKey); }
	}

	void Awake()
	{
		mSelf = this;
		for (int i = 0; i < m_ProfileButtons.Length; i++)
			m_ProfileButtons[i].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(ProfileButton_OnMousePressed);
		m_ButtonLoad.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonLoad_OnMouseUp);
		m_ButtonDelete.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonDelete_OnMouseUp);
	}

	void Start()
	{
		DeleteProfilePrompt.mSelf.gameObject.SetActive(false);
		ShowInput(false);
		LoadProfileButtons();
	}

	void OnDestroy()
	{
		mSelf = null;
	}

	void ProfileButton_OnMousePressed(HoldableButton sender)
	{
		if (sender.m_TextMesh.text == NewProfileCaption)
		{
			sender.SetState(false);
			ShowInput(true);
			return;
		}
		for (int i = 0; i < m_ProfileButtons.Length; i++)
		{
			if (m_ProfileButtons[i] == sender)
				m_SelectedIndex = i;
			else
				m_ProfileButtons[i].SetState(false);
		}
		m_ButtonLoad.gameObject.SetActive(true);
		m_ButtonDelete.gameObject.SetActive(true);
	}

	void m_ButtonLoad_OnMouseUp(object sender, int fingerID)
	{
		if (m_SelectedIndex == -1)
			return;
		mCurrentProfile = m_ProfileButtons[m_SelectedIndex].m_TextMesh.text;
		ScreenFade.mSelf.StartFadeOut("SavedGames", 3f);
	}

	void m_ButtonDelete_OnMouseUp(object sender, int fingerID)
	{
		if (m_SelectedIndex == -1)
			return;
		ShowProfileButtons(false);
		DeleteProfilePrompt.mSelf.Initialize(m_ProfileButtons[m_SelectedIndex].m_TextMesh.text);
	}

	void ShowProfileButtons(bool show)
	{
		for (int i = 0; i < m_ProfileButtons.Length; i++)
			m_ProfileButtons[i].gameObject.SetActive(show);
		m_ButtonLoad.gameObject.SetActive(show && m_SelectedIndex != -1);
		m_ButtonDelete.gameObject.SetActive(show && m_SelectedIndex != -1);
	}

	/// <summary>
	/// Opens the name entry for a new profile (hiding the profile buttons), or closes it.
	/// </summary>
	public void ShowInput(bool show)
	{
		if (show)
		{
			m_SelectedIndex = -1;
			ShowProfileButtons(false);
			InputScreen.mSelf.Value = string.Empty;
			m_InputTextFieldCaption.text = "Enter a name for the new profile";
		}
		InputScreen.mSelf.gameObject.SetActive(show);
	}

	/// <summary>
	/// Shows the stored profiles on the buttons in their order, "New Profile" on the rest.
	/// </summary>
	public void LoadProfileButtons()
	{
		string[] names = GetProfileNames();
		if (m_SelectedIndex >= names.Length)
			m_SelectedIndex = -1;
		for (int i = 0; i < m_ProfileButtons.Length; i++)
		{
			m_ProfileButtons[i].m_TextMesh.text = i < names.Length ? names[i] : NewProfileCaption;
			m_ProfileButtons[i].SetState(i == m_SelectedIndex);
		}
		ShowProfileButtons(true);
	}

	/// <summary>
	/// OK of the InputScreen: a valid name becomes a new profile, otherwise the caption says why.
	/// </summary>
	public void ValidateProfileName()
	{
		string name = InputScreen.mSelf.Value.Trim();
		string error = GetProfileNameError(name);
		if (error != null)
		{
			m_InputTextFieldCaption.text = error;
			return;
		}
		CreateProfile(name);
		ShowInput(false);
		LoadProfileButtons();
	}

	/// <summary>
	/// Why a name cannot be a new profile, or null when it can.
	/// </summary>
	static string GetProfileNameError(string name)
	{
		if (string.IsNullOrEmpty(name))
			return "Please enter a name";
		foreach (string profile in GetProfileNames())
		{
			if (string.Compare(profile, name, true) == 0)
				return "\"" + name + "\" already exists";
		}
		return null;
	}

	/// <summary>
	/// Removes the profile with all its saves, handing back the add-in slots of the saves.
	/// </summary>
	public void DeleteProfile(string profile)
	{
		XmlDocument doc = ReadDocument();
		XmlNode node = GetNodeForProfile(ref doc, profile);
		if (node == null)
			return;
		foreach (string ID in SaveSlots.GetAllSaveGameIDsForProfile(ref doc, profile))
			SharedCode.AddIns.Release_SaveSlotUsed("SG_" + ID);
		doc.DocumentElement.RemoveChild(node);
		SharedCode.Prefs_WriteString(PrefsKey, doc.OuterXml);

		if (mCurrentProfile == profile)
			mCurrentProfile = string.Empty;
		m_SelectedIndex = -1;
	}

	static void CreateProfile(string name)
	{
		XmlDocument doc = ReadDocument();
		XmlNode node = doc.DocumentElement.AppendChild(doc.CreateElement(ProfileKey));
		SharedCode.SetAttributeValue(node, "Name", name, SharedCode.SetAttributeCondition.None);
		SharedCode.Prefs_WriteString(PrefsKey, doc.OuterXml);
	}

	static string[] GetProfileNames()
	{
		XmlDocument doc = ReadDocument();
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		foreach (XmlNode node in doc.DocumentElement.ChildNodes)
		{
			if (node.Name == ProfileKey)
				names.Add(SharedCode.GetAttributeValue(node, "Name"));
		}
		return names.ToArray();
	}

	static XmlDocument ReadDocument()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(SharedCode.Prefs_ReadXml(PrefsKey, mEmptyProfileXML));
		return doc;
	}

	public static XmlNode GetNodeForProfile(ref XmlDocument doc, string profile)
	{
		foreach (XmlNode node in doc.DocumentElement.ChildNodes)
		{
			if (node.Name == ProfileKey && SharedCode.GetAttributeValue(node, "Name") == profile)
				return node;
		}
		return null;
	}

	public static string GetRootAttribute(string name, string defaultValue)
	{
		XmlAttribute attribute = ReadDocument().DocumentElement.Attributes[name];
		return attribute == null ? defaultValue : attribute.Value;
	}

	public static void SetRootAttribute(string name, string value)
	{
		XmlDocument doc = ReadDocument();
		SharedCode.SetAttributeValue(doc.DocumentElement, name, value, SharedCode.SetAttributeCondition.None_AllowBlank);
		SharedCode.Prefs_WriteString(PrefsKey, doc.OuterXml);
	}

	/// <summary>
	/// An attribute of the current profile; defaultValue when there is none.
	/// </summary>
	public static int GetProfileAttribute_Int(string name, int defaultValue)
	{
		XmlDocument doc = ReadDocument();
		XmlNode profile = GetNodeForProfile(ref doc, mCurrentProfile);
		if (profile == null || profile.Attributes[name] == null)
			return defaultValue;
		return SharedCode.GetAttributeValue_Int(profile, name);
	}

	public static void SetProfileAttribute(string name, string value)
	{
		XmlDocument doc = ReadDocument();
		XmlNode profile = GetNodeForProfile(ref doc, mCurrentProfile);
		if (profile == null)
			return;
		SharedCode.SetAttributeValue(profile, name, value, SharedCode.SetAttributeCondition.None_AllowBlank);
		SharedCode.Prefs_WriteString(PrefsKey, doc.OuterXml);
	}

	/// <summary>
	/// The leaderboard account the current profile is signed in with; false when it is not.
	/// </summary>
	public static bool GetUserIDs(out int userID, out string userName)
	{
		XmlDocument doc = ReadDocument();
		XmlNode profile = GetNodeForProfile(ref doc, mCurrentProfile);
		userID = SharedCode.GetAttributeValue_Int(profile, "UserID");
		userName = SharedCode.GetAttributeValue(profile, "UserName");
		return userID > 0;
	}

	public static int GetUserID()
	{
		int userID; string userName;
		GetUserIDs(out userID, out userName);
		return userID;
	}

	public static void SignInUserID(int userID, string userName)
	{
		SetProfileAttribute("UserID", userID.ToString());
		SetProfileAttribute("UserName", userName);
	}

	public static void SignOutUser()
	{
		SetProfileAttribute("UserID", "0");
		SetProfileAttribute("UserName", string.Empty);
	}
}
