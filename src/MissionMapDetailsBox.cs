/*
 * Shows the details panel for MissionMap.mSelectedMission through the static mSelf. Initialize
 * hooks the star rows' completion events. Opening loads each row's stat text and star count, sets
 * the type icon and the requirement text, then types the mission description into the title. Once
 * the title finishes typing, row 0 starts, and each finished row starts the next one: Health, then
 * Time, then Kills. Collapse clears the title, fades the panel out and hides the rows. Expand and
 * ForceOpen do nothing while a screen fade is running.
 */
using UnityEngine;

public class MissionMapDetailsBox : MonoBehaviour
{
	public static MissionMapDetailsBox mSelf;

	public MeshRenderer m_TopBorder;
	public MeshRenderer m_BottomBorder;
	public MeshRenderer m_CenterBG;
	public MeshRenderer m_TypeIcon;
	public TypingText m_Title;
	public TextMesh m_StarRequirementText;
	public Material m_RedText;
	public Material[] m_TypeMaterials;
	
	public MissionMapStarRow[] m_StarRows;
	
	public float m_AnimateSpeed = 0.5f;
	
	private Transform m_TopTransform;
	private Transform m_BottomTransform;
	private Transform m_CenterTransform;
	
	private Bounds m_TopBounds;
	
	private Vector3 m_BottomCollapsedPosition;
	private Vector3 m_BottomExpandedPosition;
	private Vector3 m_BottomTagetPosition;
	
	private BoxState m_BoxState = BoxState.Closed;
	
	private float m_StarReqTextInitialX;
	
	private MeshFadeRecursive m_MeshFadeRecursive;

	public enum BoxState
	{
		Open,
		Closed,
	}
	
	void Awake()
	{
		mSelf = this;
		
		m_TopBounds = m_TopBorder.bounds;
		m_TopTransform = m_TopBorder.transform;
		m_BottomTransform = m_BottomBorder.transform;
		m_CenterTransform = m_CenterBG.transform;
		
		m_BottomExpandedPosition = m_BottomTransform.position;
		m_BottomCollapsedPosition = m_BottomExpandedPosition;
		// The collapsed bottom edge sits one top-border height below the top border's position.
		// Example: top y 2.0 with a height of 0.5 gives 1.5.
		m_BottomCollapsedPosition.y = m_TopBorder.transform.position.y - m_TopBorder.bounds.size.y;
		
		m_Title.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_Title_OnTypingComplete);
		
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		
		m_StarReqTextInitialX = m_StarRequirementText.transform.localPosition.x;
	}
	
	void m_Title_OnTypingComplete (TypingText sender)
	{
		// The row chain starts only for missions whose stats are visible and that are unlocked.
		if(!AreStatsHidden && !MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].Locked)
		{
			m_StarRows[0].ApplyText();
		}
	}
	
	public void Initialize()
	{
		for(int ii = 0; ii < m_StarRows.Length; ii++)
		{
			m_StarRows[ii].OnRowComplete += new MissionMapStarRow.OnRowComplete_EventHandler(MissionMapDetailsBox_OnRowComplete);
			m_StarRows[ii].Initialize();
		}
		
		Collapse(true);
	}
	
	void MissionMapDetailsBox_OnRowComplete(MissionMapStarRow sender)
	{
		// Note, the position of the row in the array signifies the order
		// in which the text is write. Row 0 writes first, then 1, then 2
		
		for(int ii = 0; ii < (int)MissionMapStarRow.RowType.Length; ii++)
		{
			// A row's index in m_StarRows must match its RowType value. Health starts row 1, Time
			// starts row 2, and Kills ends the chain.
			if(sender.Equals(m_StarRows[ii]))
			{
				switch((MissionMapStarRow.RowType)ii)
				{
				case MissionMapStarRow.RowType.Health:
						
					// Insert the Time text
					m_StarRows[ii + 1].ApplyText();
					break;
					
					
				case MissionMapStarRow.RowType.Time:
					
					// Inset the last row (Kills)
					m_StarRows[ii + 1].ApplyText();
					
					break;
					
				case MissionMapStarRow.RowType.Kills:
					
					break;
				}
				
				break;
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		Collapse(true);
	}
	
	public void Collapse()
	{
		Collapse(false);
	}
	
	public void Collapse(bool force)
	{
		m_Title.SetText(string.Empty);
		
		// force also runs the fade-out when the box is already closed; the title is cleared either
		// way.
		if(force || m_BoxState != BoxState.Closed)
		{	
			m_BoxState = BoxState.Closed;
			m_MeshFadeRecursive.StartFadeOut(2);

			ToggleStars(false);
		}
	}
	
	public void ToggleStars(bool show)
	{
		MissionSpawnManager.MissionType currentType = MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission);
		
		// Toggles the first three rows, so m_StarRows needs at least three entries.
		for(int ii = 0; ii < 3; ii++)
		{
			m_StarRows[ii].Toggle(show);
		}
	}
	
	public void SetTypeMaterial()
	{
		// m_TypeMaterials is indexed by the mission type enum value.
		m_TypeIcon.sharedMaterial = m_TypeMaterials[(int)MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission)];
		
		Vector3 localReqPos = m_StarRequirementText.transform.localPosition;
		
		switch(MissionMap.GetGroupForMission(MissionMap.mSelectedMission))
		{
		case MissionMap.MissionGroup.BaseMissions:
			
			localReqPos.x = m_StarReqTextInitialX;
			
			break;
		
		case MissionMap.MissionGroup.DeepSpace:
			
			localReqPos.x = m_StarReqTextInitialX;
			
			// Without the Deep Space add-in, the purchase message is shown at x = 0, and the
			// method returns before the lock check.
			if(SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.mission_pack_1) != 1)
			{
				m_StarRequirementText.renderer.enabled = true;
				m_StarRequirementText.text = "Purchase \"Deep Space\"\nAdd-In to Unlock";
				localReqPos.x = 0.0f;
				m_StarRequirementText.transform.localPosition = localReqPos;
				
				return;
			}
			
			break;
			
		case MissionMap.MissionGroup.EndGame:
			
			m_StarRequirementText.renderer.enabled = true;
			m_StarRequirementText.text = "Complete the Journey";
			localReqPos.x = 0.0f;
			m_StarRequirementText.transform.localPosition = localReqPos;
			
			return;
		}
		
		// Base missions, and Deep Space missions with the add-in, get back the requirement text's
		// original x.
		m_StarRequirementText.transform.localPosition = localReqPos;
		
		if(MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].Locked)
		{
			m_StarRequirementText.renderer.enabled = true;
			m_StarRequirementText.renderer.sharedMaterial = m_RedText;
			// Example: a lock needing 12 stars reads "12 Stars to Unlock" in the red material.
			m_StarRequirementText.text = MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].StarsRequired + " Stars to Unlock";
			ToggleStars(false);
		}
		else
		{
			m_StarRequirementText.renderer.enabled = false;
		}
	}
	
	public void Expand()
	{
		if(ScreenFade.mSelf.CurrentState == ScreenFade.FadeState.None)
		{
			SetDetails(false);
		}
	}
	
	public void ForceOpen()
	{
		if(ScreenFade.mSelf.CurrentState == ScreenFade.FadeState.None)
		{
			SetDetails(true);
		}
	}
	
	private bool AreStatsHidden
	{
		get
		{
			// Stats stay hidden for the final mission and for Deep Space missions when the add-in
			// is not purchased.
			bool statsHidden = MissionMap.mSelectedMission == MissionMap.Missions.TheEnd;
			
			if(!statsHidden)
			{
				switch(MissionMap.GetGroupForMission(MissionMap.mSelectedMission))
				{
				case MissionMap.MissionGroup.DeepSpace:
					statsHidden = SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.mission_pack_1) != 1;
					break;
				}
			}
			
			return statsHidden;
		}
	}
	
	private void SetDetails(bool forceOpen)
	{
		if(!AreStatsHidden)
		{
			// A forced open sets alpha straight to 1 and starts row 0 itself. The non-forced path
			// fades in and relies on the title's typing-complete event to start the rows.
			if(forceOpen)
			{
				SetTypeMaterial();
				m_TypeIcon.enabled = true;
				
				LoadMissionStats();
				m_BoxState = BoxState.Open;
				m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission), true);
				m_MeshFadeRecursive.SetAlpha(1.0f);
				
				if(!MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].Locked)
				{
					m_StarRows[0].ApplyText();
				}
			}
			else if(m_BoxState != BoxState.Open || m_Title.m_Text != MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission))
			{
				SetTypeMaterial();
				m_TypeIcon.enabled = true;
				
				LoadMissionStats();
				m_BoxState = BoxState.Open;
				m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission));
				m_MeshFadeRecursive.StartFadeIn(1);
			}
		}
		else
		{
			// Hidden-stats missions open the same way but with the type icon off, and no row chain
			// is started.
			if(forceOpen)
			{
				LoadMissionStats();
				SetTypeMaterial();
				m_TypeIcon.enabled = false;
				m_BoxState = BoxState.Open;
				m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission), true);
				m_MeshFadeRecursive.SetAlpha(1.0f);
			}
			else if(m_BoxState != BoxState.Open || m_Title.m_Text != MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission))
			{
				LoadMissionStats();
				SetTypeMaterial();
				m_TypeIcon.enabled = false;
				m_BoxState = BoxState.Open;
				m_Title.SetText(MissionMap.GetDescriptionForMission(MissionMap.mSelectedMission));
				m_MeshFadeRecursive.StartFadeIn(1);
			}			
		}
	}
	
	public void LoadMissionStats()
	{
		int maxStars = 0;
		int starCount = 0;
		
		MissionSpawnManager.MissionType missionType = MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission);
		
		switch(missionType)
		{
		case MissionSpawnManager.MissionType.HenchmenBattle:
			maxStars = 9;
			break;
			
		case MissionSpawnManager.MissionType.BossBattle:
			maxStars = 6; // No kills
			break;
			
		case MissionSpawnManager.MissionType.Sequence:
			maxStars = 3;
			break;
		}
		
		// Each row only stores its stat text here; nothing is typed until ApplyText, and all rows
		// stay hidden until the chain reveals them.
		for(int ii = 0; ii < (int)MissionMapStarRow.RowType.Length; ii++)
		{
			string stat = string.Empty;
			int starsEarned = 0;
			
			SharedCode.SceneInfo.GetMissionStatForRowType(MissionMap.mSelectedMission, (MissionMapStarRow.RowType)ii, out stat, out starsEarned);
				
			m_StarRows[ii].SetText(stat);
			m_StarRows[ii].SetStarCount(starsEarned);
				
			starCount += starsEarned;
		}
		
		ToggleStars(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
