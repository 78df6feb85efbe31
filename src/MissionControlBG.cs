/*
 * Runs a pregame menu backdrop whose child mesh renderers fade in and out by changing their
 * material alpha. Show hides the buttons and starts a fade-in. Each frame, Update steps the active
 * fade and, when it finishes, raises OnFadeComplete. At the end of a fade-in the buttons return;
 * at the end of a fade-out the level is set to Playing and the menu is deactivated. The config
 * button skips fading and hands over to the inventory menu at once.
 */
using UnityEngine;

public class MissionControlBG : MonoBehaviour
{
	public static MissionControlBG mSelf;

	public Clickable3DObject m_PlayButton;
	public Clickable3DObject m_ConfigButton;

	private bool m_Initialized;
	private MeshRenderer[] m_MeshRenderers;

	public enum FadeState
	{
		None,
		FadeIn,
		FadeOut
	}

	/// <summary>
	/// Alpha change per second; each StartFadeIn or StartFadeOut call overwrites it.
	/// </summary>
	private float m_FadeSpeed = 5f;
	private MissionControlBG.FadeState m_FadeState = MissionControlBG.FadeState.None;



	public delegate void OnFadeComplete_EventHandler(MissionControlBG.FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;


	
	void Awake()
	{
		mSelf = this;
		
		m_MeshRenderers = base.GetComponentsInChildren<MeshRenderer>();
		
		this.m_PlayButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(this.m_PlayButton_OnMouseUp);
		this.m_ConfigButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(this.m_ConfigButton_OnMouseUp);

		// Starts inactive, so Show must be called to make the menu visible and start its fade-in.
		this.Hide();
	}



	void Start () 
	{
	
	}

	private void m_ConfigButton_OnMouseUp(object sender, int fingerID)
	{
		// Show inventory menu
		if (m_FadeState == FadeState.None)
		{
			// Clicks are ignored while a fade runs, so the menu cannot be swapped out mid-fade.
			InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Pregame);
			this.Hide();
		}
	}

	private void m_PlayButton_OnMouseUp(object sender, int fingerID)
	{
		if (m_FadeState == FadeState.None)
			StartFadeOut(2f);
	}

	void Update () 
	{
		switch (m_FadeState)
		{
		case FadeState.FadeOut:
			// The step is capped at 1 per frame; for example, speed 2 at deltaTime 0.02 subtracts
			// 0.04, so a full fade-out takes 25 frames.
			if (this.IncrementAlpha(-Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0f, 1f)))
			{
				m_FadeState = FadeState.None;
				
				if (this.OnFadeComplete != null)
					OnFadeComplete(FadeState.FadeOut);



				// Listeners are notified before the game state changes and the menu deactivates,
				// so they still see it active.
				LevelManager.mSelf.m_GameState = LevelManager.GameState.Playing;
				Hide();
				ToggleButtons(false);
			}
			break;
			
		case FadeState.FadeIn:
			if (this.IncrementAlpha(Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0f, 1f)))
			{
				m_FadeState = FadeState.None;

				if (this.OnFadeComplete != null)
					OnFadeComplete(FadeState.FadeIn);

				ToggleButtons(true);

			}
			break;
		}
	}

	private void SetAlpha(float a)
	{
		for (int i=0; i<m_MeshRenderers.Length; i++)
		{
			Color color = m_MeshRenderers[i].material.color;
			color.a = a;
			m_MeshRenderers[i].material.color = color;
		}
	}

	private bool IncrementAlpha(float alphaToAdd)
	{
		bool fadeComplete = false;

		for (int i=0; i<m_MeshRenderers.Length; i++)
		{
			Color color = m_MeshRenderers[i].material.color;
			// fadeComplete turns true as soon as any single renderer reaches the bound, even if
			// others have not.
			color.a = Mathf.Clamp01(color.a+alphaToAdd);

			if (alphaToAdd < 0f && color.a == 0f)
				fadeComplete = true;
			else if (alphaToAdd > 0f && color.a == 1f)
				fadeComplete = true;

			m_MeshRenderers[i].material.color = color;
		}

		return fadeComplete;
	}

	public void StartFadeIn(float speed)
	{
		// Alpha is reset to the starting end first, so every fade spans the full 0 to 1 range.
		SetAlpha(0f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
	}

	public void StartFadeOut(float speed)
	{
		SetAlpha(1f);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeOut;
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void ToggleButtons(bool show)
	{
		m_PlayButton.gameObject.SetActive(show);
		m_ConfigButton.gameObject.SetActive(show);
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		// The buttons stay hidden until Update finishes the fade-in.
		ToggleButtons(false);
		m_PlayButton.SetMaterial(false);
		m_ConfigButton.SetMaterial(false);
		StartFadeIn(2.5f);
	}
}
