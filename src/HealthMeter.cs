/*
 * Draws a health bar under the bottom-left corner of a sprite's renderer through OnGUI. Its width
 * is proportional to the current health, and it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HealthMeter : MonoBehaviour {
	public Vector2 m_MeterSize = new Vector2(50.0f, 5.0f);
	public SpriteBase m_SpriteBase;
	Renderer m_Renderer;
	Transform m_RendererTransform;
	public GUIStyle m_GUIStyle_Texture;
	
	private float m_barWidthPercent;
	
	private Vector3 m_boundSize;
	private Rect m_MeterRect;
	
	void Start () {
		if(m_SpriteBase == null)
		{
			m_SpriteBase = GetComponent<SpriteBase>();
		}
		
		m_Renderer = m_SpriteBase.GetComponentInChildren<Renderer>();
		
		// Pixels per health point: with a 50-pixel meter and a maximum health of 100, each point
		// is 0.5 pixels, so 60 health draws 30 pixels.
		m_barWidthPercent = m_MeterSize.x / m_SpriteBase.m_MaxHealth;
		
		m_boundSize = m_Renderer.bounds.extents;
		m_RendererTransform = m_Renderer.transform;
		
	}
	
	void Update() {
		if(PauseButton.mGamePaused)
			return;
		
		CalculateScreenPosition();
	}
	
	void CalculateScreenPosition()
	{
		Vector3 rendererCenter = m_RendererTransform.position;
		rendererCenter.y = -rendererCenter.y;
		rendererCenter.x -= m_boundSize.x;
		rendererCenter.y = m_Renderer.bounds.min.y;
		// GUI rects count y from the top of the screen, so the screen-space y is flipped against
		// Screen.height below.
		rendererCenter = Camera.allCameras[0].WorldToScreenPoint(rendererCenter);
		m_MeterRect = new Rect(rendererCenter.x, Screen.height - rendererCenter.y, (int)(m_barWidthPercent * m_SpriteBase.m_Health), m_MeterSize.y);
	}
	
	
	void OnGUI()
	{	
		// Drawn only after the sprite has entered the screen and while it still has health.
		if(m_SpriteBase.m_Health > 0 && m_SpriteBase.m_HasEnteredScreen)
		{
			GUI.Box(m_MeterRect, string.Empty, m_GUIStyle_Texture);
		}
	}
}
