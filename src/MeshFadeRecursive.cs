using UnityEngine;

/// <summary>
/// Fades every mesh below this object (its own and all its children's) in or out together and
/// reports when a fade has finished.
/// </summary>
public class MeshFadeRecursive : MonoBehaviour
{
	private FadeState m_FadeState = FadeState.None;
	private float m_FadeSpeed = 1f;
	private float m_Alpha = 1f;
	
	public enum FadeState
	{
		None,
		FadeIn,
		FadeOut
	}
	
	public delegate void OnFadeComplete_EventHandler(FadeState fadeState);
	public event OnFadeComplete_EventHandler OnFadeComplete;
	
	public FadeState CurrentState { get { return m_FadeState; } }
	
	private void Update()
	{
		switch (m_FadeState)
		{
		case FadeState.FadeIn:
			SetAlpha(m_Alpha + Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0f, 1f));
			if (m_Alpha >= 1f)
			{
				// The state resets before the event fires, so a handler can start another fade.
				m_FadeState = FadeState.None;
				if (OnFadeComplete != null) OnFadeComplete(FadeState.FadeIn);
			}
			break;
		case FadeState.FadeOut:
			SetAlpha(m_Alpha - Mathf.Clamp(m_FadeSpeed * Time.deltaTime, 0f, 1f));
			if (m_Alpha <= 0f)
			{
				m_FadeState = FadeState.None;
				if (OnFadeComplete != null) OnFadeComplete(FadeState.FadeOut);
			}
			break;
		}
	}
	
	/// <summary>
	/// The meshes are looked up on every call, so children shown or added since still fade along.
	/// </summary>
	public void SetAlpha(float alpha)
	{
		m_Alpha = Mathf.Clamp01(alpha);
		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < meshRenderers.Length; ++i)
		{
			Color c = meshRenderers[i].material.color;
			c.a = m_Alpha;
			meshRenderers[i].material.color = c;
		}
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
