using UnityEngine;

/// <summary>
/// Asks once, after a few missions, for a rating of the game. MissionMap decides when and records
/// that it asked; "Rate" opens the store page set in m_RatingURL, "No Thanks" closes the prompt.
/// </summary>
public class RatingPrompt : MonoBehaviour
{
	public static RatingPrompt mSelf = null;
	public Clickable3DObject m_ButtonRate;
	public Clickable3DObject m_ButtonNoThanks;
	public TextMesh m_Caption;
	public string m_RatingURL = string.Empty;
	
	void Awake()
	{
		mSelf = this;
		m_ButtonRate.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonRate_OnMouseUp);
		m_ButtonNoThanks.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonNoThanks_OnMouseUp);
		m_Caption.text = "Enjoying the game?\nPlease take a moment to rate it.";
	}
	
	void Start()
	{
		Hide();
	}
	
	void m_ButtonRate_OnMouseUp(object sender, int fingerID)
	{
		if(!string.IsNullOrEmpty(m_RatingURL))
			Application.OpenURL(m_RatingURL);
		Hide();
	}
	
	void m_ButtonNoThanks_OnMouseUp(object sender, int fingerID)
	{
		Hide();
	}
	
	public void ShowPrompt()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
