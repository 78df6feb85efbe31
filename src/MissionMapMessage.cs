/*
 * Shows a text message that fades in, stays for m_WaitDuration seconds, then fades out and
 * deactivates. The MeshFadeRecursive completion event drives each step: the end of the fade-in
 * stamps the wait start, Update starts the fade-out once the wait expires, and the end of the
 * fade-out hides the object.
 */
using UnityEngine;

public class MissionMapMessage : MonoBehaviour
{
	public static MissionMapMessage mSelf;

	private MeshFadeRecursive m_MeshFadeRecursive;
	private TextMesh m_TextMesh;

	private float m_WaitStarted;
	private float m_WaitDuration = 2f;


	// Use this for initialization
	void Awake () 
	{
		mSelf = this;

		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		m_TextMesh = this.GetComponentInChildren<TextMesh>();

		m_MeshFadeRecursive.OnFadeComplete +=new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);
	}

	private void m_MeshFadeRecursive_OnFadeComplete(MeshFadeRecursive.FadeState fadeState)
	{
		switch (fadeState)
		{
		case MeshFadeRecursive.FadeState.FadeIn:
			m_WaitStarted = Time.time;
			break;

		case MeshFadeRecursive.FadeState.FadeOut:
			Hide();
			break;
		}
	}

	void Start () 
	{
		Hide();
	}
	
	void Update () 
	{
		// Zero means no wait is pending; for example, a fade-in ending at 10.0 starts its fade-out
		// on the first frame after 12.0.
		if (m_WaitStarted > 0f &&
			m_WaitStarted+m_WaitDuration < Time.time)
		{
			m_WaitStarted = 0f;
			m_MeshFadeRecursive.StartFadeOut(2f);
		}
	}

	public void Show(string message)
	{
		// Clears any pending wait so an earlier message's timer cannot cut this fade-in short.
		m_WaitStarted = 0f;
		m_TextMesh.text = message;
		this.gameObject.SetActive(true);
		m_MeshFadeRecursive.StartFadeIn(2f);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
