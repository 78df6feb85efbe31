/*
 * Drives the name-entry panel. Pressing the text field opens the platform's on-screen keyboard,
 * except in the editor. Update polls the keyboard until it closes and copies the typed text into
 * both the visible TextMesh and Value, but only when input ended with done. OK hands validation to
 * Profiles.mSelf.ValidateProfileName, while Cancel hides the input and reloads the profile
 * buttons. Each time the panel is enabled the displayed text is cleared, but Value keeps its last
 * setting.
 */
using UnityEngine;

public class InputScreen : MonoBehaviour
{
    public Clickable3DObject m_ButtonCancel;
    public Clickable3DObject m_ButtonOk;
    public Clickable3DObject m_TextInput;
    public static InputScreen mSelf; 
    public Vector2 m_InputDimensions = new Vector2(0.6f, 0.3f);
    public GUIStyle m_InputStyle;
    private string m_Value = string.Empty;
    private TouchScreenKeyboard m_TouchScreenKeyboard;
    private TextMesh m_TextMesh;
    private MeshRenderer m_InputRenderer;
    /// <summary>
    /// True from opening the keyboard until Update sees it inactive; it guards every read of
    /// m_TouchScreenKeyboard, which stays null until the field is first pressed.
    /// </summary>
    private bool m_KeyboardShown = false;
    private Rect m_InputPosition;
    private Transform m_Transform;
    private FlashingTextCursor3D m_FlashingTextCursor3D;

    void Awake()
    {
        mSelf = this;
        m_ButtonCancel.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonCancel_OnMousePressed);
        m_ButtonOk.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonOk_OnMousePressed);

        m_TextInput.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_TextInput_OnMousePressed);
        m_TextMesh = m_TextInput.GetComponentInChildren<TextMesh>();
        m_InputRenderer = m_TextInput.GetComponent<MeshRenderer>();
        m_Transform = transform;
        m_FlashingTextCursor3D = GetComponentInChildren<FlashingTextCursor3D>();
    }

    public string Value
    {
        get { return m_Value; }
        set { m_Value = value; }
    }

    void m_TextInput_OnMousePressed(object sender, int fingerID)
    {
        if (!Application.isEditor)
        {
            // Keeps the keyboard's own text field visible on platforms that support hiding it.
            TouchScreenKeyboard.hideInput = false;
            m_TouchScreenKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.ASCIICapable);
            m_KeyboardShown = true;
        }
    }

    void m_ButtonOk_OnMousePressed(object sender, int fingerID)
    {
        Profiles.mSelf.ValidateProfileName();
    }

    void m_ButtonCancel_OnMousePressed(object sender, int fingerID)
    {
        Profiles.mSelf.ShowInput(false);
        Profiles.mSelf.LoadProfileButtons();
    }

    void Update()
    {

        if (m_KeyboardShown)
        {
            if (!m_TouchScreenKeyboard.active)
            {
                // A keyboard that closes without done leaves the previous text and Value
                // untouched.
                if (m_TouchScreenKeyboard.done)
                {
                    m_TextMesh.text = m_TouchScreenKeyboard.text;
                    m_Value = m_TouchScreenKeyboard.text;
                }
                m_KeyboardShown = false;
            }
        }
    }

    void Start()
    {
    }

    void OnEnable()
    {
        m_TextMesh.text  = string.Empty;
    }
}
