using UnityEngine;

/// <summary>
/// Pooled floating caption (damage, score, gold, messages): ScrollingTextManager hands it out
/// shown, ShowScrolling places, colours and moves it, and it hides itself after its duration.
/// Velocities are per 1/50 s like sprite movement; a second velocity is reached by the end.
/// </summary>
public class ScrollingText : MonoBehaviour
{
	[HideInInspector]
	public Transform m_LocalTransform;
	
	private TextMesh m_TextMesh;
	private Vector3 m_DefaultScale;
	private bool m_IsActive = false;
	
	private Vector2 m_StartVelocity;
	private Vector2 m_EndVelocity;
	private float m_StartTime;
	private float m_Duration;
	
	void Awake()
	{
		m_LocalTransform = transform;
		m_DefaultScale = m_LocalTransform.localScale;
		m_TextMesh = GetComponentInChildren<TextMesh>();
		Hide();
	}
	
	public bool IsActive
	{
		get
		{
			return m_IsActive;
		}
	}
	
	public string Caption
	{
		get
		{
			return m_TextMesh.text;
		}
	}
	
	public void Show()
	{
		m_IsActive = true;
		m_LocalTransform.localScale = m_DefaultScale;
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		m_IsActive = false;
		gameObject.SetActive(false);
	}
	
	public void ShowScrolling(string text, Vector3 position, Vector2 velocity, float duration, ScrollingTextManager.MaterialColor color)
	{
		ShowScrolling(text, position, velocity, duration, color, velocity);
	}
	
	public void ShowScrolling(string text, Vector3 position, Vector2 velocity, float duration, ScrollingTextManager.MaterialColor color, Vector2 endVelocity)
	{
		Show();
		m_TextMesh.text = text;
		m_TextMesh.renderer.sharedMaterial = ScrollingTextManager.GetMaterialForColor(color);
		m_LocalTransform.position = position;
		
		m_StartVelocity = velocity;
		m_EndVelocity = endVelocity;
		m_StartTime = Time.time;
		m_Duration = duration;
	}
	
	void Update()
	{
		float elapsed = Time.time - m_StartTime;
		if(elapsed >= m_Duration)
		{
			Hide();
			return;
		}
		
		Vector3 velocity = (Vector3)m_StartVelocity + ((Vector3)m_EndVelocity - (Vector3)m_StartVelocity) * (elapsed / m_Duration);
		m_LocalTransform.position += velocity * SpriteBase.mMovementSpeedOffset * Time.deltaTime;
	}
}
