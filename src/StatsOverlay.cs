/*
 * Fills the player stats panel with level, experience and unspent attribute points, and asks each
 * AttributeLineBlockRow child to set itself up and refresh its materials. The rows are cached in
 * Start and mSelf is also set there, so Initialize must not run before this component's Start. The
 * reset button opens the add-ins menu.
 */
using UnityEngine;

public class StatsOverlay : MonoBehaviour {
	
	public TextMesh m_Level;
	public TextMesh m_ExperienceCurrent;
	public TextMesh m_AttributePoints;
	public Clickable3DObject m_ResetPoints;
	public static StatsOverlay mSelf;
	
	private AttributeLine[] m_AttributeLines;
	private AttributeLineBlockRow[] m_AttributeLineBlockRows;

	void Awake(){
		m_ResetPoints.OnMouseUp += m_ResetPoints_OnMouseUp;
	}

	void m_ResetPoints_OnMouseUp(object sender, int fingerID) {
		// call the AddIn function w/o the leveling tag
		InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
	}

	// Use this for initialization
	void Start () {
		// Assigned in Start rather than Awake, so mSelf is null before the first frame of this
		// object.
		mSelf = this;
		m_AttributeLineBlockRows = GetComponentsInChildren<AttributeLineBlockRow>();

	}
	
	public void Initialize(){
		m_Level.text = LevelManager.mPlayerInfo.m_Level.ToString();
		SetExperienceValues();

		for (int i = 0; i < m_AttributeLineBlockRows.Length; i++) {
			m_AttributeLineBlockRows[i].Initialize();
		}

		UpdateAllItemMaterials();
	}

	void SetExperienceValues(){
		// "n0" groups thousands with no decimals, for example 1,250/2,000.
		m_ExperienceCurrent.text = LevelManager.mPlayerInfo.m_ExperienceTotalCurrent.ToString("n0") + "/" + LevelManager.mPlayerInfo.TotalExperinceToNextLevel.ToString("n0");
	}

	public void UpdateAllItemMaterials(){
		for (int i = 0; i < m_AttributeLineBlockRows.Length; i++) {
			m_AttributeLineBlockRows[i].UpdateItemMaterials();
		}
		
		// The unspent point count is refreshed together with the row materials.
		m_AttributePoints.text = LevelManager.mPlayerInfo.m_AttributePoints.ToString();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
