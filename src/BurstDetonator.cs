/*
 * Gives its sprite a random fuse on spawn and detonates it once that fuse has run out on the scene
 * clock. Each detonate event triggers the attached BurstDamage. Killing the sprite clears the
 * fuse, so a killed sprite does not go off later.
 */
using UnityEngine;

[RequireComponent(typeof(BurstDamage))]
public class BurstDetonator : MonoBehaviour 
{
	public float m_MinDetonationTime;
	public float m_MaxDetonationTime;

	float m_startTime;
	/// <summary>
	/// Zero means no fuse is armed; Update checks the clock only while this value is positive.
	/// </summary>
	float m_fuse = 0;

	public SpriteBase m_SpriteBase;

	BurstDamage m_BurstDamage;

	// Use this for initialization
	void Awake() 
	{
		m_BurstDamage = GetComponent<BurstDamage>();
		m_SpriteBase.OnSpriteKill += m_SpriteBase_OnSpriteKill;
		m_SpriteBase.OnSpriteDetonate += m_SpriteBase_OnSpriteDetonate;
		m_SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
	}

	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		m_fuse = Random.Range(m_MinDetonationTime, m_MaxDetonationTime);
		m_startTime = LevelManager.mSceneInfo.m_Time;
	}

	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
	{
		m_BurstDamage.ApplyDamage();
	}

	void m_SpriteBase_OnSpriteKill(SpriteBase sender)
	{
		m_fuse = 0;
	}

	
	// Update is called once per frame
	void Update() 
	{
		if (m_fuse > 0 && LevelManager.mSceneInfo.m_Time >= m_startTime + m_fuse)
		{
			m_fuse = 0;
			m_SpriteBase.Detonate();
		}
	}

	public void Reset()
	{
		m_fuse = 0;
		m_startTime = 0;
	}
}
