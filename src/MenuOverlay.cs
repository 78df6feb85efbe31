/*
 * Runs the main menu tabs as a radio group. Pressing any HoldableButton in m_MainButtons selects
 * that button and clears the others. It then hides every sub-menu and shows the one named by the
 * button's label text. The label text is also kept in the static mLastSelectedMenu, so Initialize
 * can reopen the same tab later.
 */
using UnityEngine;

public class MenuOverlay : MonoBehaviour {
	
	public HoldableButton[] m_MainButtons;
	public static string mLastSelectedMenu = "Mission";
	
	public static MenuOverlay mSelf;
	
	// Use this for initialization
	void Start () {
	
		mSelf = this;
		
		for(int ii = 0; ii < m_MainButtons.Length; ii++)
		{
			m_MainButtons[ii].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(MenuOverlay_OnMousePressed);
		}
	}

	void MenuOverlay_OnMousePressed(HoldableButton sender)
	{
		for(int ii = 0; ii < m_MainButtons.Length; ii++)
		{
			if(sender.Equals(m_MainButtons[ii]))
			{
				m_MainButtons[ii].SetState(true);
			}
			else
			{
				m_MainButtons[ii].SetState(false);
			}
		}
		
		HideAll();
		
		// The label is saved before the switch. A label with no matching case is still remembered,
		// but after HideAll it leaves no sub-menu shown.
		mLastSelectedMenu = sender.m_TextMesh.text;
		
		switch(sender.m_TextMesh.text)
		{
		case "Controls":
			ControlType.mSelf.gameObject.SetActive(true);
			ControlType.mSelf.Show();
			break;
		case "Options":
			OptionsMenu.mSelf.gameObject.SetActive(true);
			break;
		case "Graphics":
			GraphicsType.mSelf.gameObject.SetActive(true);
			GraphicsType.mSelf.Show();
			break;
		case "Mission":
			MissionMenu.mSelf.gameObject.SetActive(true);
			MissionMenu.mSelf.Show();
			break;
		}
	}
	
	public void Initialize()
	{
		string startingMenu = mLastSelectedMenu;
		
		if(mLastSelectedMenu == "Mission" && 
			InventoryHUD_BG.mSelf.m_MenuSource != InventoryHUD_BG.MenuSource.Gameplay)
		{
			// "Mission" can be restored only when the menu was opened from gameplay; from anywhere
			// else it falls back to "Controls".
			startingMenu = "Controls";
		}
		
		for(int ii = 0; ii < m_MainButtons.Length; ii++)
		{
			if(m_MainButtons[ii].m_TextMesh.text == startingMenu)
			{
				// Reuses the press handler so the buttons update as if clicked. If no label
				// matches, nothing is selected or hidden.
				MenuOverlay_OnMousePressed(m_MainButtons[ii]);
				break;
			}
		}
	}
	
	public void HideAll()
	{	
		ExitPrompt.mSelf.gameObject.SetActive(false);
		ControlType.mSelf.gameObject.SetActive(false);
		GraphicsType.mSelf.gameObject.SetActive(false);
		MissionMenu.mSelf.gameObject.SetActive(false);
		OptionsMenu.mSelf.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
