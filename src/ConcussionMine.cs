/*
 * Awake finds the object tagged Player and caches its transform and sprite, along with this
 * object's own sprite and projectile components.
 */
using UnityEngine;
using static SharedCode;

public class ConcussionMine : MonoBehaviour
{
	Projectile m_Projectile;
	Transform m_PlayerShipTransform;
	SpriteBase m_PlayerShipSpriteBase;
	SpriteBase m_SpriteBase;

	void Awake()
	{
		m_PlayerShipTransform = GameObject.FindGameObjectWithTag("Player").transform;
		m_PlayerShipSpriteBase = m_PlayerShipTransform.gameObject.GetComponent<SpriteBase>();
		m_SpriteBase = GetComponent<SpriteBase>();
		m_Projectile = GetComponent<Projectile>();
	}

	// Use this for initialization
	void Start()
	{
	}
}
