using UnityEngine;

/// <summary>
/// A collectible dropped by kills. It drifts across the screen (pulled toward the ship by the
/// gravity enhancer) until the ship touches it; PlayerShip.ApplyPickup then grants its type.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class Pickup : MonoBehaviour
{
	/// <summary>
	/// Random drops draw values 0 to 13 (SpriteBase.ApplyPoints); Length comes up as one of them and
	/// drops nothing.
	/// </summary>
	public enum PickupType
	{
		GreenCrystal,
		GunsUpgrade,
		Health,
		ExtraLife,
		ArmorShield,
		ReflectionShield,
		InvincibilityShield,
		Nuke,
		GoldShield,
		SpiralBlast,
		GoldBar,
		Turret,
		ItemCrate,
		
		Length
	}
	
	public PickupType m_PickupType;
	public AudioClip m_Audio_Pickup;
	// direction and speed it drifts at (per 1/50 s, like every sprite)
	public Vector3 m_DriftVelocity = new Vector3(-0.03f, 0, 0);
	// speed added toward the ship per point of gravitational pull
	public static float mPullSpeedPerPoint = 0.01f;
	
	[HideInInspector]
	public SpriteBase m_SpriteBase;
	
	void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
	}
	
	void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		m_SpriteBase.SetDirection(m_DriftVelocity);
	}
	
	void Update()
	{
		if(PauseButton.mGamePaused || m_SpriteBase.m_Available || PlayerShip.mSelf == null || PlayerShip.mSelf.m_GravitationalPull <= 0)
		{
			return;
		}
		Vector3 toShip = PlayerShip.mSelf.m_Transform.position - m_SpriteBase.m_Transform.position;
		toShip.z = 0;
		m_SpriteBase.SetDirection(m_DriftVelocity + toShip.normalized * (PlayerShip.mSelf.m_GravitationalPull * mPullSpeedPerPoint));
	}
	
	public void Audio_PlayPickup()
	{
		if(m_Audio_Pickup != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_Audio_Pickup, m_SpriteBase.m_Transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
}
