/*
 * Writes the player's level and total experience from LevelManager.mPlayerInfo into text meshes
 * when Initialize is called. mSelf is only set in Start.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
	public TextMesh m_Level;
	public TextMesh m_Experience;
	public TextMesh m_ExpPoints;
	
	public static PlayerStats mSelf;

	void Start()
	{
		mSelf = this;
	}
	
	public void Initialize()
	{
		m_Level.text = "Level: " + LevelManager.mPlayerInfo.m_Level;
		m_Experience.text = "Experience: " + LevelManager.mPlayerInfo.m_ExperienceTotalCurrent;
	}
	 
	void Update()
	{
	
	}
}
