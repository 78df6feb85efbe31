/*
 * Collects typed text into a TextMesh with a length limit, optional masking and a set of rejected
 * characters, and reports the result through InputComplete. Show binds the target mesh, clears it
 * and the stored value, enables the cursor and, outside the editor, opens the touch screen
 * keyboard. Hide unbinds the target and stops the cursor. While a target is bound, Update applies
 * each frame's typed characters, and once the on-screen keyboard closes it takes that keyboard's
 * text as the value. SendComplete trims the value to the maximum length before raising the event.
 */
using System;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(Clickable3DObject))]
public class InputField : MonoBehaviour
{
    public delegate void InputComplete_EventHandler(InputField sender, string text);

    public event InputComplete_EventHandler InputComplete;

    /// <summary>
    /// Any character listed here, including the trailing space, is dropped from typed input.
    /// </summary>
    public string m_IgnoredChracters = "|,./;'[]\\<>?:\"{}!@#$%^&*()-=_+ ";
	[HideInInspector]
	public Clickable3DObject m_TextInput;
	private TouchScreenKeyboard m_iPhoneKeyboard;
	private Transform m_Transform;
	private bool m_KeyboardShown = false;
	[HideInInspector]
	public FlashingTextCursor3D m_FlashingCursor;
	public int m_MaxLength = 10;
	private TextMesh m_InputTarget;
	public bool m_IsPassword;
	public Vector2 m_Dimensions = new Vector2(0.5f, 0.1f);
    private Rect m_InputPosition;
    public GUIStyle m_GuiStyle;
    [HideInInspector]
	public string m_Value = string.Empty;

    #region Unity Event Functions

    // Called by Unity when the object Awakes.
    private void Awake()
    {
        m_TextInput = GetComponent<Clickable3DObject>();
        m_FlashingCursor = GetComponentInChildren<FlashingTextCursor3D>();
        m_Transform = transform;
    }

	void OnEnable ()
	{
	}
	#endregion

	#region Main Functions

	public void Show(ref TextMesh target)
	{
		if (!Application.isEditor)
		{
			TouchScreenKeyboard.hideInput = false;
			// In the editor no keyboard is opened and m_KeyboardShown stays false, so Update reads
			// only Input.inputString there.
			m_iPhoneKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.ASCIICapable);
			m_KeyboardShown = true;
		}
		m_InputTarget = target;
		target.text = string.Empty;
		if (m_FlashingCursor != null)
		{
			m_FlashingCursor.enabled = true;
		}
		m_Value = string.Empty;
	}

	public void Hide()
	{
		if (m_FlashingCursor != null)
		{
			m_FlashingCursor.enabled = false;
		}
		m_KeyboardShown = false;
		m_InputTarget = null;
	}


    // Called by Unity when the object is active and progress of time in the object has changed.
    private void Update()
	{
            if (m_InputTarget == null)
            {
                return;
            }
			char[] input = Input.inputString.ToCharArray();
			foreach (char c in input)
			{
				// Backspace trims one character from both the shown text and the stored value,
				// each only when it is non-empty.
				if (c == '\b') // has backspace/delete been pressed?
				{
					if (m_InputTarget.text.Length > 0)
					{
						m_InputTarget.text = m_InputTarget.text.Substring(0, m_InputTarget.text.Length - 1);
					}
					if (m_Value.Length > 0)
					{
						m_Value = m_Value.Substring(0, m_Value.Length - 1);
					}
				}
				else if ((c == '\n') || (c == '\r')) // enter/return
				{
					// Enter sends the current value through SendComplete and then calls Hide.
					SendComplete(m_Value);
					Hide();
				}
				else if (!IsCharIgnored(c) && (m_InputTarget.text.Length < m_MaxLength))
				{
					if (m_IsPassword)
					{
						m_Value += c;
						m_InputTarget.text = ApplyPassword(m_Value);
					}
					else // normal string input
					{
						m_Value += c;
						m_InputTarget.text = ApplyPassword(m_Value);
					}
				}
			}
			// Once the on-screen keyboard is no longer active, its text replaces the value; the
			// event fires only if the keyboard reports done, and Hide runs either way.
			if ((m_KeyboardShown) && (!m_iPhoneKeyboard.active))
			{
				UpdateValue(m_iPhoneKeyboard.text);
				if ((m_iPhoneKeyboard.done) && (InputComplete != null))
				{
                    SendComplete(m_iPhoneKeyboard.text);
				}	
				Hide();
			}
	}

	private void UpdateValue(string text)
	{
		// Cuts over-long text to m_MaxLength, so with a limit of 10 a 14-character string keeps
		// its first 10.
		if (text.Length > m_MaxLength)
		{ 
			text = text.Substring(0, m_MaxLength);
		}
		m_Value = text;
	}

	private void SendComplete(string text)
	{
		UpdateValue(text);
		if (InputComplete != null)
		{
			// Listeners get the masked form when m_IsPassword is set, so a 4-character password
			// arrives as four asterisks.
			InputComplete(this, ApplyPassword(m_Value));
		}
	}

	private string ApplyPassword(string value)
	{
		if (m_IsPassword)
		{
			return new string('*', value.Length);
		}
		else
		{
			return value;
		}
	}

	#endregion

	private bool IsCharIgnored(char c)
	{
		// Tests the character as a one-character substring of the ignored list.
		return m_IgnoredChracters.Contains(c.ToString());
	}
}
