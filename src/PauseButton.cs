/*
 * Pauses and resumes gameplay, and flashes an "add" icon while attribute points are available.
 * Toggle sets the static pause flag, opens or closes the inventory HUD, pauses or resumes boss
 * animations, and shows or hides the movement stick. Pausing is triggered by a click, the Android
 * back key or the application pausing, and only while the game state is Playing. Update pulses the
 * add icon's scale. When a point was earned this round it also shows the scrolling caption, and
 * the next pause preselects the STATS screen.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public static PauseButton mSelf;

	public Clickable3DObject m_Clickable3DObject;
    public MeshRenderer m_ForeGround_Pause;
	public MeshRenderer m_ForeGround_Add;
    public AnimatePosition m_ScrollingCaption;

    /// <summary>
    /// This flag is static, so it survives scene changes. OnDestroy resets it.
    /// </summary>
    public static bool mGamePaused = false;

    /// <summary>
    /// Screen-space rectangle of the pause icon, padded by a small gutter and filled by Initialize.
    /// </summary>
    public static Bounds mBounds2D = new Bounds();
	 
	private Vector3 m_DefaultScale;

	private float m_ScalePercentage = 1;
	private bool m_IsFlashing;
	private float m_ScaleSpeed = 0.5f;
    [HideInInspector]
    public bool m_NewAttributePointEarnedThisRound = false;

	void Awake()
	{
		mSelf = this;

		m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Clickable3DObject_OnMouseUp);

		// The add icon's resting scale, which the pulse multiplies.
		m_DefaultScale = m_ForeGround_Add.transform.localScale;
	}

	void OnEnable()
	{
		if (m_ForeGround_Add != null) m_ForeGround_Add.gameObject.SetActive(false);
	}

	void OnApplicationPause()
	{
		// The null check lets a pause arriving without a LevelManager do nothing. The mGamePaused
		// guard keeps an already open menu from being reopened.
		if(mGamePaused == false && LevelManager.mSelf != null && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
			Toggle(true);
	}

	void m_Clickable3DObject_OnMouseUp (object sender, int fingerID)
	{
		if(mGamePaused == false && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
			Toggle(true);
	}

	void SetBounds()
	{
		float gutter = 0.1f;

		Vector3 min = m_ForeGround_Pause.bounds.min;
		Vector3 max = m_ForeGround_Pause.bounds.max;
		// z is forced to -1 and 1 both before and after projection, so the screen-space bounds
		// span z -1 to 1 and a 2D point at z 0 falls inside.
		min.z = -1; 
		max.z = 1;
		
		min = Camera.mainCamera.WorldToScreenPoint(min); 
		max = Camera.mainCamera.WorldToScreenPoint(max);

		min.z = -1; 
		max.z = 1;

		// After WorldToScreenPoint, the gutter is measured in screen pixels.
		min.x -= gutter;
		max.x += gutter;
		min.y -= gutter;
		max.y += gutter;

		mBounds2D.SetMinMax(min, max);
    }
    
	public void Initialize()
	{
		SetBounds();
		m_ScrollingCaption.SetInitPosition();
	}

	void Start()
	{
		m_ScrollingCaption.gameObject.SetActive(false);
	}

	public void Toggle(bool pause)
	{ 
        // This return happens before mGamePaused changes, so while pausing is disabled even an
        // unpause call, such as MissionMenu.Hide, is ignored.
        if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.m_DisablePause) return;

		mGamePaused = pause;

		// Pausing consumes the new-point flag, which stops the caption and makes the HUD open on
		// the STATS screen.
		if(pause && m_NewAttributePointEarnedThisRound)
		{
            InventoryHUD_BG.mLastSelectedScreen = "STATS";
            m_NewAttributePointEarnedThisRound = false;
		} 
        
        if (LevelManager.mSelf.m_BossManager != null)
        {
            if (pause)
                LevelManager.mSelf.m_BossManager.PauseAnimations();
            else
                LevelManager.mSelf.m_BossManager.ResumeAnimations();
        }

		if(pause)
			InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Gameplay);
		else
		{
			InventoryHUD_BG.mSelf.AudioClip_CloseMenu();
			InventoryHUD_BG.mSelf.Toggle(false);
		}
        
		if(PlayerShip.mSelf != null)
		{
			// With thumbstick control, the stick hides on pause and returns on resume. With other
			// styles, an enabled stick is hidden on both.
			switch(PlayerShip.mControlStyle)
			{
				case PlayerShip.ControlStyle.Thumbstick:
					
					if(PlayerShip.mSelf.m_MovementStick != null)
                        PlayerShip.mSelf.m_MovementStick.gameObject.SetActive(!pause);
					
					break;
					
				default:
					
					if(PlayerShip.mSelf.m_MovementStick != null && PlayerShip.mSelf.m_MovementStick.enabled)
						PlayerShip.mSelf.m_MovementStick.gameObject.SetActive(false);
						 
					break;
			}
		}
	}
     
	void Update()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKey (KeyCode.Escape))
			{
				if(!mGamePaused)
					PauseButton.mSelf.Toggle(true);
			}
		}

		if(m_NewAttributePointEarnedThisRound)
		{
			if(m_IsFlashing == false)
			{
				m_ForeGround_Add.gameObject.SetActive(true);
				m_ForeGround_Pause.gameObject.SetActive(false);

				m_IsFlashing = true;
				
				m_ScrollingCaption.gameObject.SetActive(true);
			}
			
			// The scale grows 0.5 per second from 1 to 1.25, which takes about 0.5 s, then snaps
			// back to 1 to give a repeating pulse.
			if(m_ScalePercentage < 1.25)
				m_ScalePercentage += m_ScaleSpeed * Time.deltaTime;
			else
				m_ScalePercentage = 1;
			
			m_ForeGround_Add.transform.localScale = m_DefaultScale * m_ScalePercentage;
            
		}
		else if(LevelManager.mPlayerInfo.m_AttributePoints > 0)
		{
			if(m_IsFlashing == false)
			{
				m_ForeGround_Add.gameObject.SetActive(true);
				m_ForeGround_Pause.gameObject.SetActive(false);

				m_IsFlashing = true;
				
				m_ScrollingCaption.gameObject.SetActive(false);
			}

			if(m_ScalePercentage < 1.25)
				m_ScalePercentage += m_ScaleSpeed * Time.deltaTime;
			else
				m_ScalePercentage = 1;
			
			m_ForeGround_Add.transform.localScale = m_DefaultScale * m_ScalePercentage;
		}
		else
		{
			// Once no points remain, the scale and the pause icon are restored a single time.
			if(m_IsFlashing)
			{
				m_ForeGround_Add.transform.localScale = m_DefaultScale;
				m_ForeGround_Add.gameObject.SetActive(false);
				m_ForeGround_Pause.gameObject.SetActive(true);
				m_IsFlashing = false;
				
				m_ScrollingCaption.gameObject.SetActive(false);
			}
		}
	}

	void OnDestroy()
	{
		mGamePaused = false;
	}
}
