/*
 * Runs the game-over panel: a self-hiding overlay whose mesh renderers fade in together, after
 * which its restart, checkpoint and exit buttons become clickable. Show activates it and starts
 * the fade, Update steps the alpha each frame and raises OnFadeComplete, and Hide deactivates it
 * again. While a fade runs, button clicks are ignored. Restart and checkpoint clicks fade the
 * screen out, show a scrolling message, hide the panel and call the level reload after
 * MissionMenu.mCheckpointLoadDelay seconds.
 */
using UnityEngine;

public class GameOverBG : MonoBehaviour {
	public enum FadeState {
		None,
		FadeIn,
		FadeOut,
	}
	
	/// <summary>
	/// Set in Start, so it is only valid once this component has started.
	/// </summary>
	public static GameOverBG mSelf;
	
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;
	
	public Clickable3DObject m_RestartButton;
	public Clickable3DObject m_CheckpointButton;
	public Clickable3DObject m_ExitButton;
	
	private bool m_Initialized;
	/// <summary>
	/// Alpha change per second; Show overrides it with 1.0, making a full fade from 0 to 1 take
	/// about one second.
	/// </summary>
	private float m_FadeSpeed = 5.0f;
	private TextMesh m_Checkpoint_Text;
	
	private FadeState m_FadeState;
	/// <summary>
	/// Gathered once in Awake from the whole hierarchy, so button and text renderers fade with the
	/// background.
	/// </summary>
	private MeshRenderer[] m_MeshRenderers;
	
	// Use this for initialization
	void Awake () {
		m_Checkpoint_Text = m_CheckpointButton.GetComponentInChildren<TextMesh>();
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
	}
	
	void Start () {
		mSelf = this;
		m_RestartButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_RestartButton_OnMouseUp);
		m_CheckpointButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_CheckpointButton_OnMouseUp);
		m_ExitButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ExitButton_OnMouseUp);
	}

	void m_ExitButton_OnMouseUp (object sender, int fingerID)
	{
		// Clicks during a fade are ignored, so the buttons cannot act before they are fully
		// visible.
		if(m_FadeState == FadeState.None)
		{
			LevelManager.ExitMission();
		}
	}

	void m_CheckpointButton_OnMouseUp (object sender, int fingerID)
	{
		if(m_FadeState == FadeState.None)
		{
			ScreenFade.mSelf.StartFadeOut(string.Empty, 0.4f);
			
			ScrollingText availText;
			if(ScrollingTextManager.GetAvailableScrollingText(out availText))
			{
				availText.ShowScrolling("LOADING CHECKPOINT", Vector3.zero, new Vector2(0.0f, 0.0f), MissionMenu.mCheckpointLoadDelay, ScrollingTextManager.MaterialColor.Red);
			}
			
			// The checkpoint load waits for the same delay as the message, so the reload happens
			// behind the faded-out screen.
			Invoke("LoadCheckpoint", MissionMenu.mCheckpointLoadDelay);
			Hide();
		}
	}
	
	void m_RestartButton_OnMouseUp (object sender, int fingerID)
	{
		if(m_FadeState == FadeState.None)
		{
			ScreenFade.mSelf.StartFadeOut(string.Empty, 0.4f);
			
			ScrollingText availText;
			if(ScrollingTextManager.GetAvailableScrollingText(out availText))
			{
				availText.ShowScrolling("RESTARTING MISSION", Vector3.zero, new Vector2(0.0f, 0.0f), MissionMenu.mCheckpointLoadDelay, ScrollingTextManager.MaterialColor.Red);
			}
			
			Invoke("RestartLevel", MissionMenu.mCheckpointLoadDelay);
			Hide();
		}
	}
	
	void LoadCheckpoint()
	{
		LevelManager.mSelf.LoadCheckpoint();
		// The screen fades back in after the reload.
		ScreenFade.mSelf.StartFadeIn(0.65f);
	}
	
	void RestartLevel()
	{
		LevelManager.mSelf.ReStartLevel();
		ScreenFade.mSelf.StartFadeIn(0.35f);
	}
	
	// Update is called once per frame
	void Update () {
		// Hides the panel on the first frame where all three buttons are assigned; an inactive
		// object gets no more Update calls until Show reactivates it.
		if(!m_Initialized && m_RestartButton != null && m_CheckpointButton != null && m_ExitButton != null)
		{
			m_Initialized = true;
			Hide();
		}
		
		switch(m_FadeState)
		{
			case FadeState.FadeOut:
				// The per-frame step is clamped to at most 1, so a single long frame cannot
				// overshoot past a full fade.
				if(IncrementAlpha(-Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0.0f, 1.0f)))
				{
					m_FadeState = FadeState.None;
					if(OnFadeComplete != null)
					{
						OnFadeComplete(FadeState.FadeOut);
					}
					// The buttons stay hidden once the panel has faded out.
					ToggleButtons(false);
				}
				break;
			
			case FadeState.FadeIn:
				if(IncrementAlpha(Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0.0f, 1.0f)))
				{
					m_FadeState = FadeState.None;
					if(OnFadeComplete != null)
					{
						OnFadeComplete(FadeState.FadeIn);
					}
					// The buttons appear only after the fade-in completes.
					ToggleButtons(true);
				}
				break;
		}
	}
	
	void SetAlpha(float a)
	{
		for(int i = 0; i < m_MeshRenderers.Length; i++)
		{
			Color c = m_MeshRenderers[i].material.color;
			c.a = a;
			m_MeshRenderers[i].material.color = c;
		}
	}
	
	/// <summary>
	/// Adds alphaToAdd to every renderer and clamps the result to 0..1. Returns true as soon as any
	/// renderer hits the end in the direction of travel. Example: at speed 1 and deltaTime 0.02,
	/// each step is 0.02, so alpha climbs from 0 and reaches 1 after about 50 frames.
	/// </summary>
	bool IncrementAlpha(float alphaToAdd)
	{
		bool fullOrEmpty = false;
		
		for(int i = 0; i < m_MeshRenderers.Length; i++)
		{
			Color c = m_MeshRenderers[i].material.color;
			c.a = Mathf.Clamp01(c.a + alphaToAdd);
			if(alphaToAdd < 0.0f && c.a == 0.0f)
			{
				fullOrEmpty = true;
			}
			else if(alphaToAdd > 0.0f && c.a == 1.0f)
			{
				fullOrEmpty = true;
			}
			m_MeshRenderers[i].material.color = c;
		}
		
		return fullOrEmpty;
	}
	
	public void StartFadeIn(float speed)
	{
		// Resets every renderer to transparent, so each fade-in starts from 0 whatever the current
		// alpha.
		SetAlpha(0.0f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
	}
	
	public void StartFadeOut(float speed)
	{
		SetAlpha(1.0f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeOut;
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
		
		if(PauseButton.mGamePaused)
		{
			PauseButton.mSelf.Toggle(false);
		}
	}
	
	public void ToggleButtons(bool show)
	{
		m_RestartButton.gameObject.SetActive(show);
		m_CheckpointButton.gameObject.SetActive(show);
		m_ExitButton.gameObject.SetActive(show);
		
		if(show)
		{
			// The checkpoint button stays visible but is only clickable when the level has
			// checkpoints.
			if(LevelManager.mSelf.m_CheckPoints.Count > 0)
			{
				m_CheckpointButton.enabled = true;
			}
			else
			{
				m_CheckpointButton.enabled = false;
			}
		}
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		
		// Buttons are hidden during the fade-in and shown again by Update when it completes.
		ToggleButtons(false);
		
		m_RestartButton.SetMaterial(false);
		m_CheckpointButton.SetMaterial(false);
		m_Checkpoint_Text.renderer.material.color = Color.white;
		m_ExitButton.SetMaterial(false);
		
		if(LevelManager.mSelf.m_CheckPoints.Count > 0)
		{
			m_CheckpointButton.enabled = true;
		}
		else
		{
			// With no checkpoints, the button is greyed out and disabled.
			m_CheckpointButton.SetMaterial(true);
			m_Checkpoint_Text.renderer.material.color = Color.gray;
			m_CheckpointButton.enabled = false;
		}
		
		StartFadeIn(1.0f);
	}
}
