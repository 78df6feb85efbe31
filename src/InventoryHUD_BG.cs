/*
 * Drives the full-screen pause/inventory menu: a row of header buttons switches between the Shop,
 * Equip, Stats, Menu and Add-Ins overlays, and Done returns to whichever context opened it. Show
 * records that context in m_MenuSource, then Toggle pauses the game, narrows the camera to the
 * menu's layers and reopens the last screen; closing reverses this and resumes according to the
 * source. mLastSelectedScreen is static, so the chosen screen survives between openings. Update
 * hides the menu on its first ready frame and animates the gold caption while purchases leave
 * unapplied gold.
 */
using UnityEngine;
using System.Collections.Generic;
using static SharedCode;

public class InventoryHUD_BG : MonoBehaviour 
{
	public enum ButtonElements
	{
		Menu,
		Equip,
		Shop,
		Stats,
		AddIns
	}
	
    public enum MenuSource
    {
        MissionMap,
        Pregame,
        Gameplay
    }
	
	/// <summary>
	/// Header buttons; indices 0 to 4 are all used, so at least five are needed. Each button's text
	/// must match a caption handled by ToggleMenuForCaption.
	/// </summary>
	public HoldableButton[] m_ScreenButtons;
	public Clickable3DObject m_Done;
	public Clickable3DObject m_Help;
	[HideInInspector]
	public Clickable3DObject[] m_Clickable3DObjects;
	/// <summary>
	/// Single live instance, set in Awake; the static caption updaters do nothing while it is null.
	/// </summary>
	public static InventoryHUD_BG mSelf;
	public static string mLastSelectedScreen = "MENU";
	
	private bool m_Initialized;
	/// <summary>
	/// Horizontal distance from button 2 to button 0, captured once in Awake and reused by
	/// ToggleHeaderButtons to space the row.
	/// </summary>
	private float xDistance;
    [HideInInspector]
    public MenuSource m_MenuSource = MenuSource.Gameplay;
	public TextMesh m_Gold;
	public TextMesh m_AttributePoints;
	
	public AudioClip m_PageSwitchSound;
	public AudioClip m_OpenMenuSound;
	public AudioClip m_CloseMenuSound;
	
	public AutoRotate m_AutoRotate;
	/// <summary>
	/// Camera mask from before the menu was shown, restored when it closes.
	/// </summary>
	private int m_DefaultCullingMask;

	public InputPromoCodeDialog m_InputPromoCodeDialogPrefab; 
	public ConfirmationPrompt m_ConfirmationPrompt;
	public MusicController m_MusicControllerPrefab;
	
	private const float m_UpdateSpeed = 0.02f;
	/// <summary>
	/// Time.time of the last gold caption step; steps happen at most once per m_UpdateSpeed
	/// seconds.
	/// </summary>
	private float m_LastUnappliedGoldUpdate;
	private const int goldPerUpdate = 1000; //increments gold in/out of player's GUI.
	
	private void Awake()
	{
		mSelf = this;
		m_Clickable3DObjects = gameObject.GetComponentsInChildren<Clickable3DObject>();
		
		for (int i = 0; i < m_ScreenButtons.Length; i++)
		{
			m_ScreenButtons[i].OnMousePressed += HoldableButtons_OnMousePressed;
		}
		
		// Captured before any Toggle(true) changes the mask, so it holds the scene's normal mask.
		m_DefaultCullingMask = Camera.mainCamera.cullingMask;
		
		m_Done.OnMouseUp += m_Done_OnMouseUp;
		m_Help.OnMouseUp += m_Help_OnMouseUp;
		
		xDistance = m_ScreenButtons[0].transform.position.x - m_ScreenButtons[2].transform.position.x;
		
		// Both singletons are created only when none exists yet, so reloading this menu does not
		// create duplicates.
		if (m_InputPromoCodeDialogPrefab != null && InputPromoCodeDialog.mSelf == null)
		{
			Instantiate(m_InputPromoCodeDialogPrefab);
		}
		
		m_ConfirmationPrompt.OnResponse += m_ConfirmationPrompt_OnResponse;
		
		if (m_MusicControllerPrefab != null && MusicController.mSelf == null)
		{
			Instantiate(m_MusicControllerPrefab);
		}
	}
	
	/// <summary>
	/// Routes the shared confirmation prompt by the text of its Source. For the Shop, cancelling
	/// reverts pending transactions in every store window and confirming clears them. For a weapon
	/// mod drop, Args must be an object array of window, dragged item and slot index; the swap runs
	/// first, then the item finishes the drop according to the window it came from.
	/// </summary>
	private void m_ConfirmationPrompt_OnResponse(ConfirmationPrompt sender, bool cancelled)
	{
		switch (sender.Source.ToString())
		{
			case "Shop":
				if (cancelled)
				{
					foreach (StoreWindow window in StoreWindow.mStoreWindows)
					{
						window.RevertPendingTransactions();
					}
				}
				else
				{
					foreach (StoreWindow window in StoreWindow.mStoreWindows)
					{
						window.ClearPendingTransactions();
					}
				}
				break;
			case "WeaponModWindow":
				if (!cancelled)
				{
					object[] args = sender.Args as object[];
					WeaponModWindow window = args[0] as WeaponModWindow;
					StoreWindowItemDragable item = args[1] as StoreWindowItemDragable;
					int index = (int)args[2];

					window.SwapModWindowItems(item, index);
					if (item.m_SourceWindow is StoreWindow)
					{
						item.DropComplete_DropFromEquipWindow(index);
					}
					else if (item.m_SourceWindow is WeaponModWindow)
					{
						item.DropComplete_DropBetweenModWindows(index, window);
					}
				}
			break;
		}
	}
	
	/// <summary>
	/// The title is the screen caption plus " HELP", e.g. "STATS HELP", with the pages from
	/// GetHelpForScreen.
	/// </summary>
	private void m_Help_OnMouseUp(object sender, int fingerID)
	{
		if (IsDialogShowing) return;
		HelpDialog.mSelf.Show (mLastSelectedScreen + " HELP", "InventoryCamera", GetHelpForScreen(mLastSelectedScreen));
	}

	/// <summary>
	/// Ignored while the tutorial disables Done or a dialog is open. Returning to the mission map
	/// closes the menu, refreshes its captions and blocks map input for one second; Gameplay sets
	/// the player ship to ignore input for 0.25 seconds of level time.
	/// </summary>
	private void m_Done_OnMouseUp(object sender, int fingerID)
	{
		if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.m_DisableDone)
			return;
		if (IsDialogShowing) return;
		if (CheckPendingTransactions()) return;
		switch (m_MenuSource)
		{
			case MenuSource.MissionMap:
                MissionMap.mSelf.gameObject.SetActive(true);
				mSelf.AudioClip_CloseMenu();
                mSelf.Toggle(false);
                SavingMessage.mSelf.Show(false);
                MissionMap.UpdateAttributePointsCaption();
                MissionMap.UpdateGoldCaption();
                MissionMap.mSelf.m_IgnoreInputUntil = Time.time + 1f;
				break;
			case MenuSource.Pregame:
				mSelf.AudioClip_CloseMenu();
				PauseButton.mSelf.Toggle(false);
                SavingMessage.mSelf.Show(false);
				MissionControlBG.mSelf.gameObject.SetActive(true);
				break;
			case MenuSource.Gameplay:
			{
				if (PlayerShip.mSelf != null && LevelManager.mSceneInfo != null)
                    PlayerShip.mSelf.m_IgnoreInputUntil = LevelManager.mSceneInfo.m_Time + 0.25f;
				PauseButton.mSelf.Toggle(false);

				WeaponButton.mIgnoreInputStarted = Time.time;
				break;
			}
		}
	}
	
	/// <summary>
	/// Lays buttons 1, 3, 4 and 0 out to the right of button 2 in steps of a quarter of xDistance.
	/// Example: button 2 at x=0 and xDistance=8 put them at 2, 4, 6 and 8. Button 0 lands back at
	/// button 2 plus xDistance, so repeated calls give the same layout.
	/// </summary>
	private void ToggleHeaderButtons()
	{
		float xOffset = 0;
		Vector3 pos = m_ScreenButtons[2].transform.position;
		xOffset = xDistance / 4;
		pos.x += xOffset;
		m_ScreenButtons[1].transform.position = pos;
		pos.x += xOffset;
		m_ScreenButtons[3].transform.position = pos;
		pos.x += xOffset;
		m_ScreenButtons[4].transform.position = pos;
		pos.x += xOffset;
		m_ScreenButtons[0].transform.position = pos;

	}
	
	/// <summary>
	/// True when any of the seven dialogs is active; input handlers check it to stop clicks passing
	/// under an open dialog.
	/// </summary>
	public static bool IsDialogShowing
	{
		get
		{
			return AddInPurchaseDialog.mSelf.gameObject.active |
				HelpDialog.mSelf.gameObject.active |
				AddInsSupportDialog.mSelf.gameObject.active |
				StoreKitValidationDialog.mSelf.gameObject.active |
				InputPromoCodeDialog.mSelf.gameObject.active |
				QuantitySlider.mSelf.gameObject.active |
				ConfirmationPrompt.mSelf.gameObject.active;
		}
	}
	
	/// <summary>
	/// Returns the help pages for a header caption, one string per page; a caption not listed gives
	/// an empty array.
	/// </summary>
	private string[] GetHelpForScreen(string caption)
	{
		List<string> rslt = new List<string>();
		switch (caption)
		{
		case "SHOP": // SHOP
			rslt.Add("The Shop is where you buy and sell items.\nThe shop consists of two windows:\n 1) Weapons and Upgrades\n 2) Ship Inventory\n");
			rslt.Add("\"Weapons and Upgrades\" contains the items\nfor sale and \"Ship Inventory\" contains the items\nyou own.");
			rslt.Add("To Buy or Sell an item, drag the item from one\nwindow and drop it into the other.");
				rslt.Add("There are 5 kinds of items in the store:\n 1) Single Use Items\n 2) Weapon Upgrades\n 3) Enhancers\n 4) Boosters\n 5) Specials\n");
				rslt.Add("\"Single Use\" items will appear in the bottom\nright corner of the screen and can be used by\ntapping the icon.");
				rslt.Add("\"Weapon Upgrades\" items enable or upgrade your\nships weapons. Once purchased they must be\nassigned to a Cannon or Missile slot on a weapon\nset in the Equip screen");
				rslt.Add("\"Enhancers\" items enhance your ships weapons.\nOnce purchased they must be assigned to an\nenhancer slot on a weapon set in the Equip screen.");
				rslt.Add("\"Boosters\" give your ships enhancers and stats\nan additional boost.\nOnce purchased they must be assigned to a\nbooster slot on a weapon set in the Equip screen.");
				rslt.Add("\"Specials\" have special effects tha can be used\nrepeatedly depending on their properties.\nSpecial items cannot be purchased and must be\nfound by completing certain missions or defeating\ncertain enemies.");
			break;
		case "EQUIP": // EQUIP
			rslt.Add("The Equip window is where you can\ncustomize your ships weapons.");
			rslt.Add("Drag items from the \"Equipable Items\" window\nand drop them on a modifier slot to assign them\nto a weapon set.");
			rslt.Add("Select the weapon and exit the menu to see how\nitems affect your ships weapons.");
			break;
		case "STATS":
			rslt.Add("\"Armor\" adds a layer over your ship that protects\nyour health.\nArmor lost is not counted as Ship Damage in the\nMission summary.");
			rslt.Add("\"Health\" affects the amount of damage your ship\ncan take before it is destroyed.");
			rslt.Add("\"Barter\" affects the percentage of the Shop price\nyou will receive when selling items to the Shop.");
			rslt.Add("\"Fortune\" affects how often enemies will drop gold\nand items.\nFortune also increases the possible number of\ngold bricks dropped.");
			rslt.Add("\"Turrets\" affects how long Wing Turrets will remain\nactive.");
			rslt.Add("\"Shields\" affects how long Shields will remain\nactive.");
			break;
		case "MENU":
			rslt.Add("Use the Menu screen to change game settings and\nto exit or restart the current mission.");
			break;
		case "ADD-INS":
			rslt.Add("The Add-Ins window is where you purchase\nadditional content for real money.");
			rslt.Add("Some add-ins are consumable and some are\npermanent.\n\nPermanent items can only be purchased once and\nare enabled for all profiles and save slots\non your device.");
			rslt.Add("Consumable items such as gold and attribute points\ncan be purchased continuously and applied to the\ncurrent save slot when used.");
			rslt.Add("To buy an add-in tap the \"Buy\" button.\nTo use a purchased add-in tap the \"Use\" button.");
			break;
		}
		return rslt.ToArray();
        
	}
	
	/// <summary>
	/// Enables or disables every clickable found under this object in Awake, skipping entries
	/// destroyed since.
	/// </summary>
	public void ToggleClickableButtons(bool enabled)
	{
		for (int i = 0; i < m_Clickable3DObjects.Length; i++)
		{
			if (m_Clickable3DObjects[i] != null)
				m_Clickable3DObjects[i].enabled = enabled;
		}
	}
	
	private void Start()
	{
		AddIns.Load(true);
		UpdateAttributePointsCaption();
		UpdateGoldCaption();
		if (m_AutoRotate != null)
		{
			m_AutoRotate = (AutoRotate)FindObjectOfType(typeof(AutoRotate));
		}
	}
	
	/// <summary>
	/// N0 adds group separators with no decimals, e.g. 12345 shows as "x 12,345" in an English
	/// culture.
	/// </summary>
	public static void UpdateAttributePointsCaption()
	{
		if (mSelf != null)
			mSelf.m_AttributePoints.text = "x " + LevelManager.mPlayerInfo.m_AttributePoints.ToString("N0");
	}
	
	/// <summary>
	/// Shows gold minus the part not yet applied, so the figure moves toward the real total as
	/// Update winds m_UnappliedGold down to zero. C0 formats it as currency with no decimals.
	/// </summary>
	public static void UpdateGoldCaption()
	{
		if (mSelf != null)
            mSelf.m_Gold.text = (LevelManager.mPlayerInfo.m_Gold - LevelManager.mPlayerInfo.m_UnappliedGold).ToString("C0");
	}
	
	private bool CheckPendingTransactions()
	{
		return false;
	}

	
	/// <summary>
	/// The page switch sound plays only when a different screen is chosen; pressing the current
	/// screen's button rebuilds that screen silently.
	/// </summary>
	private void HoldableButtons_OnMousePressed(HoldableButton sender)
	{
		if (IsDialogShowing) return;
		if (sender.m_TextMesh.text != mLastSelectedScreen)
		{
			AudioClip_PageSwitch();
			if (CheckPendingTransactions())
			{
				sender.SetState(false);
				return;
			}
		}
		
		ToggleMenuForCaption(sender.m_TextMesh.text);
	}
	
	public void AudioClip_PageSwitch()
	{
		if (m_PageSwitchSound != null && GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_PageSwitchSound, Vector3.zero, GameOptions.SoundVolume);
	}

	public void AudioClip_OpenMenu()
	{
		if (m_OpenMenuSound != null && GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_OpenMenuSound, Vector3.zero, GameOptions.SoundVolume);
	}

	public void AudioClip_CloseMenu()
	{
		if (m_CloseMenuSound != null && GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_CloseMenuSound, Vector3.zero, GameOptions.SoundVolume);
	}

	/// <summary>
	/// Hides every overlay and dialog first so that only the chosen screen remains, then sets each
	/// header button's state by whether its text equals the caption. Each overlay is activated
	/// before its Initialize call. An unknown caption leaves every overlay hidden and no button
	/// selected.
	/// </summary>
	public void ToggleMenuForCaption(string caption)
	{
		InventoryOverlay.mSelf.gameObject.SetActive(false);
		StatsOverlay.mSelf.gameObject.SetActive(false);
		EquipOverlay.mSelf.gameObject.SetActive(false);
		QuantitySlider.mSelf.gameObject.SetActive(false);
		AddInsOverlay.mSelf.gameObject.SetActive(false);
		MenuOverlay.mSelf.gameObject.SetActive(false);
		HelpDialog.mSelf.Hide();
		AddInPurchaseDialog.mSelf.Hide();
		AddInsSupportDialog.mSelf.Hide();
		StoreKitValidationDialog.mSelf.Hide();
		InputPromoCodeDialog.mSelf.Hide();
		ConfirmationPrompt.mSelf.Hide();
		
		foreach (CompoundEnhancerWindow window in CompoundEnhancerWindow.mCompoundEnhancerWindows)
		{
			window.gameObject.SetActive(false);
		}
		mLastSelectedScreen = caption;
		
		for (int i = 0; i < m_ScreenButtons.Length; i++)
		{
			m_ScreenButtons[i].SetState(m_ScreenButtons[i].m_TextMesh.text == caption);
		}
		switch (caption)
		{
		case "SHOP": // SHOP
			InventoryOverlay.mSelf.gameObject.SetActive(true);
			InventoryOverlay.mSelf.Initialize();
			break;
		case "EQUIP": // EQUIP
			EquipOverlay.mSelf.gameObject.SetActive(true);
			CompoundEnhancerWindow.HideAll();
			EquipOverlay.mSelf.Initialize();
			break;
		case "STATS":
			StatsOverlay.mSelf.gameObject.SetActive(true);
			StatsOverlay.mSelf.Initialize();
			break;
		case "MENU":
			MenuOverlay.mSelf.gameObject.SetActive(true);
			MenuOverlay.mSelf.Initialize();
			break;
		case "ADD-INS":
			AddInsOverlay.mSelf.gameObject.SetActive(true);
			AddInsOverlay.mSelf.Initialize();
			break;
		}
	}
	
    /// <summary>
    /// Deactivating first makes the activation inside Toggle a fresh inactive-to-active change even
    /// when the menu is already visible.
    /// </summary>
    public void Show(MenuSource source)
    {
        gameObject.SetActive(false);
        m_MenuSource = source;
        Toggle(true);
        AudioClip_OpenMenu();
    }

    /// <summary>
    /// Zeroing unapplied gold makes the caption show the full total at once, with no animation.
    /// Opening pauses the game, hides the auto-rotating object and limits the camera to this
    /// object's layer and the screen fade's layer; closing resumes play, restores the saved mask
    /// and, from the mission map, reopens its details box.
    /// </summary>
    public void Toggle(bool Show)
    {
        QuantitySlider.mSelf.gameObject.SetActive(false);
        LevelManager.mPlayerInfo.m_UnappliedGold = 0;
        UpdateAttributePointsCaption();
        UpdateGoldCaption();
		
		if (m_AutoRotate != null)
			m_AutoRotate.gameObject.SetActive(!Show);
		
		if (Show)
        {
			PauseButton.mGamePaused = true;
            gameObject.SetActive(true);
			ToggleHeaderButtons();
			ToggleMenuForCaption(mLastSelectedScreen);
			EventCaption.mSelf.Hide();

            Camera.mainCamera.cullingMask = (1 << gameObject.layer) | (1 << ScreenFade.mSelf.gameObject.layer);
        }
        else
        {
            OnUnpause();
            gameObject.SetActive(false);
			PauseButton.mGamePaused = false;
			Camera.mainCamera.cullingMask = m_DefaultCullingMask;
            if (m_MenuSource == MenuSource.MissionMap && MissionMapDetailsBox.mSelf != null)
            {
                MissionMapDetailsBox.mSelf.ForceOpen();
            }
        }
    }

    /// <summary>
    /// Gameplay and Pregame both refresh weapon mods after equip changes; only Gameplay resumes the
    /// player ship, and the mission map needs neither.
    /// </summary>
    private void OnUnpause()
    {
        switch (m_MenuSource)
        {
            case MenuSource.MissionMap:
                
                break;
            case MenuSource.Gameplay:
                LevelManager.UpdateWeaponMods();
                PlayerShip.mSelf.ResumeGame();
                break;
            case MenuSource.Pregame:
                LevelManager.UpdateWeaponMods();
                break;
        }
    }
    private void Update()
    {
		// Waits until every header button and its text mesh exist, returning early (which also
		// skips the gold animation) until then; the menu is then hidden once.
		if (!m_Initialized)
		{
			for (int i = 0; i < m_ScreenButtons.Length; i++)
			{
				if (m_ScreenButtons[i] == null || m_ScreenButtons[i].m_TextMesh == null)
					return;
			}
			Toggle(false);
			m_Initialized = true;
		}
		if (LevelManager.mPlayerInfo.m_UnappliedGold != 0)
		{
			float t = Time.time;
			// Every 0.02 seconds the unapplied gold moves 1000 toward zero and clamps there.
			// Example: 2500 becomes 1500, 500, then 0; -2500 becomes -1500, -500, then 0.
			if (m_LastUnappliedGoldUpdate + m_UpdateSpeed < t)
			{
				if (LevelManager.mPlayerInfo.m_UnappliedGold > 0)
				{
					LevelManager.mPlayerInfo.m_UnappliedGold
						= Mathf.Clamp(LevelManager.mPlayerInfo.m_UnappliedGold - goldPerUpdate, 0, LevelManager.mPlayerInfo.m_UnappliedGold);
				}
				else if (LevelManager.mPlayerInfo.m_UnappliedGold < 0)
				{
					LevelManager.mPlayerInfo.m_UnappliedGold
						= Mathf.Clamp(LevelManager.mPlayerInfo.m_UnappliedGold + goldPerUpdate, LevelManager.mPlayerInfo.m_UnappliedGold, 0);
				}
				UpdateGoldCaption();
				m_LastUnappliedGoldUpdate = t;
			}
		}
    }
}
