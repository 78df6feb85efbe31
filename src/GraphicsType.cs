/*
 * Drives the graphics-quality settings panel. Its buttons act as a radio group keyed by their
 * caption text. A press stores the chosen QualityLevel in PlayerPrefs under "QualityLevel",
 * updates the description, and applies the stored level half a second later. The "applying"
 * message shows while a change is pending.
 */
using UnityEngine;


public class GraphicsType : MonoBehaviour {
	public static GraphicsType mSelf;
	public GameObject m_ApplyingMessage;
	public TextMesh m_DescriptionText;
	public HoldableButton[] m_MainButtons;
	
	const int maxMoveSpeed = 3;
	
	void Awake()
	{
	}
	
	void Start () {
		mSelf = this;
		
		for(int i = 0; i < m_MainButtons.Length; i++)
		{
			m_MainButtons[i].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(GraphicsType_OnMousePressed);
		}
		
		m_ApplyingMessage.SetActive(false);
	}
	
	void GraphicsType_OnMousePressed (HoldableButton sender)
	{
		for(int i = 0; i < m_MainButtons.Length; i++)
		{
			// Only the pressed button is set to the selected state.
			m_MainButtons[i].SetState(sender.Equals(m_MainButtons[i]));
		}
		
		// Starts from the stored level, defaulting to Simple; a caption that matches no case keeps
		// this value and clears the description.
		QualityLevel qual = (QualityLevel)PlayerPrefs.GetInt("QualityLevel", (int)QualityLevel.Simple);
		
		string desc = string.Empty;
		switch(sender.m_TextMesh.text)
		{
		case "Fastest":
			qual = QualityLevel.Fastest;
			desc = "This setting offers the best performance for lower\nend devices that have trouble running smoothly\nat the Normal setting.\n\nIf you are still experiencing performance issues\nafter choosing this settings please send an email\nto support@gamestudio.example and include your device\nmodel and a brief description of the issue.";
			break;
			
		case "Normal":
			qual = QualityLevel.Simple;
			desc = "This is the standard graphics quality level.\n\nIf the game is freezing or jumpy try the Fastest\nsetting instead.";
			break;
			
		case "High Res":
			qual = QualityLevel.Fantastic;
			desc = "This setting will provide the best graphics quality\nbut may affect performance on mid to low end devices.";
			break;
		}
		
		m_DescriptionText.text = desc;
		
		PlayerPrefs.SetInt("QualityLevel", (int)qual);
		
		// The message appears only when the level actually changes, and ApplyCurrentLevel hides it
		// again.
		if(QualitySettings.currentLevel != qual)
		{
			m_ApplyingMessage.SetActive(true);
		}
		
		Invoke("ApplyCurrentLevel", 0.5f);
	}
	
	void ApplyCurrentLevel()
	{
		// Re-reads the preference rather than the value chosen in the handler, so the level
		// applied is whatever was stored last.
		QualitySettings.currentLevel = (QualityLevel)PlayerPrefs.GetInt("QualityLevel", (int)QualityLevel.Simple);
		m_ApplyingMessage.SetActive(false);
		
	}
	
	string GetCaptionForQuality()
	{
		switch(QualitySettings.currentLevel)
		{
		case QualityLevel.Fastest:
			return "Fastest";
			
		case QualityLevel.Simple:
			return "Normal";
			
		case QualityLevel.Fantastic:
			return "High Res";
		}
		
		// Quality levels without a button, such as Good or Beautiful, are shown as "Normal".
		return "Normal";
	}
	
	public void Show()
	{
		m_ApplyingMessage.SetActive(false);
		
		string currentLevelCaption = GetCaptionForQuality();
		
		for(int i = 0; i < m_MainButtons.Length; i++)
		{
			// Re-running the press handler also re-saves the preference and schedules a re-apply.
			if(m_MainButtons[i].m_TextMesh.text == currentLevelCaption)
			{
				//select
				GraphicsType_OnMousePressed(m_MainButtons[i]);
			}
		}
	}
	
	void Update () {
	
	}
}
