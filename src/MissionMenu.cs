/*
 * Runs the in-mission menu, which has restart, checkpoint and exit buttons. Awake registers the
 * static instance, collects the child star rows and wires the three buttons' mouse-up events. Show
 * fills the heading and greys out or enables buttons depending on where the inventory HUD was
 * opened from. Restart and checkpoint follow the same sequence: fade out, end the game by
 * detonating the player ship, show a red scrolling caption, hide the menu, then after
 * mCheckpointLoadDelay seconds reload and fade back in. Every click handler does nothing while a
 * tutorial message object is active.
 */
using UnityEngine;
using static SharedCode;
 
public class MissionMenu : MonoBehaviour
{
	 
	public Clickable3DObject m_Restart;
	public Clickable3DObject m_Checkpoint;
	public Clickable3DObject m_Exit;
    private TextMesh m_Restart_Text;
    private TextMesh m_Checkpoint_Text;
    private TextMesh m_Exit_Text;

    public GameObject m_CenterBox;
    public TextMesh m_CenterBoxHeading;
    
    private MenuStarRow[] m_MenuStarRows;

    public static MissionMenu mSelf;

    /// <summary>
    /// Seconds between ending the game and reloading. The scrolling caption is shown for half of
    /// it, so the default 3 gives a 1.5 second caption. MissionSummary also reuses this value for
    /// its replay delay.
    /// </summary>
    public static float mCheckpointLoadDelay = 3;
	 
	void Awake()
	{ 
		mSelf = this;
        m_MenuStarRows = GetComponentsInChildren<MenuStarRow>();

		m_Restart.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Restart_OnMouseUp);
		m_Checkpoint.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Checkpoint_OnMouseUp);
		m_Exit.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Exit_OnMouseUp);

        // Label meshes are looked up once here so Show can tint them white or gray without
        // searching every time.
        m_Restart_Text = m_Restart.GetComponentInChildren<TextMesh>();
        m_Checkpoint_Text = m_Checkpoint.GetComponentInChildren<TextMesh>();
        m_Exit_Text = m_Exit.GetComponentInChildren<TextMesh>();
	}

	void m_Exit_OnMouseUp (object sender, int fingerID)
	{
		if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.gameObject.active) return;

        LevelManager.ExitMission(); 
	}

	void m_Checkpoint_OnMouseUp (object sender, int fingerID)
	{
        if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.gameObject.active) return;
        
		ScreenFade.mSelf.StartFadeOut(string.Empty, 0.4f);
		 
		EndGame(); 

		ScrollingText scrText;
		if(ScrollingTextManager.GetAvailableScrollingText(out scrText))
			scrText.ShowScrolling("LOADING CHECKPOINT", new Vector3(), new Vector2(), mCheckpointLoadDelay * 0.5f, ScrollingTextManager.MaterialColor.Red);
        
		// Unity resolves Invoke by method name at runtime, so renaming LoadCheckpoint would
		// silently stop the reload.
		Invoke("LoadCheckpoint", mCheckpointLoadDelay);
		
		Hide();
	}

	private void m_Restart_OnMouseUp (object sender, int fingerID)
	{
        if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.gameObject.active) return;
        
		ScreenFade.mSelf.StartFadeOut(string.Empty, 0.4f);
		
		EndGame();

		ScrollingText scrText;
		if (ScrollingTextManager.GetAvailableScrollingText(out scrText))
			scrText.ShowScrolling("RESTARTING MISSION", new Vector3(), new Vector2(), mCheckpointLoadDelay * 0.5f, ScrollingTextManager.MaterialColor.Red);
        
		Invoke("RestartLevel", mCheckpointLoadDelay);
		
		Hide(); 
	}

	void EndGame()
	{ 
		// Moving the state out of Playing stops PauseButton's click and application-pause paths
		// from reopening the menu during the reload delay.
		LevelManager.mSelf.m_GameState = LevelManager.GameState.Over;
        PlayerShip.mSelf.m_SpriteBase.Detonate();
	}
	 
	void LoadCheckpoint()
	{
		LevelManager.mSelf.LoadCheckpoint();
		ScreenFade.mSelf.StartFadeIn(0.65f);
	}

	void RestartLevel()
	{
		LevelManager.mSelf.ReStartLevel();
		ScreenFade.mSelf.StartFadeIn(0.35f);
	}

	void Update()
	{
	
	}
     
    /// <summary>
    /// When the game is paused, hiding also unpauses through PauseButton.Toggle(false). That call
    /// closes the inventory HUD and resumes boss animations.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);

        if (PauseButton.mGamePaused)
            PauseButton.mSelf.Toggle(false);
    }

    /// <summary>
    /// Show has three cases. From gameplay, all buttons are lit, checkpoint is only enabled when
    /// LevelManager holds at least one checkpoint, and the star rows are shown. From the mission
    /// map, all three buttons are disabled and the center box is hidden. From any other source,
    /// restart and checkpoint are disabled and the star rows are shown.
    /// </summary>
    public void Show()
    { 
        m_CenterBoxHeading.text = MissionMap.GetDescriptionForMission(MissionSpawnManager.mCurrentMission);
         
        if (InventoryHUD_BG.mSelf.m_MenuSource == InventoryHUD_BG.MenuSource.Gameplay)
        {
            // Throughout this method, SetMaterial(false) goes with white text and an enabled
            // button, and SetMaterial(true) goes with gray text and enabled = false.
            m_Restart.SetMaterial(false);
            m_Checkpoint.SetMaterial(false);
            m_Exit.SetMaterial(false);
            m_Restart.enabled = true;
            m_Exit.enabled = true;

	        m_Restart_Text.renderer.material.color = Color.white;
            m_Checkpoint_Text.renderer.material.color = Color.white;
            m_Exit_Text.renderer.material.color = Color.white;

            // A mission with no recorded checkpoints leaves the checkpoint button greyed out even
            // during gameplay.
            if (LevelManager.mSelf.m_CheckPoints.Count > 0)
            {
                m_Checkpoint.enabled = true;
            }
            else
            {
                m_Checkpoint.SetMaterial(true);
                m_Checkpoint_Text.renderer.material.color = Color.gray;
                m_Checkpoint.enabled = false;
            }

            foreach (MenuStarRow menuStarRow in m_MenuStarRows)
                menuStarRow.Show();
        }
        else
        {
            m_Restart.SetMaterial(true);
            m_Restart_Text.renderer.material.color = Color.gray;
            m_Restart.enabled = false;

            m_Checkpoint.SetMaterial(true);
            m_Checkpoint_Text.renderer.material.color = Color.gray;
            m_Checkpoint.enabled = false;
              

            if (InventoryHUD_BG.mSelf.m_MenuSource == InventoryHUD_BG.MenuSource.MissionMap)
            {
                m_Exit.SetMaterial(true);
                m_Exit_Text.renderer.material.color = Color.gray;
                m_Exit.enabled = false;
                m_CenterBox.gameObject.SetActive(false);
            }
            else
            { 
                foreach (MenuStarRow menuStarRow in m_MenuStarRows)
                    menuStarRow.Show(); 
            }
           
        } 
    }
}
