using UnityEngine;

/// <summary>
/// Types m_Text out on the TextMesh of its object, one character every m_CharacterDelay
/// seconds, and raises OnTypingComplete when a typed text is complete. Immediate or empty text
/// is shown at once and raises nothing.
/// </summary>
public class TypingText : MonoBehaviour
{
	public string m_Text = string.Empty;
	public float m_CharacterDelay = 0.02f;

	private TextMesh m_TextMesh;
	private int m_Length;
	private float m_LastCharacter;
	private bool m_Typing = false;

	public delegate void OnTypingComplete_EventHandler(TypingText sender);
	public event OnTypingComplete_EventHandler OnTypingComplete;

	void Awake()
	{
		m_TextMesh = GetComponent<TextMesh>();
	}

	public void SetText(string text)
	{
		SetText(text, false);
	}

	public void SetText(string text, bool immediate)
	{
		// may be called on an object that has not been active yet
		if (m_TextMesh == null)
			m_TextMesh = GetComponent<TextMesh>();

		m_Text = text == null ? string.Empty : text;
		m_Typing = !immediate && m_Text.Length > 0;
		m_Length = m_Typing ? 0 : m_Text.Length;
		m_LastCharacter = Time.time;
		m_TextMesh.text = m_Text.Substring(0, m_Length);
	}

	void Update()
	{
		if (!m_Typing)
			return;

		while (m_Length < m_Text.Length && m_LastCharacter + m_CharacterDelay <= Time.time)
		{
			m_Length++;
			m_LastCharacter += m_CharacterDelay;
		}
		m_TextMesh.text = m_Text.Substring(0, m_Length);

		if (m_Length == m_Text.Length)
		{
			m_Typing = false;
			if (OnTypingComplete != null)
				OnTypingComplete(this);
		}
	}
}
