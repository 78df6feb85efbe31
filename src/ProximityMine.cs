/*
 * Adds proximity behaviour to a projectile. The mine listens to its SpriteBase's spawn and
 * detonate events, and its sphere trigger reacts only to sprites on the Player layer, and only
 * once its own sprite is collidable and has entered the screen. Tripping it turns off the trigger
 * and then does one of three things. It can start a beep countdown that ends in area damage. It
 * can steer toward the player every frame. Or it can fire a full ring of shrapnel from a second
 * ProjectileManager and detonate.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ProximityMine : MonoBehaviour
{
	public enum ProximityAction
	{
		Explode,
		Seek,
		ShrapnelBurst
	}
	public ProximityAction m_ProximityAction;

	public Projectile m_Projectile;

	public AudioClip m_Audio_Beep;
	int m_WarningBeepsRemaining;

	public int m_WarningBeeps = 2;
	public float m_SecondsPerBeep = 1.0f;
	public float m_BlastRadius = 1.0f;

	public SpriteBase m_SpriteBase;
	SphereCollider m_SphereCollider;
	Transform m_Transform;

	public float m_SeekSpeed = 0.05f;
	public ProjectileManager m_ShrapnelManager;

	SpriteBase m_Target;

	/// <summary>
	/// Turn rate passed to SharedCode.SeekDirectionForVelocityAndTurnSpeed on each Update while a
	/// target is held.
	/// </summary>
	private float m_TurnToFaceSpeed = 30.0f;

	void Awake ()
	{
		m_SphereCollider = GetComponent<SphereCollider>();
		m_Transform = transform;

		m_SpriteBase.OnSpriteDetonate 	+= m_SpriteBase_OnSpriteDetonate;
		m_SpriteBase.OnSpriteSpawn 		+= m_SpriteBase_OnSpriteSpawn;
	}

	void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)
	{
		if(m_ShrapnelManager != null)
			m_ShrapnelManager.ResetAll();

		m_Target = null;
		m_SphereCollider.enabled = true;
		
		m_WarningBeepsRemaining = m_WarningBeeps;
	}

	void m_SpriteBase_OnSpriteDetonate (SpriteBase sender)
	{
		m_Target = null;
		// Cancels any pending Audio_PlayBeep, so a mine that is detonated during its countdown
		// does not set off its blast later.
		CancelInvoke();
	}

	void Start ()
	{

	}

	float GetDistanceFromTarget(Transform target)
	{
		// Distance is measured in the xy plane only, so differences in z are ignored.
		return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y), new Vector2(target.position.x, target.position.y));
	}

	void OnTriggerEnter(Collider collider)
	{
		if(m_SpriteBase.m_ColliderEnabled && m_SpriteBase.m_HasEnteredScreen)
		{
			SpriteBase colliderSpriteBase = collider.gameObject.GetComponent<SpriteBase>();
			if(colliderSpriteBase != null)
			{
				if(colliderSpriteBase.m_LayerName == "Player")
				{
					TripProximity(colliderSpriteBase);
				}
			}
		}
	}

	public void TripProximity(SpriteBase colliderSpriteBase)
	{
		switch(m_ProximityAction)
		{
			case ProximityAction.Explode:
				m_SphereCollider.enabled = false;
				// Starts the countdown. With the defaults of 2 beeps and 1 second, beeps play at 1
				// s and 2 s, and the blast happens at 3 s.
				Invoke("Audio_PlayBeep", m_SecondsPerBeep);
				break;
			case ProximityAction.Seek:
				m_SphereCollider.enabled = false;
				m_Target = colliderSpriteBase;
				// Gives an initial heading straight at the target. Update then takes over the
				// steering.
				m_Projectile.m_SpriteBase.SetDirection((m_Target.m_Transform.position - m_Projectile.m_SpriteBase.m_Transform.position).normalized * m_SeekSpeed);
				break;
			case ProximityAction.ShrapnelBurst:
				m_SphereCollider.enabled = false;
				// The shrapnel ring is aimed from the mine toward the player that tripped it.
				DetonateBurst((colliderSpriteBase.m_Transform.position - m_Projectile.m_SpriteBase.m_Transform.position).normalized);
				break;
		}
	}

	void Update ()
	{
		if(m_Target != null)
		{
			// Re-aims each frame from the current direction, limited by m_TurnToFaceSpeed, and
			// scales the result to m_SeekSpeed.
			m_Projectile.m_SpriteBase.SetDirection(SharedCode.SeekDirectionForVelocityAndTurnSpeed(m_Projectile.m_SpriteBase.Direction, m_Target.m_Transform.position, m_Projectile.m_SpriteBase.m_Transform.position, m_TurnToFaceSpeed) * m_SeekSpeed);
		}
	}

	void Audio_PlayBeep()
	{
		if(m_WarningBeepsRemaining > 0)
		{
			if(m_Audio_Beep != null && SharedCode.GameOptions.mSoundOn)
			{
				AudioSource.PlayClipAtPoint(m_Audio_Beep, transform.position, SharedCode.GameOptions.SoundVolume);
			}
			// Every beep re-schedules this method until the count reaches 0; the next call
			// detonates instead of beeping.
			m_WarningBeepsRemaining--;
			Invoke("Audio_PlayBeep", m_SecondsPerBeep);
		}
		else
		{
			DetonateProximity();
		}
	}

	void DetonateProximity()
	{
		if(SpriteBase.mAllSprites != null)
		{
			for(int i = 0; i < SpriteBase.mAllSprites.Length; i++)
			{
				// Damages only sprites that have entered the screen and are in use, excluding this
				// mine by identity, excluding pickups, and only within m_BlastRadius in the xy
				// plane. A sprite is detonated only when ApplyDamage returns true.
				if(SpriteBase.mAllSprites[i].m_HasEnteredScreen 
				   && !SpriteBase.mAllSprites[i].m_Available 
				   && SpriteBase.mAllSprites[i].m_Identity != m_SpriteBase.m_Identity 
				   && SpriteBase.mAllSprites[i].m_LayerName != "Pickup" 
				   && GetDistanceFromTarget(SpriteBase.mAllSprites[i].m_Transform) <= m_BlastRadius)
				{
					if(SpriteBase.mAllSprites[i].ApplyDamage(m_SpriteBase.m_Damage, null, false))
					{
						SpriteBase.mAllSprites[i].Detonate();
					}
				}
			}
		}
		m_Projectile.Detonate();
	}

	void DetonateBurst(Vector3 initialVelocity)
	{
		if(m_ShrapnelManager != null)
		{
			// Sends all shrapnel projectiles in a 360° spread at the shrapnel manager's own speed,
			// with the initial direction giving the heading.
			m_ShrapnelManager.SpawnSpread(initialVelocity.normalized*m_ShrapnelManager.m_Velocity.magnitude, 360.0f, m_ShrapnelManager.m_TotalWeapons);
		}
		m_Projectile.Detonate();
	}
}
