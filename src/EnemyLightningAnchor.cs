/*
 * Turns a projectile's lightning bolts on at each spawn and aims them at the transform of the
 * projectile's parent manager. When both durations are positive, Update toggles the bolts on and
 * off in a timed cycle.
 */
using UnityEngine;
[RequireComponent(typeof(Projectile))]
public class EnemyLightningAnchor : MonoBehaviour
{
	public LightningBolt[] m_LightningBolts;
	public float m_DurationOn = 1;
	public float m_DurationOff = 0;
	private Projectile m_Projectile;
	/// <summary>
	/// Stays at 0 unless both durations are positive, and in that case Update never toggles.
	/// </summary>
	private float m_NextSwitch;
	private bool m_On;

	void Awake()
	{
		m_Projectile = GetComponent<Projectile>();
		if (m_LightningBolts == null || m_LightningBolts.Length == 0)
		{
			m_LightningBolts = GetComponentsInChildren<LightningBolt>();
		}
		m_Projectile.SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
	}
	
	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		Initialize();
		for (int i = 0; i < m_LightningBolts.Length; i++)
		{
			// The bolt targets are set on every spawn, so they follow whichever manager the
			// projectile belongs to at that spawn.
			m_LightningBolts[i].target = m_Projectile.m_ParentManager.m_Transform;
		}
	}

	void Start()
	{
	}

	private void Initialize()
	{
		ToggleBolts(true);
	}

	private void ToggleBolts(bool enable)
	{
		for (int i = 0; i < m_LightningBolts.Length; i++)
		{
			m_LightningBolts[i].Toggle(enable);
		}
		if (m_DurationOn > 0 && m_DurationOff > 0)
		{
			if (enable)
			{
				m_NextSwitch = Time.time + m_DurationOn;
			}
			else
			{
				m_NextSwitch = Time.time + m_DurationOff;	
			}
		}
		m_On = enable;
	}

	void Update()
	{
		// For example, bolts switched on at time 5 with m_DurationOn 1 switch off once the time
		// passes 6, then back on after m_DurationOff more seconds.
		if (m_NextSwitch > 0 && m_NextSwitch < Time.time)
		{
			ToggleBolts(!m_On);
		}
	}

}
