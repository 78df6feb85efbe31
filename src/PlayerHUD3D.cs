/*
 * Acts as the single in-game HUD, reached through static mSelf, so static methods can update gold,
 * lives, time, kills and score and spawn scrolling numbers without a reference. Awake caches the
 * caption transforms and renderers that the meters read, hides those captions and creates the
 * weapon buttons. Start positions the weapon placeholder in the bottom-right corner of the screen
 * and only then places the boss bar above it, so InitButtons must run before InitBossHealthBar.
 * Every frame the boss bar width, the time text and the damage flash timeout are refreshed.
 */
using UnityEngine;

public class PlayerHUD3D : MonoBehaviour 
{
	public static PlayerHUD3D mSelf = null;

	public TextMesh m_Gold;
	public TextMesh m_Lives;
	public TextMesh m_ArmorCaption;
	public TextMesh m_ShieldCaption;
	public TextMesh m_GunnerCaption;
	public TextMesh m_TimeValue;
	public TextMesh m_KillsValue;
	public TextMesh m_ScoreValue;
	MeshRenderer m_MeshRenderer_ScoreValue;
	MeshRenderer m_MeshRenderer_GoldValue;

	[HideInInspector]
	public Transform m_ArmorCaptionTransform;
	
	[HideInInspector]
	public Transform m_ShieldCaptionTransform;
	
	[HideInInspector]
	public Transform m_GunnerCaptionTransform;
	
	public MeshRenderer m_WeaponButtonPlaceholder;
	public WeaponButton m_WeaponButtonPrefab;
	WeaponButton[] m_WeaponButtons;
	
	public GameObject m_BossHealthMeterParent;
	public MeshRenderer m_BossHealthMeter;
	public Transform m_BossHealthMeterTransform;
	/// <summary>
	/// This is captured once in Awake so the boss bar can be rescaled from its full size every
	/// frame.
	/// </summary>
	Vector3 m_BossHealthMeter_OriginalScale;
	
	public MeshRenderer m_DamageOverlay;
	float m_DamageOverlayShownTime = 0;
	/// <summary>
	/// The damage overlay stays on for 0.05 seconds after the most recent ShowDamage call.
	/// </summary>
	float m_DamageOverlayDuration = 0.05f;
	
	public AnimateVisibility m_NoExperienceSymbol;
	
	public Clickable3DObject m_BuyAdvRanksButton;
	
	/// <summary>
	/// These counters cycle 0, 1, 2 and pick right, centre or left drift for successive scrolling
	/// numbers.
	/// </summary>
	static int mScoreDirectionSwitch = 0;
	static int mGoldDirectionSwitch = 0;
	
	public PlayerHUD3D()
	{
	}

	void Awake() 
	{
		mSelf = this;
		m_Gold.text      	= "$0";
		m_Lives.text	 	= "x 2";
		m_TimeValue.text 	= "00:00";
		m_KillsValue.text 	= "-";
		m_ScoreValue.text	= "0";
		
		m_ArmorCaption.renderer.enabled  = false;
		m_ShieldCaption.renderer.enabled = false;
		m_GunnerCaption.renderer.enabled = false;
		
		m_BossHealthMeterTransform       = m_BossHealthMeter.transform;
		m_BossHealthMeter_OriginalScale  = m_BossHealthMeterTransform.localScale;

		// The purchase button opens the add-ins menu through the handler below.
		m_BuyAdvRanksButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_BuyAdvRanksButton_OnMouseUp);
		
		m_ArmorCaptionTransform = m_ArmorCaption.transform;
		m_ShieldCaptionTransform = m_ShieldCaption.transform;
		m_GunnerCaptionTransform = m_GunnerCaption.transform;
		
		m_MeshRenderer_ScoreValue = m_ScoreValue.GetComponent<MeshRenderer>();
		m_MeshRenderer_GoldValue = m_Gold.GetComponent<MeshRenderer>();
		
		ToggleBossHealthMeter(false);
		
		CreateButtons();		
	}

	void m_BuyAdvRanksButton_OnMouseUp(object sender, int fingerID)
	{	
		// Clicks are ignored while paused. During play the inventory opens from gameplay; at any
		// other time it opens from pregame and hides mission control.
		if (!PauseButton.mGamePaused)
		{
		    if (LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
		    {
		        InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Gameplay);
				InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
		    }
		    else
		    {
		        InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Pregame);
				InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
		        MissionControlBG.mSelf.Hide();
		    }
		}
	}
	
	void Start() 
	{
		m_DamageOverlay.renderer.enabled = false;
		// InitButtons must come first, because InitBossHealthBar reads the placeholder bounds that
		// it stores.
		InitButtons();
		ToggleNoExpSymbol(PlayerExperienceMeter3D.IsExperienceDisabled());
		InitBossHealthBar();
	}
	
	void CreateButtons()
	{
		WeaponButton.CreateArray();
		
		// One button is made for each WeaponType value below LastEnum. The cast depends on that
		// enum having those values.
		m_WeaponButtons = new WeaponButton[(int)WeaponButton.WeaponType.LastEnum];
		
		for(int i = 0; i < m_WeaponButtons.Length; i++)
		{
			m_WeaponButtons[i] 	= (WeaponButton)Instantiate(m_WeaponButtonPrefab);	
			m_WeaponButtons[i].SetType((WeaponButton.WeaponType)i);
			m_WeaponButtons[i].Initialize();
			m_WeaponButtons[i].gameObject.SetActive(false);
		}
	}
	
	void InitBossHealthBar()
	{
		Vector3 BossHealthMeterParentPosition = m_BossHealthMeterParent.transform.position;
		// The boss bar parent is placed 0.3 units above the top of the weapon placeholder.
		BossHealthMeterParentPosition.y = WeaponButton.mPlaceHolderBounds.max.y + .3f;
		m_BossHealthMeterParent.transform.position = BossHealthMeterParentPosition;
	}
	
	void InitButtons()
	{
		Vector3 buttonPosition = m_WeaponButtonPlaceholder.transform.position;
		
		// The placeholder's position is set 0.65 of its own width in from the right edge and 0.65
		// of its own height up from the bottom edge.
		buttonPosition.x = CameraHelper.mScreenBounds3D.m_Right - (m_WeaponButtonPlaceholder.bounds.size.x * 0.65f);
		buttonPosition.y = CameraHelper.mScreenBounds3D.m_Bottom + (m_WeaponButtonPlaceholder.bounds.size.y * 0.65f) ;
		m_WeaponButtonPlaceholder.transform.position = buttonPosition; 
		// The bounds are stored before the placeholder is deactivated, and the buttons are
		// positioned from them after their materials are updated.
		WeaponButton.mPlaceHolderBounds = m_WeaponButtonPlaceholder.bounds;
		m_WeaponButtonPlaceholder.gameObject.SetActive(false);
		
		for(int i = 0; i < m_WeaponButtons.Length; i++)
		{
			m_WeaponButtons[i].UpdateMaterialForType();
		}
		
		WeaponButton.AssignPositions();
	}
	
	void Update() 
	{
		UpdateBossHealth();
		SetTimeText();
		
		// Each ShowDamage call restarts the timer, so repeated hits keep the overlay on until 0.05
		// seconds after the last one.
		if (mSelf.m_DamageOverlay.enabled && ((m_DamageOverlayShownTime + m_DamageOverlayDuration) < Time.time))
		{
			mSelf.m_DamageOverlay.enabled = false;
		}
	}
	
	public static void ShowDamage() 
	{
		mSelf.m_DamageOverlayShownTime = Time.time;
		mSelf.m_DamageOverlay.enabled = true;
	}
	
	public static void IncrementGold(int gold) 
	{
		LevelManager.mPlayerInfo.IncrementGold(gold);
		SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.goldEarned, gold);
		
		ScrollingText tScrollingText;
		if (ScrollingTextManager.GetAvailableScrollingText(out tScrollingText))
		{
			Vector3 scrollPosition = PlayerShip.mSelf.m_Transform.position;
			scrollPosition.z--;//pull it forward a little
			tScrollingText.ShowScrolling(gold.ToString(), scrollPosition, new Vector2(0f, 0.01f), 0.5f, ScrollingTextManager.MaterialColor.Yellow);
		}
		
	    UpdateGoldCaption();
	}

	public static void UpdateGoldCaption()
	{
	    // The "C0" format prints currency with no decimals using the current culture's symbol; for
	    // example, 1234 becomes "$1,234" under en-US.
	    mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");
	}

	public static void IncrementLives(int lives) 
	{
		LevelManager.mPlayerInfo.m_Lives += lives;
	    SetLivesText();
	}
	
	public static void SetLivesText()
	{
	    // The label counts spare lives: 3 lives show "x 2", 1 life shows "x 0", and zero or
	    // negative lives also show "x 0".
	    if (LevelManager.mPlayerInfo.m_Lives > 0) 
	    {
	        mSelf.m_Lives.text = "x " + (LevelManager.mPlayerInfo.m_Lives - 1).ToString();
	    }
	    else 
	    {
	        mSelf.m_Lives.text = "x 0";
	    }
	}
	
	public static void SetTimeText() 
	{
		mSelf.m_TimeValue.text = LevelManager.mSceneInfo.MissionTimeFormatted;
	}
	
	public static void SetKillsText() 
	{
		mSelf.m_KillsValue.text = LevelManager.mSceneInfo.PartialKillPercentage;
	}
	
	public static void SetScoreText()
	{
		// The "N0" format adds group separators with no decimals, so 12345 shows as "12,345" under
		// en-US.
		mSelf.m_ScoreValue.text = LevelManager.mSceneInfo.m_Score.ToString("N0");
	}
	
	public static void ShowScoreIncrease(int points)
	{
		ScrollingText tScrollingText;
		
		if (ScrollingTextManager.GetAvailableScrollingText(out tScrollingText))
		{
			float axis = 0f;
			// The first call drifts right with a +0.1 offset, the second falls straight down, and
			// the third drifts left before the cycle repeats. The counter advances only when a
			// scrolling text is available.
			switch(mScoreDirectionSwitch)
			{
				case 0:
					axis = 1f;
					mScoreDirectionSwitch++;
					break;
				case 1:
					axis = 0f;
					mScoreDirectionSwitch++;
					break;
				default:
					axis = -1f;
					mScoreDirectionSwitch = 0;
					break;
			}
			
			tScrollingText.ShowScrolling("+" + points.ToString(), mSelf.m_MeshRenderer_ScoreValue.bounds.center + new Vector3(axis * 0.1f, -0.15f, 0), new Vector2(axis * 0.0015f, -0.01f), 0.5f, ScrollingTextManager.MaterialColor.White, new Vector2(axis * 0.005f, -0.01f));
		}
	}
	
	public static void ShowGoldDecrease(int gold)
	{
		ScrollingText tScrollingText;
		
		if (ScrollingTextManager.GetAvailableScrollingText(out tScrollingText))
		{
			float axis = 0f;
			switch(mGoldDirectionSwitch)
			{
				case 0:
					axis = 1f;
					mGoldDirectionSwitch++;
					break;
				case 1:
					axis = 0f;
					mGoldDirectionSwitch++;
					break;
				default:
					axis = -1f;
					mGoldDirectionSwitch = 0;
					break;
			}
			// This uses the same three-way drift as the score, with its own counter, anchored on
			// the gold label.
			tScrollingText.ShowScrolling("-" + gold.ToString(), mSelf.m_MeshRenderer_GoldValue.bounds.center + new Vector3(axis * 0.1f, -0.15f, 0), new Vector2(axis * 0.0015f, -0.01f), 0.5f, ScrollingTextManager.MaterialColor.Yellow, new Vector2(axis * 0.005f, -0.01f));
		}
	}
	
	public void ToggleBossHealthMeter(bool show)
	{
		m_BossHealthMeterParent.SetActive(show);
	}
	
	public void ToggleNoExpSymbol(bool show)
	{
		m_NoExperienceSymbol.gameObject.SetActive(show);
	}
	
	void UpdateBossHealth()
	{
		if (m_BossHealthMeter.gameObject.active && LevelManager.mSelf.m_BossManager != null)
		{
			// Once the total boss health is at 0 or below, the meter deactivates itself and stops
			// updating.
			if (LevelManager.mSelf.m_BossManager.TotalCurrentBossHealthPercentage <= 0)
			{
				ToggleBossHealthMeter(false);
				return;
			}
			
			Vector3 newScale = m_BossHealthMeter_OriginalScale;
			// Only x is scaled, so a 0.4 health fraction shrinks the bar to 40% of its original
			// width.
			newScale.x *= LevelManager.mSelf.m_BossManager.TotalCurrentBossHealthPercentage;
			m_BossHealthMeterTransform.localScale = newScale;
		}
	}
}
