using UnityEngine;

/// <summary>
/// The message box that walks the player through the tutorial mission, step by step. Steps with
/// a Next button move on when it is pressed; the others move on when the player has done what the
/// message asks. The last step leaves the mission, which marks the tutorial as done for the save.
/// </summary>
public class TutorialMessage : MonoBehaviour
{
	public enum TutorialIndex
	{
		Welcome,
		Controls,
		Crates,
		Equip,
		Fire,
		Complete,
	}
	
	public static TutorialMessage mSelf;
	
	public TextMesh m_Caption;
	public Clickable3DObject m_Next;
	/// <summary>
	/// Where the crates appear, relative to the player's ship: ahead of it, so they drift onto it.
	/// </summary>
	public Vector3 m_CrateOffset = new Vector3(6f, 0f, 0f);
	public float m_CrateInterval = 10f;
	
	/// <summary>
	/// Read by PauseButton: the game cannot be paused (or resumed) while set.
	/// </summary>
	[HideInInspector]
	public bool m_DisablePause;
	/// <summary>
	/// Read by InventoryHUD_BG: the menu cannot be closed while set.
	/// </summary>
	[HideInInspector]
	public bool m_DisableDone;
	
	private TutorialIndex m_Index;
	private bool m_CannonHeld;
	private float m_NextCrate;
	
	private static readonly string[] mMessages = new string[]
	{
		"WELCOME PILOT!\nThis short flight shows you how to\nfly, collect and equip your weapons.",
		"Touch and drag to steer your ship.\nYour ship fires on its own.",
		"Fly into the item crates to collect\nthe weapons they carry.",
		"Tap PAUSE and open EQUIP.\nDrag your new cannon and missile\ninto the active weapon set, then DONE.",
		"Your ship now fires the weapons\nof its active set.",
		"TUTORIAL COMPLETE!\nGood luck, pilot.",
	};
	
	void Awake()
	{
		mSelf = this;
		m_Next.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Next_OnMouseUp);
	}
	
	void OnDestroy()
	{
		mSelf = null;
	}
	
	public void Show(TutorialIndex index)
	{
		m_Index = index;
		m_CannonHeld = false;
		m_NextCrate = Time.time + 1f;
		m_Caption.text = mMessages[(int)index];
		
		// Only the equip step lets the player open the menu; it cannot be closed again before the
		// new weapons are equipped.
		m_DisablePause = index != TutorialIndex.Equip;
		m_DisableDone = index == TutorialIndex.Equip;
		
		m_Next.gameObject.SetActive(index != TutorialIndex.Crates && index != TutorialIndex.Equip);
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		m_DisablePause = false;
		m_DisableDone = false;
		gameObject.SetActive(false);
	}
	
	void m_Next_OnMouseUp(object sender, int fingerID)
	{
		if (m_Index == TutorialIndex.Complete)
		{
			Hide();
			LevelManager.ExitMission();
		}
		else
		{
			Show(m_Index + 1);
		}
	}
	
	int ItemsHeld(WeaponButton.WeaponType type)
	{
		return LevelManager.mPlayerInfo.m_WeaponItems[(int)type];
	}
	
	void Update()
	{
		switch (m_Index)
		{
		case TutorialIndex.Crates:
			// PlayerShip grants cannons from a crate until one is held, then missiles. A crate
			// comes a second after the step starts or a cannon is collected, and again every
			// m_CrateInterval seconds while the one flown past is not collected.
			bool cannonHeld = ItemsHeld(WeaponButton.WeaponType.Warhead_Cannon_Standard) > 0;
			if (ItemsHeld(WeaponButton.WeaponType.Warhead_Missile_Standard) > 0)
			{
				Show(TutorialIndex.Equip);
				break;
			}
			if (cannonHeld != m_CannonHeld)
			{
				m_CannonHeld = cannonHeld;
				m_NextCrate = Time.time + 1f;
			}
			if (Time.time >= m_NextCrate)
			{
				PickupManager.ForceSpawnPickup(Pickup.PickupType.ItemCrate, PlayerShip.mSelf.transform.position + m_CrateOffset, 1, 0f);
				m_NextCrate = Time.time + m_CrateInterval;
			}
			break;
		case TutorialIndex.Equip:
			m_DisableDone = ItemsHeld(WeaponButton.WeaponType.Warhead_Cannon_Standard) > 0 ||
				ItemsHeld(WeaponButton.WeaponType.Warhead_Missile_Standard) > 0;
			if (!m_DisableDone && !PauseButton.mGamePaused)
				Show(TutorialIndex.Fire);
			break;
		}
	}
}
