/*
 * Shows one block per difficulty level in a row, and the player steps through them with up and
 * down buttons, capped at a stored maximum. Awake builds the blocks and subscribes to the buttons
 * and the shared ConfirmationPrompt, and Start hides the bar until Show is called. OK on a new
 * slot reports the choice at once; on an existing slot it opens the prompt first, and the prompt's
 * answer either reports the choice or cancels. The static Get/SetMaxDifficulty pair keeps the
 * highest difficulty in the Profiles root attribute "maxDifficulty", which SetMaxDifficulty only
 * ever raises.
 */
using UnityEngine;

public class DifficultySelectionBar : MonoBehaviour 
{
	public static DifficultySelectionBar mSelf;
	
	public Clickable3DObject m_Button_Down,
							 m_Button_Up,
							 m_Button_Ok,
							 m_Button_Back;
							 
	public MeshRenderer m_Placeholder;
	public TextMesh m_Heading,
					m_SubDescription,
					m_Warning;
	public MeshRenderer m_BlockPrefab;
	private MeshRenderer[] m_BGBlocks, m_FGBlocks;
	public Material m_Checked,
					m_Unchecked,
					m_Disabled;
	
	private SaveSlots.Difficulty m_maxDifficulty,
								 m_currentDifficulty;

	private bool m_CreateNew;
	
	public ConfirmationPrompt m_ConfirmationPromptPrefab;
	
							 
	private void Awake()
	{
		mSelf = this;
		
		// The Length member serves as the count of levels, and each level gets a background and a
		// foreground block.
		m_BGBlocks = new MeshRenderer[(int)SaveSlots.Difficulty.Length];
		m_FGBlocks = new MeshRenderer[(int)SaveSlots.Difficulty.Length];
		
		// The first block sits at the placeholder's centre in x and y and at its far z bound.
		Vector3 pos = new Vector3(m_Placeholder.bounds.center.x,
								  m_Placeholder.bounds.center.y,
								  m_Placeholder.bounds.max.z);
		
		
		for (int i = 0; i < m_BGBlocks.Length; ++i)
		{
			m_BGBlocks[i] = (MeshRenderer)Object.Instantiate(m_BlockPrefab);
			m_BGBlocks[i].sharedMaterial = m_Unchecked;
			// localPosition is set while the block has no parent, so it acts as a world position,
			// and assigning the parent afterwards keeps that world position.
			m_BGBlocks[i].transform.localPosition = pos;
			m_BGBlocks[i].transform.parent = this.transform;
			
			m_FGBlocks[i] = (MeshRenderer)Object.Instantiate(m_BlockPrefab);
			m_FGBlocks[i].sharedMaterial = m_Unchecked;
			// The foreground block sits 0.1 units toward -z over its background and stays hidden
			// until SetMaterials turns it on.
			m_FGBlocks[i].transform.localPosition = new Vector3(pos.x, pos.y, pos.z - 0.1f);
			m_FGBlocks[i].enabled = false;
			m_FGBlocks[i].transform.parent = this.transform;
			
			// The next block moves right by 1.2 block widths; a block 1 unit wide puts the next
			// one 1.2 units on, leaving a 0.2 gap.
			pos.x += m_BGBlocks[i].renderer.bounds.size.x * 1.2f;
		}
		
		
		if (m_ConfirmationPromptPrefab != null)
			GameObject.Instantiate(m_ConfirmationPromptPrefab);
		
		// ConfirmationPrompt.mSelf must be non-null here, or this subscription throws.
		ConfirmationPrompt.mSelf.OnResponse += ConfirmationPrompt_OnResponse;
		
		m_maxDifficulty = GetMaxDifficulty();
		m_Button_Down.OnMouseUp += m_Button_Down_OnMouseUp;
		m_Button_Up.OnMouseUp += m_Button_Up_OnMouseUp;
		m_Button_Ok.OnMouseUp += m_Button_Ok_OnMouseUp;
		m_Button_Back.OnMouseUp += m_Button_Back_OnMouseUp;
		// The placeholder only supplies the layout position.
		m_Placeholder.gameObject.SetActive(false);
		
		SetMaterials();
		
		m_SubDescription.text = "The higher the difficulty, the faster Gold, Experience and Points are earned.\n" +
								"Enemies are harder to kill and more stars are required to unlock missions.";
		m_Warning.text = "WARNING: Changing the difficulty on an existing save slot will reset your stars\n" +
						 "and unlocked missions but all inventory items and upgrades will remain.\n" +
						 "THIS PROCESS CANNOT BE UNDONE";
	}
	
	private void ConfirmationPrompt_OnResponse(ConfirmationPrompt sender, bool cancelled)
	{
		if (cancelled) 
		{
			// Reuses the Back handler to fire the cancel event and hide, which only runs if the
			// prompt's GameObject is no longer active by then.
			m_Button_Back_OnMouseUp(null,0);
		} 
		else 
		{
			if (OnDifficultySelected != null)
				OnDifficultySelected(this, m_currentDifficulty, m_CreateNew);
			
			Hide();
		}
	}
	
	private void m_Button_Back_OnMouseUp (object sender, int fingerID)
	{
		// While the prompt is open, every button on the bar is ignored.
		if (ConfirmationPrompt.mSelf.gameObject.active) return;
		
		if (OnDifficultySelectionCancelled != null)
			OnDifficultySelectionCancelled(this);
		
		Hide();
	}
	
	public static SaveSlots.Difficulty GetMaxDifficulty()
	{
		try {
			// A missing attribute falls back to Hard (the highest difficulty with a description; Advance unlocks the rest), and so does a name that fails to parse.
			return (SaveSlots.Difficulty)System.Enum.Parse(typeof(SaveSlots.Difficulty), Profiles.GetRootAttribute("maxDifficulty", SaveSlots.Difficulty.Hard.ToString()));
		} catch (System.Exception) {}
		
		return SaveSlots.Difficulty.Hard;
	}
	
	public static void SetMaxDifficulty(SaveSlots.Difficulty difficulty)
	{
		// Only raises the stored value; an equal or lower difficulty leaves it unchanged.
		if (difficulty > GetMaxDifficulty()) {
			Profiles.SetRootAttribute("maxDifficulty", difficulty.ToString());
		}
	}
	
	private void m_Button_Ok_OnMouseUp (object sender, int fingerID)
	{
		if (ConfirmationPrompt.mSelf.gameObject.active) return;
		
		if (m_CreateNew)
		{
			if (OnDifficultySelected != null)
				OnDifficultySelected(this, m_currentDifficulty, m_CreateNew);
			
			Hide();
		}
		else
		{
			// The result arrives later through ConfirmationPrompt_OnResponse.
			ConfirmationPrompt.mSelf.Show("Are you sure you want to change the difficulty?\nThis process cannot be undone!", null);
		}
	}

	private void m_Button_Up_OnMouseUp (object sender, int fingerID)
	{
		if (ConfirmationPrompt.mSelf.gameObject.active) return;
		
		if (m_currentDifficulty < m_maxDifficulty) {
			m_currentDifficulty = (SaveSlots.Difficulty)((int)m_currentDifficulty + 1);
		}
		
		SetMaterials();
	}
	
	private void m_Button_Down_OnMouseUp (object sender, int fingerID)
	{
		if (ConfirmationPrompt.mSelf.gameObject.active) return;
		
		if (m_currentDifficulty > 0) {
			m_currentDifficulty = (SaveSlots.Difficulty)((int)m_currentDifficulty - 1);
		}
		
		SetMaterials();
	}
	
	public void Show(SaveSlots.Difficulty currentDifficulty, bool createNew)
	{
		m_currentDifficulty = currentDifficulty;
		// Re-read on every Show because SetMaxDifficulty may have raised it since Awake.
		m_maxDifficulty = GetMaxDifficulty();
		
		m_CreateNew = createNew;
		
		SetMaterials();
		
		this.gameObject.SetActive(true);
		
		m_Warning.renderer.enabled = !m_CreateNew;
		
		if (createNew) {
			m_Heading.text = "Create New Save Slot";
		} else {
			m_Heading.text = "Change Difficulty";
		}
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Block 0 is always checked. Any higher block above the max is disabled, one at or below the
	/// current level is checked, and the rest hide their foreground so the unchecked background
	/// shows. With four levels, max 2 and current 1, blocks 0 and 1 are checked, block 2 shows
	/// unchecked, and block 3 is disabled.
	/// </summary>
	public void SetMaterials()
	{
		m_FGBlocks[0].sharedMaterial = m_Checked;
		m_FGBlocks[0].enabled = true;
		
		for (int i = 1; i < m_FGBlocks.Length; ++i)
		{
			if (m_maxDifficulty < (SaveSlots.Difficulty)i)
			{
				m_FGBlocks[i].sharedMaterial = m_Disabled;
				m_FGBlocks[i].enabled = true;
			}
			else if (m_currentDifficulty >= (SaveSlots.Difficulty)i)
			{
				m_FGBlocks[i].sharedMaterial = m_Checked;
				m_FGBlocks[i].enabled = true;
			}
			else
			{
				m_FGBlocks[i].enabled = false;
			}
		}
	}
	
	private void Start()
	{
		Hide();
	}
	
	private void Update()
	{
		
	}
	
	public delegate void OnDifficultySelected_EventHandler(object sender, SaveSlots.Difficulty selectedDifficulty, bool createNew);
	public event OnDifficultySelected_EventHandler OnDifficultySelected;
	
	public delegate void OnDifficultySelectionCancelled_EventHandler(object sender);
	public event OnDifficultySelectionCancelled_EventHandler OnDifficultySelectionCancelled;
}
