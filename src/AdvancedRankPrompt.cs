using UnityEngine;

/// <summary>
/// Shown on the level-up that reaches AddInsWindow.mAdvancedRankLimit without the Advanced Ranks
/// add-in (PlayerExperienceMeter3D): experience stops there. "Add-Ins" opens that page of the menu.
/// </summary>
public class AdvancedRankPrompt : MonoBehaviour
{
	public static AdvancedRankPrompt mSelf;
	
	public TextMesh m_Caption;
	public Clickable3DObject m_Button_AddIns;
	public Clickable3DObject m_Button_Close;
	
	void Awake()
	{
		mSelf = this;
		
		m_Button_AddIns.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_AddIns_OnMouseUp);
		m_Button_Close.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Close_OnMouseUp);
	}
	
	void Start()
	{
		// mSelf is set in Awake, so Show still reaches the hidden prompt.
		Hide();
	}
	
	void OnDestroy()
	{
		mSelf = null;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		
		m_Caption.text = "Level " + AddInsWindow.mAdvancedRankLimit + " reached!\n" + AddInsWindow.GetItemDetails(AddInsWindow.AddInType.ranks_advanced);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void m_Button_Close_OnMouseUp(object sender, int fingerID)
	{
		Hide();
	}
	
	void m_Button_AddIns_OnMouseUp(object sender, int fingerID)
	{
		Hide();
		
		PauseButton.mSelf.Toggle(true);
		InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
	}
}
