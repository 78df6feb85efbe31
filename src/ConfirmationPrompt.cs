using UnityEngine;

/// <summary>
/// Yes/No dialog. Show sets the caption and Args; whoever shows it may set Source after Show to
/// tell its own prompts apart. The prompt hides itself before OnResponse is raised.
/// </summary>
public class ConfirmationPrompt : MonoBehaviour
{
	public static ConfirmationPrompt mSelf;

	public Clickable3DObject m_ButtonYes;
	public Clickable3DObject m_ButtonNo;
	public TextMesh m_Caption;

	public object Args;
	public object Source = string.Empty;

	public delegate void OnResponse_EventHandler(ConfirmationPrompt sender, bool cancelled);
	public event OnResponse_EventHandler OnResponse;

	void Awake()
	{
		mSelf = this;
		m_ButtonYes.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonYes_OnMouseUp);
		m_ButtonNo.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonNo_OnMouseUp);
	}

	void Start()
	{
		Hide();
	}

	void OnDestroy()
	{
		if (mSelf == this)
			mSelf = null;
	}

	public void Show(string caption, object args)
	{
		m_Caption.text = caption;
		Args = args;
		Source = string.Empty;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void m_ButtonYes_OnMouseUp(object sender, int fingerID)
	{
		Respond(false);
	}

	void m_ButtonNo_OnMouseUp(object sender, int fingerID)
	{
		Respond(true);
	}

	void Respond(bool cancelled)
	{
		Hide();
		if (OnResponse != null)
			OnResponse(this, cancelled);
	}
}
