/*
 * Shows a caption that stays opaque for a delay and then fades out. Update steps the alpha of
 * every child MeshRenderer's material each frame according to m_FadeState and raises
 * OnFadeComplete with the fade that finished.
 */
using UnityEngine;

public class EventCaption : MonoBehaviour 
{
	public static EventCaption mSelf;
	
	private FadeState m_FadeState;
	/// <summary>
	/// Alpha change per second: 5 fades fully in 0.2 s, and the delayed fade-out uses 1, taking one
	/// second.
	/// </summary>
	private float m_FadeSpeed = 5f;
	
	private MeshRenderer[] m_MeshRenderers;
	private TextMesh m_TextMesh;
	public enum FadeState
	{
		None,
		FadeIn,
		FadeOut
	}
	
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;
	
	private void Awake()
	{
		mSelf = this;
		m_TextMesh = GetComponentInChildren<TextMesh>();
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		switch (m_FadeState)
		{
		case FadeState.FadeOut:
			// The per-frame step is clamped to at most one full fade. At speed 1 and a deltaTime
			// of 0.02, alpha drops by 0.02 per frame, so the fade takes 50 frames.
			if (IncrementAlpha(-Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0f, 1f)))
			{
				m_FadeState = FadeState.None;
				if (OnFadeComplete != null) OnFadeComplete(FadeState.FadeOut);
			}
			break;
		case FadeState.FadeIn:
			if (IncrementAlpha(Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0f, 1f)))
			{
				m_FadeState = FadeState.None;
				if (OnFadeComplete != null) OnFadeComplete(FadeState.FadeIn);
			}
			break;
		}
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	public void Show(string caption, Color color)
	{
		Show(caption, color, 0.65f);
	}
	
	public void Show(string caption, Color color, float fadeDelay)
	{
		this.gameObject.SetActive(true);
		m_TextMesh.text = caption;
		// Stops any fade that is running, so the caption holds full opacity until the Invoke
		// fires.
		m_FadeState = FadeState.None;
		
		SetColor(color);
		
		SetAlpha(1f);
		// Invoke looks the method up by name, so renaming InvokeFadeOut breaks this call without a
		// compile error.
		Invoke("InvokeFadeOut", fadeDelay);
	}
	
	private void InvokeFadeOut()
	{
		StartFadeOut(1f);
	}
	
	private void SetAlpha(float a)
	{
		for (int i = 0; i < m_MeshRenderers.Length; ++i)
		{
			// Reading .material gives each renderer its own material instance, so the fade leaves
			// the shared material untouched.
			Color c = m_MeshRenderers[i].material.color;
			c.a = a;
			m_MeshRenderers[i].material.color = c;
		}
	}
	
	private void SetColor(Color color)
	{
		for (int i = 0; i < m_MeshRenderers.Length; ++i)
		{
			m_MeshRenderers[i].material.color = color;
		}
	}
	
	/// <summary>
	/// Returns true once any renderer reaches alpha 0 while fading out or 1 while fading in; a zero
	/// step never completes.
	/// </summary>
	private bool IncrementAlpha(float alphaToAdd)
	{
		bool fadeComplete = false;
		for (int i = 0; i < m_MeshRenderers.Length; ++i)
		{
			Color c = m_MeshRenderers[i].material.color;
			c.a = Mathf.Clamp01(c.a + alphaToAdd);
			
			if (alphaToAdd < 0f && c.a == 0f) {
				fadeComplete = true;
			} else if (alphaToAdd > 0f && c.a == 1f) {
				fadeComplete = true;
			}
			
			m_MeshRenderers[i].material.color = c;
		}
		
		return fadeComplete;
	}
	
	public void StartFadeIn(float speed)
	{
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
}
