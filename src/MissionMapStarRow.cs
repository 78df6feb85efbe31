/*
 * One stat row in the mission details box: a TypingText label plus a set of star meshes. SetText
 * only stores the text, while ApplyText types it and hides the stars. When typing finishes, the
 * stars are shown and OnRowComplete fires. A row that does not apply to the selected mission type
 * skips typing and fires OnRowComplete at once: Kills in boss battles, and every row except Health
 * in sequences. This keeps the chain going.
 */
using UnityEngine;

public class MissionMapStarRow : MonoBehaviour
{
	public delegate void OnRowComplete_EventHandler(MissionMapStarRow sender);
	public event OnRowComplete_EventHandler OnRowComplete;
	
	public enum RowType
	{
		Health,
		Time,
		Kills,
		/// <summary>
		/// Length counts the real row types and is used as a loop bound.
		/// </summary>
		Length
	}
	
	public RowType m_RowType;
	
	public MeshRenderer[] m_Stars;
	
	public Material m_BlankStarMaterial;
	public Material m_FilledStarMaterial;
	
	private TypingText m_TypingText;
	private MeshRenderer[] m_MeshRenderers;
	private int m_StarCount;
	
	private string m_Text = string.Empty;
	
	void Awake()
	{
		m_TypingText = GetComponentInChildren<TypingText>();
		// Toggle switches every MeshRenderer found here, including those on the children.
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
		m_TypingText.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_OnTypingComplete);
	}
	
	void m_TypingText_OnTypingComplete(TypingText sender)
	{
		for(int ii = 0; ii < m_Stars.Length; ii++)
		{
			m_Stars[ii].enabled = true;
		}
		
		if(OnRowComplete != null)
		{
			OnRowComplete(this);
		}
	}
	
	public int StarCount
	{
		get
		{
			return m_StarCount;
		}
	}

	public TypingText TypingText
	{
		get
		{
			return m_TypingText;
		}
	}
	
	public void SetText(string text)
	{
		m_Text = text;
	}
	
	public void ApplyText()
	{
		ApplyText(m_Text);
	}
	
	public void ApplyText(string text)
	{	
		switch(MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].m_MissionType)
		{
		case MissionSpawnManager.MissionType.BossBattle:
			if(m_RowType == RowType.Kills)
			{
				if(OnRowComplete != null)
				{
					OnRowComplete(this);
				}
				
				return;
			}
			
			break;
			
		case MissionSpawnManager.MissionType.Sequence:
			if(m_RowType != RowType.Health)
			{
				if(OnRowComplete != null)
				{
					OnRowComplete(this);
				}
				
				return;
			}
			
			break;
		}

		m_Text = text;
		
		m_TypingText.renderer.enabled = true;
		m_TypingText.SetText(m_Text);
		
		for(int ii = 0; ii < m_Stars.Length; ii++)
		{
			m_Stars[ii].enabled = false;
		}
	}
	
	public void SetStarCount(int count)
	{
		m_StarCount = count;
		
		for(int ii = 0; ii < m_Stars.Length; ii++)
		{
			// Example: a count of 2 with three stars gives two filled stars and one blank.
			m_Stars[ii].sharedMaterial = (ii < m_StarCount) ? m_FilledStarMaterial : m_BlankStarMaterial;
		}
	}
	
	public void Initialize()
	{
        SetText(string.Empty);
		SetStarCount(0);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void Toggle(bool show)
	{
		for(int ii = 0; ii < m_MeshRenderers.Length; ii++)
		{
			m_MeshRenderers[ii].enabled = show;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
