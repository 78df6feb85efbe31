/*
 * Runs a screen where the player signs in to a member account, registers this device, lists the
 * account's registered devices and restores one. Awake wires the buttons and creates the sign-in
 * dialog and confirmation prompt; Start then subscribes to those and to WebInterface events and
 * kicks off the web requests. The account ID and name persist as attributes on the root element of
 * one XML string in PlayerPrefs, read and written through GetRootAttribute and SetRootAttribute.
 * Web replies arrive as XML that LoadDevices turns into a vertical stack of DeviceDataRow objects.
 */
using System;
using System.Xml;
using UnityEngine;

public class ScreenDeviceData : MonoBehaviour
{
    /// <summary>
    /// One PlayerPrefs entry holds a whole XML document, whose root element carries DeviceUserID
    /// and DeviceUserName.
    /// </summary>
    private const string PrefsKey = "DeviceData";
    /// <summary>
    /// Vertical gap in world units between stacked device rows.
    /// </summary>
    private const float ySpacing = 0.5f;
    public static ScreenDeviceData mSelf;
    public DeviceDataSignInDialog m_SignInDialogPrefab;
    public Clickable3DObject m_Button_SignIn;
    public Clickable3DObject m_Button_RegisterDevice;
    public Clickable3DObject m_Button_Back;
    public DeviceDataRow m_DatarowPrefab;
    public TextMesh m_RestoreStatus;
    public TextMesh m_Message;
    public ConfirmationPrompt m_ConfirmationPromptPrefab;
    public GameObject m_SignInMessage;
    public GameObject m_ErrorMessage;
    private TextMesh m_ErrorMessageText;

    private DeviceDataRow[] m_DeviceDataRows;
    private int m_UserAccountID = 0;
    private string m_UserName = String.Empty;
    /// <summary>
    /// Static, so it outlives scene loads and can be set before this screen opens; the back button
    /// fades to this scene.
    /// </summary>
    public static String mReturnToScene = String.Empty;
    /// <summary>
    /// A device list of this many rows or more disables registration; the intro text in Awake
    /// states the limit as a separate literal.
    /// </summary>
    private int m_maxDevices = 5;
    
    private void Awake()
    {
        mSelf = this;

        m_Button_SignIn.OnMouseUp += m_Button_SignIn_OnMouseUp;
        m_Button_RegisterDevice.OnMouseUp += m_Button_RegisterDevice_OnMouseUp;
        m_Button_Back.OnMouseUp += m_Button_Back_OnMouseUp;

        // Start subscribes through DeviceDataSignInDialog.mSelf and ConfirmationPrompt.mSelf, so
        // both objects are created here, before Start runs.
        Instantiate(m_SignInDialogPrefab);
        Instantiate(m_ConfirmationPromptPrefab);

        m_ErrorMessageText = m_ErrorMessage.GetComponentInChildren<TextMesh>();

        m_Message.text = "This feature enables you to register up to 5 devices to your\nNorthwind Studio member account. Save data from registered\ndevices can then be downloaded to a new device in the event\nyou've upgraded or lost the registered device.";
    }

    void m_Button_Back_OnMouseUp(object sender, int fingerID)
    {
        ScreenFade.mSelf.StartFadeOut(mReturnToScene, 3);
    }

    private void m_Button_SignIn_OnMouseUp(object sender, int fingerID)
    {
        // The button's label doubles as the signed-in flag; SignInComplete and SignOutUser set it.
        if (m_Button_SignIn.m_Text.text == "Sign Out")
        {
            SignOutUser();
        }
        else
        {
            DeviceDataSignInDialog.mSelf.Show(gameObject);
        }
    }

    private void m_Button_RegisterDevice_OnMouseUp(object sender, int fingerID)
    {
        // A positive ID means someone is signed in; otherwise the press does nothing.
        if (m_UserAccountID > 0)
        {
            WebInterface.mSelf.StartRegisterDevice(m_UserAccountID);
        }
    }

    /// <summary>
    /// Performs a read-modify-write of the whole stored XML, using "&lt;DeviceData/&gt;" when the
    /// key is absent; a stored empty string skips the write, and malformed stored XML makes LoadXml
    /// throw.
    /// </summary>
    public static void SetRootAttribute(string attribName, string value)
    {
        XmlDocument xDoc = new XmlDocument();
        string xml = PlayerPrefs.GetString(PrefsKey, "<DeviceData/>");

        if (!String.IsNullOrEmpty(xml) == true)
        {
            xDoc.LoadXml(xml);
            xDoc.DocumentElement.SetAttributeValue(attribName, value, SharedCode.SetAttributeCondition.None_AllowBlank);

            // save the xml data to the player profile
            PlayerPrefs.SetString(PrefsKey, xDoc.OuterXml);
        }
    }

    /// <summary>
    /// defaultValue is returned only when the stored string is empty; otherwise the value comes
    /// from GetAttributeValue on the root, even when the attribute is missing.
    /// </summary>
    public static string GetRootAttribute(string attribName, string defaultValue)
    {
        XmlDocument xDoc = new XmlDocument();
        string xml = PlayerPrefs.GetString(PrefsKey, "<DeviceData/>");

        if (!String.IsNullOrEmpty(xml) == true)
        {
            xDoc.LoadXml(xml);
            return xDoc.DocumentElement.GetAttributeValue(attribName);
        }

        return defaultValue;
    }

    /// <summary>
    /// Reads the persisted value on every access, not the instance field.
    /// </summary>
    public static int UserAccountID
    {
        get { return GetRootAttribute("DeviceUserID", "0").ParseInt(); }
    }

    /// <summary>
    /// Removes the handlers from the singletons so they stop calling into this destroyed screen.
    /// </summary>
    private void OnDestroy()
    {
        DeviceDataSignInDialog.mSelf.OnSignInComplete -= mSelf_OnSignInComplete;
        WebInterface.mSelf.OnGetMemberDevicesComplete -= mSelf_OnGetMemberDevicesComplete;
        WebInterface.mSelf.OnRegisterDeviceComplete -= mSelf_OnRegisterDeviceComplete;
        WebInterface.mSelf.OnCheckMemberDeviceIDComplete -= mSelf_OnCheckMemberDeviceIDComplete;

        mSelf = null;
    }

    /// <summary>
    /// The saved account is restored and the device check started first; SignInComplete with the
    /// saved values then fetches the device list without showing the dialog when the ID is
    /// positive.
    /// </summary>
    void Start()
    {
        DeviceDataSignInDialog.mSelf.OnSignInComplete += mSelf_OnSignInComplete;
        WebInterface.mSelf.OnGetMemberDevicesComplete += mSelf_OnGetMemberDevicesComplete;
        WebInterface.mSelf.OnRegisterDeviceComplete += mSelf_OnRegisterDeviceComplete;
        WebInterface.mSelf.OnCheckMemberDeviceIDComplete += mSelf_OnCheckMemberDeviceIDComplete;
        ConfirmationPrompt.mSelf.OnResponse += mSelf_OnResponse;

        m_ErrorMessage.gameObject.SetActive(false);
        m_UserAccountID = GetRootAttribute("DeviceUserID", "0").ParseInt();
        m_UserName = GetRootAttribute("DeviceUserName", String.Empty);

        WebInterface.mSelf.StartCheckMemberDeviceID();

        SignInComplete(m_UserAccountID, m_UserName);
    }

    /// <summary>
    /// sender.Args is unboxed to int as the member device ID, so the prompt must have been shown
    /// with an int there.
    /// </summary>
    void mSelf_OnResponse(ConfirmationPrompt sender, bool cancelled)
    {
        if (!cancelled)
        {
            WebInterface.mSelf.StartRestoreDevice((int)sender.Args);
        }
    }

    /// <summary>
    /// A positive ID means this device is registered; registering then only disables the button
    /// component and leaves its object visible.
    /// </summary>
    void mSelf_OnCheckMemberDeviceIDComplete(int memberDeviceID)
    {
        if (memberDeviceID > 0)
        {
            m_RestoreStatus.text = "This device is registered.";
            m_RestoreStatus.renderer.material.color = Color.yellow;
            m_Button_RegisterDevice.enabled = false;
        }
        else
        {
            m_RestoreStatus.text = "This device has not been registered.";
            m_RestoreStatus.renderer.material.color = Color.red;
            m_Button_RegisterDevice.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Refetched after registering so the new device, the device limit and the registered status
    /// appear.
    /// </summary>
    void mSelf_OnRegisterDeviceComplete(string response)
    {
        // After a registration the list and the status are refetched so the new device, the
        // device limit and "registered" are shown.
        if (m_UserAccountID > 0)
        {
            WebInterface.mSelf.StartGetMemberDevices(m_UserAccountID);
        }
        WebInterface.mSelf.StartCheckMemberDeviceID();
    }

    void mSelf_OnSignInComplete(DeviceDataSignInDialog sender, int userid, string username)
    {
        SignInComplete(userid, username);
    }

    /// <summary>
    /// Clears both the fields and the persisted attributes, then LoadDevices with an empty string
    /// destroys the shown rows.
    /// </summary>
    void SignOutUser()
    {
        m_UserAccountID = 0;
        m_UserName = String.Empty;

        SetRootAttribute("DeviceUserID", "0");
        SetRootAttribute("DeviceUserName", String.Empty);

        m_Button_SignIn.m_Text.text = "Sign In";

        LoadDevices(string.Empty);
    }

    /// <summary>
    /// With an ID of 0, for example when nothing was saved, only the fields change and no request
    /// is made.
    /// </summary>
    void SignInComplete(int userID, string userName)
    {
        m_UserAccountID = userID;
        m_UserName = userName;

        if (m_UserAccountID > 0)
        {
            SetRootAttribute("DeviceUserID", m_UserAccountID.ToString());
            SetRootAttribute("DeviceUserName", m_UserName);
            WebInterface.mSelf.StartGetMemberDevices(m_UserAccountID);

            m_SignInMessage.SetActive(false);
            m_Button_SignIn.m_Text.text = "Sign Out";
        }
    }

    void mSelf_OnGetMemberDevicesComplete(string response)
    {
        LoadDevices(response);
    }

    /// <summary>
    /// An empty string removes every row; otherwise each child element of the reply's root becomes
    /// one row. A reply with no child elements leaves the current rows, and any exception, such as
    /// invalid XML, is swallowed.
    /// </summary>
    private void LoadDevices(string xml)
    {
        try
        {
            if (String.IsNullOrEmpty(xml) == true)
            {
                if (m_DeviceDataRows != null && m_DeviceDataRows.Length > 0)
                {
                    for (int i = 0; i < m_DeviceDataRows.Length; ++i)
                    {
                        DestroyObject(m_DeviceDataRows[i].gameObject);
                    }

                    m_DeviceDataRows = null;
                }
            }
            else
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(xml);

                if (xDoc.DocumentElement.ChildNodes.Count > 0)
                {
                    Vector3 pos = Vector3.zero;

                    // The old rows go first, so a reload (e.g. after registering) lists each device once.
                    LoadDevices(string.Empty);
                    // The recursive call above has already cleared the old rows before this new
                    // array replaces the reference.
                    m_DeviceDataRows = new DeviceDataRow[xDoc.DocumentElement.ChildNodes.Count];

                    for (int i = 0; i < xDoc.DocumentElement.ChildNodes.Count; ++i)
                    {
                        m_DeviceDataRows[i] = Instantiate(m_DatarowPrefab) as DeviceDataRow;
                        m_DeviceDataRows[i].Show(
                            xDoc.DocumentElement.ChildNodes[i].GetAttributeValue_Int("IDMemberDevice"),
                            xDoc.DocumentElement.ChildNodes[i].GetAttributeValue("DeviceModel"),
                            xDoc.DocumentElement.ChildNodes[i].GetAttributeValue("LastUpdate"),
                            xDoc.DocumentElement.ChildNodes[i].GetAttributeValue("DeviceID"),
                            xDoc.DocumentElement.ChildNodes[i].GetAttributeValue("HasData").ParseBool(),
                            xDoc.DocumentElement.ChildNodes[i].GetAttributeValue_Int("InstallID"));

                        // The first row keeps the prefab's own position p; with three devices the
                        // others land at p.y - 0.5 and p.y - 1.0.
                        if (i == 0)
                        {
                            // get the position of the 1st row
                            pos = m_DeviceDataRows[i].transform.position;
                        }
                        else
                        {
                            // position each further row below the previous one
                            pos.y -= ySpacing;
                            m_DeviceDataRows[i].transform.position = pos;
                        }
                    }

                    // Example: five rows reach the limit of 5. The enabled check keeps the
                    // "registered" text from being overwritten when the device check already
                    // disabled the button.
                    if (m_DeviceDataRows.Length >= m_maxDevices)
                    {
                        if (m_Button_RegisterDevice.enabled == true)
                        {
                            m_RestoreStatus.text = "The maximum of " + m_maxDevices + " devices are already registered.";
                            m_RestoreStatus.renderer.material.color = Color.red;
                            m_Button_RegisterDevice.enabled = false;
                        }
                    }
                }
            }
        }
        catch { } // don't do anything on any errors
    }

    /// <summary>
    /// Hides any earlier error each time the screen object becomes active.
    /// </summary>
    void OnEnable()
    {
        m_ErrorMessage.SetActive(false);
    }

    /// <summary>
    /// m_ErrorMessageText is resolved in Awake, so this works only after Awake has run.
    /// </summary>
    public void ShowFailedMessage(string message)
    {
        m_ErrorMessage.SetActive(true);
        m_ErrorMessageText.text = message;
    }

    void Update()
    {
    }
}
