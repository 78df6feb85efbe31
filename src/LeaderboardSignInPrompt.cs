using UnityEngine;

/// <summary>
/// Asks once per profile, after a few missions, whether the player wants to sign in to the
/// leaderboard. MissionMap decides when and records that it asked; "Sign In" opens the sign-in
/// screen in place of the prompt box, "Not Now" closes the prompt.
/// </summary>
public class LeaderboardSignInPrompt : MonoBehaviour
{
	public static LeaderboardSignInPrompt mSelf = null;
	public Clickable3DObject m_ButtonSignIn;
	public Clickable3DObject m_ButtonNotNow;
	public TextMesh m_Caption;
	public GameObject m_PromptBox;
	
	void Awake()
	{
		mSelf = this;
		m_ButtonSignIn.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonSignIn_OnMouseUp);
		m_ButtonNotNow.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonNotNow_OnMouseUp);
		m_Caption.text = "Join the leaderboard to compare your score with other players.\nWould you like to sign in now?";
	}
	
	void Start()
	{
		LeaderBoardSignIn.mSelf.OnSignInComplete += new LeaderBoardSignIn.OnSignInComplete_EventHandler(mSelf_OnSignInComplete);
		Hide();
	}
	
	/// <summary>
	/// A successful sign-in closes the prompt; Back on the sign-in screen brings the prompt box
	/// back, so the player can still choose "Not Now".
	/// </summary>
	void mSelf_OnSignInComplete(LeaderBoardSignIn sender, bool complete)
	{
		if(complete)
			Hide();
	}
	
	void m_ButtonSignIn_OnMouseUp(object sender, int fingerID)
	{
		LeaderBoardSignIn.mSelf.Show(m_PromptBox);
	}
	
	void m_ButtonNotNow_OnMouseUp(object sender, int fingerID)
	{
		Hide();
	}
	
	public void ShowPrompt()
	{
		gameObject.SetActive(true);
		m_PromptBox.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
