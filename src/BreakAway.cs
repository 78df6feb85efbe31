/*
 * Lets a sprite fly on its own course until m_BreakAwayDelay of level time has passed since it
 * entered the screen. It then veers off: it picks a random up or down heading and fires the
 * primary weapons once if that controller exists. After that it turns toward the heading each
 * frame and moves along its current facing. The spawn event resets this state, so a respawned
 * sprite breaks away again.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteBase))]
public class BreakAway : MonoBehaviour 
{
	public float m_BreakAwaySpeed = 1f;
	
	public float m_TurnAwaySpeed = 50;
	
	public float m_BreakAwayDelay =1f;
	
	private float m_TimeEnteredScreen = 0;
	private bool m_BreakAwayStarted = false;
	
	private Vector3 m_InitialDirection;
	
	private bool m_BreakAwayReversed=true;
	
	private static bool mLastAssignedBreakAway = false;
	
	private Vector3 m_BreakAwayDirection;
	
	private EnemyPrimaryWeaponController m_EnemyPrimaryWeaponController;
	
	private SpriteBase m_SpriteBase;
	
	void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
		m_EnemyPrimaryWeaponController = GetComponent<EnemyPrimaryWeaponController>();
	}

	void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)
	{
		m_InitialDirection = m_SpriteBase.Direction * .5f;
		m_BreakAwayStarted = false;
		// Zero means "not yet entered the screen"; the check below depends on that.
		m_TimeEnteredScreen = 0;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}
		if(m_TimeEnteredScreen == 0 && m_SpriteBase.m_HasEnteredScreen == true)
		{
			m_TimeEnteredScreen = LevelManager.mSceneInfo.m_Time;
		}
		if(m_TimeEnteredScreen > 0 && m_BreakAwayStarted == false && LevelManager.mSceneInfo.m_Time > m_TimeEnteredScreen + m_BreakAwayDelay)
		{
			m_BreakAwayStarted = true;
			m_BreakAwayDirection = m_SpriteBase.Direction;
			// Keeps the x heading and sets y to -1 or 1 with even odds, because the integer Range
			// excludes its upper bound of 2.
			m_BreakAwayDirection.y = UnityEngine.Random.Range(0,2)==0?-1:1;
			if(m_EnemyPrimaryWeaponController != null)
			{
				m_EnemyPrimaryWeaponController.FirePrimaryWeapons();
			}
		}
		if(m_BreakAwayStarted)
		{
			float angleToTarget = SharedCode.RotateZToDirection(m_SpriteBase.m_Transform,m_BreakAwayDirection, m_TurnAwaySpeed);
			// Speed follows the sprite's actual z angle, so the path curves toward the target at
			// m_TurnAwaySpeed instead of snapping to it.
			Vector3 newDirection = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_SpriteBase.m_Transform.eulerAngles.z)) * m_BreakAwaySpeed;
			m_SpriteBase.SetDirection(newDirection);
		}
	}
}
