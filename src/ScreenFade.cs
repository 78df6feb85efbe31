/*
 * Covers the screen with a mesh whose material alpha is animated each frame, fading in to reveal a
 * scene or fading out to black before loading another scene. The Start* methods choose the state,
 * starting alpha and speed, and Update steps alpha toward the target. When the target is reached,
 * Update raises OnFadeComplete and, after a fade-out, loads the queued scene. The overlay text and
 * a tip are visible only while alpha is above 0.75. The chosen tip is kept in a static field so
 * the next scene's instance can show it as that scene fades in.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshRenderer))]
public class ScreenFade : MonoBehaviour {
	public static ScreenFade mSelf;
	public enum FadeState { None, FadeIn, FadeOut };
	private FadeState m_FadeState = FadeState.None;

	/// <summary>
	/// Alpha change per second. A speed of 0.5 takes 2 seconds to go from opaque to clear.
	/// </summary>
	private float m_FadeSpeed = 5;
	private MeshRenderer m_MeshRenderer;
	public TextMesh m_Text;
	public TextMesh m_TipText;
	public bool m_ShowText_OnFadeIn = false;
	public bool m_ShowText_OnFadeOut = false;
	public bool m_ShowTips = false;
	private string[] m_Tips;
	public Camera m_ScreenFadeCamera;

	/// <summary>
	/// Empty means a fade-out finishes without loading a scene.
	/// </summary>
	private string m_SceneToLoad = string.Empty;
	
	/// <summary>
	/// Static so the tip picked before a scene load survives to the new scene's StartFadeIn.
	/// </summary>
	private static string mCurrentTip = string.Empty;
	public FadeState CurrentState { get { return m_FadeState; } }
	public delegate void OnFadeComplete_EventHandler(ScreenFade.FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;

	// Use this for initialization
	void Awake () {
		mSelf = this;
		m_MeshRenderer = GetComponent<MeshRenderer>();
		// Starts opaque so the scene stays hidden until Start begins the fade-in.
		SetAlpha(1);

		if ( m_Text != null ) m_Text.renderer.enabled = false;
		if ( m_TipText != null ) m_TipText.renderer.enabled = false;

		if ( m_ShowTips ) CreateTips();

	}

	private void CreateTips(){
		m_Tips = new string[]{"Enter the Ship Configuration menu to upgrade your weapons and attributes.",
			"The speed of your ship can be adjusted in the controls\nsection of the pause menu.",
			"Gold, weapons, attributes, purchases and sales are saved permanently\nwhen you see the \"Saving Profile..\" message.",
			"Purchased Add-Ins can be applied to any Saved Game and\nProfile on the device.",
			"Use Shields to help get you through tough missions.",
			"Unlocked missions can be played repeatedly to build up your gold,\nexperience and weapons.",
			"Invincibilty Shields protect against everything except\ncollision with Boss Ships and large debris.",
			"The duration of Shields and Turrets can be increased by improving\nyour Shield and Turret attributes.",
			"Stack Homing Enhancers to increase a weapons' ability to seek enemies.",
			"Stack Speed Enhancers to increase the rate of fire and velocity of a weapon.",
			"Stack Damage Enhancers to increase a weapons' damage.",
			"Stack Cannon Upgrades to increase the number of\nsimultaneous shots fired.",
			"Stack Missile Upgrades to increase the number of\nsimultaneous missiles fired.",
			"Boss Ships sometimes drop item crates when defeated,which could\ncontain any non-binder enhancer or single use item in the shop\ndepending on the mission level.",
			"If a mission is too hard try replaying easier missions\nto build up your character.",
			"If the damage requirement is too hard to achieve\ntry increasing your Armor attribute or using Shields.",
			"Enemies that circle you will eventually leave\nso be sure to kill them quickly.",
			"Score is increased each time you unlock new stars,\nearn experience, damage enemies and collect pickups.",
			"The leaderboard is free to join.\nClick the \"Leaderboard\" button from mission map screen to view it.",
			"Joining the leaderboard qualifies you to win free Add-ins. Sign in to\nwww.DaldaTec.com and click \"my promo codes\" for a list of\navailable rewards.",
			"A zig-zagging alien ship carrying a weapon crate may sometimes appear\nrandomly in sequence missions."};
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
	/// picked.
	/// </summary>
	private string GetTip(){ return m_Tips[Random.Range(0, m_Tips.Length)]; }
	
	void Start(){
		// Every scene containing this component fades in from opaque at 0.5 alpha per second.
		StartFadeIn(.5f);
	}

	private void SetAlpha(float a){
		Color c = m_MeshRenderer.material.color;
		c.a = a;
		m_MeshRenderer.material.color = c;
	}

	public void StartFadeIn( float speed ){
		// The fade camera is turned on for the fade and turned off again by Update when the
		// fade-in completes.
		m_ScreenFadeCamera.gameObject.SetActive(true);
		SetAlpha(1);
		m_FadeSpeed = speed;
		m_FadeState = FadeState.FadeIn;
		if ( m_Text != null ) m_Text.renderer.enabled = false;
		if ( m_TipText != null ) {
			m_TipText.renderer.enabled = false;
			// Shows the tip carried over from the previous scene's fade-out.
			m_TipText.text = mCurrentTip;
		}
	}
	public void StartFadeOut( string levelToLoad, float speed  ){
		// A random tip is used only when m_ShowTips is set; otherwise the empty string clears
		// mCurrentTip.
		StartFadeOut(levelToLoad, speed, m_ShowTips ? GetTip() : string.Empty);
	}

	public void StartFadeOut( string levelToLoad, float speed, string forceTip ){
		// Ignores repeat requests while a fade-out is running, so the first scene name and speed
		// are kept.
		if ( m_FadeState == FadeState.FadeOut ) return;
		m_ScreenFadeCamera.gameObject.SetActive(true);

		if ( !string.IsNullOrEmpty(forceTip) ){
			// A forced tip turns tips on even if the inspector had them off.
			m_ShowTips = true;
			mCurrentTip = forceTip;
		}else{
			mCurrentTip = string.Empty;
		}
		// make sure the messages are hidden
		if ( MissionMapMessage.mSelf != null ) MissionMapMessage.mSelf.Hide();
		if ( SavingMessage.mSelf != null ) SavingMessage.mSelf.Hide();
		
		// Fading out starts from fully clear.
		SetAlpha(0);
		m_FadeSpeed = speed;
		m_SceneToLoad = levelToLoad;
		m_FadeState = FadeState.FadeOut;
		if ( m_Text != null ) m_Text.renderer.enabled = false;

		if ( m_TipText != null ) { 
			m_TipText.renderer.enabled = false;
			m_TipText.text = mCurrentTip;
		}
	}

	void Update () {
	
		switch(m_FadeState){
			case FadeState.FadeIn:
				Color color = m_MeshRenderer.material.color;
				if ( color.a > 0f ){
					// Each frame's step is capped at 1, so one long frame jumps straight to the
					// end. The branch ends on the first frame alpha is at or below 0.
					color.a -= Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1f);
					m_MeshRenderer.material.color = color;
					if ( m_Text != null ) m_Text.renderer.enabled = m_ShowText_OnFadeIn && (color.a > .75f);
					if ( m_TipText != null ) m_TipText.renderer.enabled = m_ShowText_OnFadeIn && m_ShowTips && (color.a > .75f);
				}else{
					m_FadeState = FadeState.None;
					// Only the fade-in turns the camera off. After a fade-out the screen stays
					// covered until the next scene fades in.
					m_ScreenFadeCamera.gameObject.SetActive(false);
					if ( OnFadeComplete != null ) OnFadeComplete(FadeState.FadeIn);
				}
				break;
			case FadeState.FadeOut:
				Color fadeOutColor = m_MeshRenderer.material.color;				
				if ( fadeOutColor.a < 1f ){
					fadeOutColor.a += Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0, 1f);
					m_MeshRenderer.material.color = fadeOutColor;
					if ( m_Text != null ) m_Text.renderer.enabled = m_ShowText_OnFadeOut && (fadeOutColor.a > .75f);
					if ( m_TipText != null ) m_TipText.renderer.enabled = m_ShowText_OnFadeOut && m_ShowTips && (fadeOutColor.a > .75f);
				}else{
					m_FadeState = FadeState.None;
					// Listeners run before the scene load is requested.
					if ( this.OnFadeComplete != null ) OnFadeComplete(FadeState.FadeOut);
					if ( m_SceneToLoad != string.Empty ){
						Application.LoadLevel(m_SceneToLoad);
						// Frees assets left over from the scene being replaced.
						Resources.UnloadUnusedAssets();
					}
				}
				break;
		}
	
	}
}
