/*
 * Holds inspector references for a GUITexture experience meter and the ship sprite; nothing shown
 * here assigns mSelf.
 */
using UnityEngine;

public class PlayerHUD : MonoBehaviour 
{	
	public SpriteBase m_PlayerShip;
	public Vector2 m_offset;
	
	static float m_experienceBarWidthPercent = 0f;
	
	public GUITexture m_GUITexture_ExperienceMeterFG;
	public GUITexture m_GUITexture_ExperienceMeterBG;
	public GUIText	  m_GUIText_NextLevel;
	
	public static PlayerHUD mSelf;
	
	public PlayerHUD()
	{
	}
}
