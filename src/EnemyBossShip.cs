/*
 * Controls a boss ship built from a SpriteBase, optional animation clips, weapon groups and child
 * EnemyShip parts. Awake caches components and clip names, and Start subscribes to each child's
 * detonation. Spawn places the boss and runs SpawnShip now or after a delay; SpawnShip resets
 * animation, waypoints, rotations and children, and makes the boss immune to damage while any
 * child is active. Each child detonation lowers the living count and lifts immunity at zero.
 * Update either feeds a health-scaled speed bonus to the WayPointController or, when there is
 * none, applies the tilt, roll and spin states.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteBase))]

public class EnemyBossShip : MonoBehaviour
{
	public float m_AnimationSpeed = 1.0f;
	public Vector3 m_TiltSpeed = Vector3.zero,
	               m_RollSpeed = Vector3.zero,
	               m_SpinSpeed = Vector3.zero;

	/// <summary>
	/// At full boss health the health-based bonus is zero; it grows linearly to this value as the
	/// reported health percentage falls to zero.
	/// </summary>
	const float totalSpeedIncrease = 0.6f;
	const float totalWaypointSpeedIncrease = 0.04f;

	public enum BossType {
		Boss1,
		Boss2,
		Boss3,
		Boss4,
		Boss5,
		Boss6,
		Boss7,
		Boss8,
	}
	
	public enum TiltState {
		Center,
		Up,
		Down,
		BarrelRollUp,
		BarrelRollDown
	}

	public enum SpinState {
		None,
		Clockwise,
		counterClockwise
	}

	public BossType m_BossType;

	private Animation m_Animation;
	public AnimationClip[] m_AnimationClipSequence;
	private string[] m_ClipNames;
	private int m_CurrentAnimationIndex;
	private int m_TotalClips;
	public bool m_CycleClips;
	/// <summary>
	/// Clip index that NextClip jumps back to after the last clip when m_CycleClips is set.
	/// </summary>
	public int m_CycleIndex;

	[HideInInspector]
	public EnemyShip[] m_EnemyShipChildren;
	Vector3[] m_EnemyShipChildrenInitPositions;
	Quaternion[] m_EnemyShipChildrenInitRotations;

	public ProjectileManager[] m_PrimaryWeapons;
	public ProjectileManager[] m_SecondaryWeapons;
	public EnemyTurretController[] m_TurretWeapons;
	
	private EnemyPrimaryWeaponController m_EnemyPrimaryWeaponController;
	
	public LaserBeam[] m_LaserWeapons;

	[HideInInspector]
	public SpriteBase m_SpriteBase;

	/// <summary>
	/// Accumulated per-frame roll and spin vectors, compared by magnitude against the stop
	/// thresholds in Update.
	/// </summary>
	private Vector3 m_AmountRolled = Vector3.zero,
					m_AmountSpun = Vector3.zero;
	private float m_PausedClipSpeed;

	public Transform m_BossRoot, m_SpinRoot;

	private Quaternion m_InitialRotation,
	                   m_InitialSpinRotation;

	private TiltState m_TiltState;
	private SpinState m_SpinState;

	private float m_TotalSpins;
	
	private Collider m_Collider;
	
	/// <summary>
	/// Children not yet detonated since the last SpawnShip; the boss ignores damage while this is
	/// above zero.
	/// </summary>
	private int m_LivingChildren;

	private float m_SpawnTime;

	[HideInInspector]
	public MeshExplosionSequence m_MeshExplosionSequence;

	WayPointController m_WayPointController;

	Quaternion[] m_RecursiveInitialRotations;


	private bool m_AnimationsPaused = false;

	int m_spawnDelay;

	/// <summary>
	/// Needs m_AnimationClipSequence and m_BossRoot assigned, or the Length and rotation reads
	/// throw. Example: a difficulty multiplier of 2 raises the base animation speed by 0.1.
	/// </summary>
	private void Awake ()
	{
		m_Animation=animation;
		m_TotalClips=m_AnimationClipSequence.Length;
		m_ClipNames=new string[m_TotalClips];
		m_SpriteBase=GetComponent<SpriteBase>();
		m_InitialRotation=m_BossRoot.rotation;
		m_Collider=collider;
		m_EnemyPrimaryWeaponController=GetComponent<EnemyPrimaryWeaponController>();
		m_WayPointController = GetComponent<WayPointController>();
		
		for (int i=0;i<m_TotalClips;i++) m_ClipNames[i]=m_AnimationClipSequence[i].name;
		m_AnimationSpeed += MissionSpawnManager.DifficultyMultiplier * 0.05f;
		ApplyClipSpeed();
		
		m_EnemyShipChildren=GetComponentsInChildren<EnemyShip>();

		if (m_Animation!=null) m_Animation.wrapMode = WrapMode.ClampForever;
		
		m_MeshExplosionSequence = GetComponentInChildren<MeshExplosionSequence>();
		
		// Spin falls back to the boss root, so spinning and tilting then rotate the same
		// transform.
		if (m_SpinRoot==null) m_SpinRoot=m_BossRoot;
		m_InitialSpinRotation=m_SpinRoot.rotation;
		
		m_SpriteBase.OnSpriteDetonate += m_SpriteBase_OnSpriteDetonate;
		
		
	}

	/// <summary>
	/// Runs when the boss itself detonates: it cancels weapon triggers, resets lasers, stops
	/// animation and starts the explosion sequence. It also disables movement and automatic firing,
	/// and clears the tilt and spin states so Update stops rotating.
	/// </summary>
	void m_SpriteBase_OnSpriteDetonate(SpriteBase sender) {

		if (m_PrimaryWeapons != null) {		
			for (int i = 0; i < m_PrimaryWeapons.Length; i ++) {
				m_PrimaryWeapons[i].CancelTriggers ();
			}
		}
		
		if (m_SecondaryWeapons != null) {		
			for (int i = 0; i < m_SecondaryWeapons.Length; i ++) {
				m_SecondaryWeapons [i].CancelTriggers ();
			}
		}
		
		if (m_LaserWeapons != null) {
			for (int i = 0; i < m_LaserWeapons.Length; i ++) {
				m_LaserWeapons [i].Reset ();
			}
		}
		
		if (m_Animation != null) m_Animation.Stop();
		m_MeshExplosionSequence.StartSequence(15);

		if (m_WayPointController != null) m_WayPointController.enabled = false;
		if (m_EnemyPrimaryWeaponController != null) m_EnemyPrimaryWeaponController.enabled = false;
		m_SpinState = SpinState.None;
		m_TiltState = TiltState.Center;
	}

	/// <summary>
	/// Only reached through the subscriptions made in Start, so m_LivingChildren must already have
	/// been set by SpawnShip. For Boss7 and Boss8 the primary weapon controller turns on once the
	/// last child dies, and the waypoint index range changes: Boss7 from 0..16 to 17..40, Boss8
	/// from 0..22 to 0..0. Neither branch checks those components for null.
	/// </summary>
	void m_Child_SpriteBase_OnSpriteDetonate(SpriteBase sender) {
		m_LivingChildren--;
		m_SpriteBase.m_BypassDamage = m_LivingChildren > 0;

		switch(m_BossType) {
		case EnemyBossShip.BossType.Boss7:
			m_EnemyPrimaryWeaponController.enabled = !m_SpriteBase.m_BypassDamage;
			if (m_EnemyPrimaryWeaponController.enabled) {
				m_WayPointController.m_IndexRange.Set(17,40);
			}
			break;
		case EnemyBossShip.BossType.Boss8:
			m_EnemyPrimaryWeaponController.enabled = !m_SpriteBase.m_BypassDamage;
			if (m_EnemyPrimaryWeaponController.enabled) {
				m_WayPointController.m_IndexRange.Set(0,0);
			}
			break;
		default:
			break;
		}
	}

	void ApplyClipSpeed()
	{
		if (m_Animation!=null) {
			foreach (AnimationState anim in m_Animation)
				anim.speed=m_AnimationSpeed;
		}
	}

	/// <summary>
	/// Base speed plus a bonus that grows as the boss manager's health percentage falls. Example:
	/// base 1.0 at a percentage of 0.5 gives 1.0 + (0.6 − 0.3) = 1.3. Without a LevelManager or
	/// BossManager the base speed is used.
	/// </summary>
	float AnimationSpeed
	{
		get {
            return  (LevelManager.mSelf == null || LevelManager.mSelf.m_BossManager == null) ? 
                    m_AnimationSpeed :
                    m_AnimationSpeed + (totalSpeedIncrease - LevelManager.mSelf.m_BossManager.TotalCurrentBossHealthPercentage  * totalSpeedIncrease);
		}
	}

	/// <summary>
	/// Same scaling for waypoint movement. Example: a percentage of 0.25 gives 0.04 − 0.01 = 0.03.
	/// </summary>
	float WaypointAdditionalSpeed
	{
		get {
            return  (LevelManager.mSelf == null || LevelManager.mSelf.m_BossManager == null) ? 
                    0.0f :
                    totalWaypointSpeedIncrease - LevelManager.mSelf.m_BossManager.TotalCurrentBossHealthPercentage  * totalWaypointSpeedIncrease;
		}
	}

	private void LoadClipsFromAnimation()
	{
	}

	/// <summary>
	/// Child subscriptions are made here rather than in Awake because the child array is filled in
	/// Awake. On a prototype level the boss spawns at once at its current position.
	/// </summary>
	private void Start()
	{
		if (m_EnemyShipChildren!=null && m_EnemyShipChildren.Length>0)
		{
			for (int i=0;i<m_EnemyShipChildren.Length;i++)
			{
				m_EnemyShipChildren[i].m_SpriteBase.OnSpriteDetonate += m_Child_SpriteBase_OnSpriteDetonate;
			}
		}

		if (LevelManager.mSelf.m_IsPrototypeLevel) SpawnShip();
	}

	/// <summary>
	/// Records child local poses only on the first call, since the arrays are created only while
	/// null. Later spawns restore these first-spawn poses even if the children moved.
	/// </summary>
	void SaveChildrenLocalInit()
	{
		if (m_EnemyShipChildren!=null && m_EnemyShipChildren.Length>0 && m_EnemyShipChildrenInitPositions==null)
		{
			m_EnemyShipChildrenInitPositions=new Vector3[m_EnemyShipChildren.Length];
			m_EnemyShipChildrenInitRotations=new Quaternion[m_EnemyShipChildren.Length];
			for (int i=0;i<m_EnemyShipChildren.Length;i++)
			{
				m_EnemyShipChildrenInitPositions[i]=m_EnemyShipChildren[i].m_SpriteBase.m_Transform.localPosition;
				m_EnemyShipChildrenInitRotations[i]=m_EnemyShipChildren[i].m_SpriteBase.m_Transform.localRotation;
			}
		}
	}

	/// <summary>
	/// Rotations are applied per frame without frame-time scaling. When a WayPointController
	/// exists, the tilt and spin states are never acted on.
	/// </summary>
	private void Update ()
	{
		if (PauseButton.mGamePaused) return;

		if (m_WayPointController != null)
		{
			m_WayPointController.m_AdditionalMoveSpeed = WaypointAdditionalSpeed;
		} else {
			switch (m_TiltState)
			{
			// Up and Down keep rotating every frame with no limit until another state is set.
			case TiltState.Up:
				m_BossRoot.rotation *= Quaternion.Euler(m_TiltSpeed);
				break;
			case TiltState.Down:
				m_BossRoot.rotation *= Quaternion.Euler(-m_TiltSpeed);
				break;
			case TiltState.BarrelRollUp:
				m_AmountRolled+=m_RollSpeed;
			// The roll ends once the accumulated vector's magnitude reaches 365, then the root
			// snaps back to its initial rotation. Example: a roll speed of (0,0,5) ends after 73
			// frames.
			if (m_AmountRolled.magnitude<365)
			{
				m_BossRoot.rotation *= Quaternion.Euler(m_RollSpeed);
			} else {
				m_BossRoot.rotation=m_InitialRotation;
				m_TiltState=TiltState.Center;
			}
				break;
			case TiltState.BarrelRollDown:
				// Subtracting still grows the magnitude, so the roll down ends at the same 365
				// threshold as the roll up.
				m_AmountRolled-=m_RollSpeed;
			if (m_AmountRolled.magnitude<365)
			{
				m_BossRoot.rotation *= Quaternion.Euler(-m_RollSpeed);
			} else {
				m_BossRoot.rotation=m_InitialRotation;
				m_TiltState=TiltState.Center;
			}
				break;
			case TiltState.Center:
				break;
			}
			switch (m_SpinState)
			{
			case SpinState.Clockwise:
				m_AmountSpun+=m_SpinSpeed;
			// The threshold is 365 times m_TotalSpins. Example: 4 spins at a speed of (0,0,10)
			// stop after 146 frames with a magnitude of 1460.
			if (m_AmountSpun.magnitude<365*m_TotalSpins)
			{
					m_SpinRoot.rotation *= Quaternion.Euler(m_SpinSpeed);
			} else {
					m_SpinRoot.rotation=m_InitialSpinRotation;
				m_SpinState=SpinState.None;
			}
				break;
			case SpinState.counterClockwise:
				// The counterclockwise case also adds to the accumulator; only the applied
				// rotation is negated.
				m_AmountSpun+=m_SpinSpeed;
			if (m_AmountSpun.magnitude<365*m_TotalSpins)
			{
					m_SpinRoot.rotation *= Quaternion.Euler(-m_SpinSpeed);
			} else {
					m_SpinRoot.rotation=m_InitialSpinRotation;
				m_SpinState=SpinState.None;
			}
				break;
			}
		}

	}

	/// <summary>
	/// Returns the boss and its parts to an idle state: it resets weapons, hides the boss health
	/// meter, kills and resets every child, stops animation and resets the waypoints.
	/// </summary>
	public void ResetAll()
	{
		if (m_PrimaryWeapons!=null)
		{
			for (int i=0;i<m_PrimaryWeapons.Length;i++)
			{				
				m_PrimaryWeapons[i].ResetAll();
			}
		}

		if (m_SecondaryWeapons!=null)
		{			
			for (int i=0;i<m_SecondaryWeapons.Length;i++)
			{				
				m_SecondaryWeapons[i].ResetAll();
			}
		}

		if (m_LaserWeapons!=null)
		{			
			for (int i=0;i<m_LaserWeapons.Length;i++)
			{				
				m_LaserWeapons[i].Reset();
			}
		}

		PlayerHUD3D.mSelf.ToggleBossHealthMeter(false);

		if (m_EnemyShipChildren!=null && m_EnemyShipChildren.Length>0)
		{
			for (int i=0;i<m_EnemyShipChildren.Length;i++)
			{
				m_EnemyShipChildren[i].m_SpriteBase.Kill();
				m_EnemyShipChildren[i].ResetAll();
			}
		}

		if (m_Animation!=null) m_Animation.Stop();

		if (m_WayPointController != null) m_WayPointController.Reset();

	}

	private void PlayClip (int index)
	{
		m_CurrentAnimationIndex=index;
		PlayCurrentClip();
	}

	/// <summary>
	/// A clip that is already playing only has its speed refreshed, and is rewound when cycling;
	/// any other clip gets the current health-scaled speed and is cross-faded in. The current index
	/// must be within the clip names.
	/// </summary>
	private void PlayCurrentClip ()
	{
		if (m_Animation!=null && m_ClipNames.Length>0)
		{
			if (m_Animation.IsPlaying(m_ClipNames[m_CurrentAnimationIndex]))
			{
				m_Animation[m_ClipNames[m_CurrentAnimationIndex]].speed=AnimationSpeed;
				if (m_CycleClips)
				{
					m_Animation.Rewind(m_ClipNames[m_CurrentAnimationIndex]);
				}
			}
			else
			{
				m_Animation[m_ClipNames[m_CurrentAnimationIndex]].speed=AnimationSpeed;
				m_Animation.CrossFade(m_ClipNames[m_CurrentAnimationIndex]);
			}
		}
	}

	/// <summary>
	/// Example with 4 clips and m_CycleIndex 1: the sequence runs 0, 1, 2, 3, 1, 2, 3 and so on.
	/// Without cycling the index stays on the last clip, and the call only refreshes its speed.
	/// </summary>
	private void NextClip ()
	{
		if (m_CurrentAnimationIndex<m_TotalClips-1)
		{
			m_CurrentAnimationIndex++;
		}
		else if (m_CycleClips)
		{
			m_CurrentAnimationIndex=m_CycleIndex;
		}
		PlayCurrentClip();
	}
	
	private void PrevClip ()
	{
		if (m_CurrentAnimationIndex>0)
		{
			m_CurrentAnimationIndex--;
		}		
		PlayCurrentClip();
	}

	/// <summary>
	/// The speed is saved only on the first pause, so a repeated pause does not overwrite it with
	/// 0. Only the current clip is paused.
	/// </summary>
	public void PauseAnimation()
	{
		if (m_Animation!=null)
		{
			if (!m_AnimationsPaused)
			{
				if (m_ClipNames.Length>0)
				{
					m_PausedClipSpeed = m_Animation[m_ClipNames[m_CurrentAnimationIndex]].speed;
					m_Animation[m_ClipNames[m_CurrentAnimationIndex]].speed = 0.0f;
				}
			}
			
			m_AnimationsPaused=true;
		}
	}
	
	public void ResumeAnimation()
	{
		if (m_Animation!=null)
		{
			if (m_AnimationsPaused)
			{
				if (m_ClipNames.Length>0)
				{
					m_Animation[m_ClipNames[m_CurrentAnimationIndex]].speed = m_PausedClipSpeed;
				}
			}
			
			m_AnimationsPaused=false;
		}		
	}

	/// <summary>
	/// Fires according to boss type; any type not listed fires nothing. Boss2 staggers each weapon
	/// by 0.15 s per index, so weapon 3 fires at 0.45 s, and Boss3 staggers its lasers by 0.2 s per
	/// index.
	/// </summary>
	private void FirePrimaryWeapons ()
	{
		switch (m_BossType)
		{
		case BossType.Boss1:
			for (int i=0;i<m_PrimaryWeapons.Length;i++)
			{
				m_PrimaryWeapons[i].ManualSpawn();
			}
			break;
		case BossType.Boss2:
			for (int i=0;i<m_PrimaryWeapons.Length;i++)
			{
				m_PrimaryWeapons[i].InvokeSpawn(0.15f*i);
			}
			break;
		case BossType.Boss3:
			for (int i=0;i<m_LaserWeapons.Length;i++)
			{
				m_LaserWeapons[i].InvokeFire(0.2f*i,0.5f);
			}
			break;
		case BossType.Boss4:
			for (int i=0;i<m_PrimaryWeapons.Length;i++)
			{
				m_PrimaryWeapons[i].ManualSpawn();
			}
			break;
		case BossType.Boss5:
			for (int i=0;i<m_PrimaryWeapons.Length;i++)
			{
				m_PrimaryWeapons[i].SpawnSpread(m_PrimaryWeapons[i].m_Velocity,80,5);
			}
			break;
		}
	}
	
	/// <summary>
	/// Boss1 and any type not listed fire nothing; Boss4 uses its laser array here instead of
	/// secondary projectiles.
	/// </summary>
	private void FireSecondaryWeapons ()
	{
		switch (m_BossType)
		{
		case BossType.Boss1:
			break;
		case BossType.Boss2:
			for (int i=0;i<m_SecondaryWeapons.Length;i++)
			{
				m_SecondaryWeapons[i].SpawnSpread(m_SecondaryWeapons[i].m_Velocity,80,3);
			}
			break;
		case BossType.Boss3:
			for (int i=0;i<m_SecondaryWeapons.Length;i++)
			{
				m_SecondaryWeapons[i].SpawnSpread(m_SecondaryWeapons[i].m_Velocity,360,9);
			}
			break;
		case BossType.Boss4:
			for (int i=0;i<m_LaserWeapons.Length;i++)
			{
				m_LaserWeapons[i].InvokeFire(0.2f*i,3f);
			}
			break;
		}
	}
	
	private void TiltUp ()
	{
		m_TiltState=TiltState.Up;
	}
	private void TiltDown ()
	{
		m_TiltState=TiltState.Down;
	}
	private void TiltCenter ()
	{
		m_TiltState=TiltState.Center;
	}
	/// <summary>
	/// Clearing the accumulator lets each roll start counting again from zero.
	/// </summary>
	private void BarrelRollUp ()
	{
		m_TiltState=TiltState.BarrelRollUp;
		m_AmountRolled=Vector3.zero;
	}
	private void BarrelRollDown ()
	{
		m_TiltState=TiltState.BarrelRollDown;
		m_AmountRolled=Vector3.zero;
	}
	/// <summary>
	/// Only Boss5 responds, with four turns; the other types leave the spin state unchanged.
	/// </summary>
	private void StartSpinClockwise ()
	{
		switch (m_BossType)
		{
		case BossType.Boss5:
			m_TotalSpins=4;
			m_AmountSpun=Vector3.zero;
			m_SpinState=SpinState.Clockwise;
			break;
		}
	}
	
	private void StartSpinCounterClockwise ()
	{
		switch (m_BossType)
		{
		case BossType.Boss5:
			m_TotalSpins=4;
			m_AmountSpun=Vector3.zero;
			m_SpinState=SpinState.counterClockwise;
			break;
		}
	}
	
	public void Spawn (Vector3 position)
	{
		Spawn(position, 0f);
	}

	/// <summary>
	/// The sprite is marked unavailable at once, even while the spawn waits. A positive delay
	/// schedules SpawnShip by name through LevelManager; zero or a negative delay spawns
	/// immediately.
	/// </summary>
	public void Spawn (Vector3 position, float spawnDelay)
	{
		m_SpriteBase.m_Available=false;
		transform.position=position;
		if (spawnDelay > 0) LevelManager.mSelf.AddInvoke("SpawnShip", this, spawnDelay);
		else SpawnShip();
	}
	
	/// <summary>
	/// ResumeAnimation runs before PlayClip to clear any leftover pause flag and restore the speed
	/// saved at the pause.
	/// </summary>
	void SpawnShip () {
		if (PlayerHUD3D.mSelf != null) 
			PlayerHUD3D.mSelf.ToggleBossHealthMeter(true);

		if (m_Animation!=null) 
		{			
			m_Animation.Rewind();
			m_Animation.Stop();
			ResumeAnimation();
			PlayClip(0);
		}

		if (m_WayPointController) 
		{
			m_WayPointController.Reset();
			m_WayPointController.enabled = true;
		}

		switch(m_BossType)
		{
		case EnemyBossShip.BossType.Boss7:
			m_WayPointController.m_IndexRange.Set(0,16);
			break;
		case EnemyBossShip.BossType.Boss8:
			m_WayPointController.m_IndexRange.Set(0,22);
			break;
		}

		m_SpriteBase.Spawn();
		m_SpriteBase.m_DelayedKill = 20.0f;

		m_BossRoot.rotation=m_InitialRotation;
		
		m_SpinState=SpinState.None;
		m_TiltState=TiltState.Center;
		
		// Must run before the child loop, which indexes the saved pose arrays.
		SaveChildrenLocalInit();

		//spawn health active children
		if (m_EnemyShipChildren!=null && m_EnemyShipChildren.Length>0)
		{
			for (int i=0;i<m_EnemyShipChildren.Length;i++)
			{
				m_EnemyShipChildren[i].SpawnLocal(m_EnemyShipChildrenInitPositions[i]);
				m_EnemyShipChildren[i].m_SpriteBase.m_Transform.localRotation=m_EnemyShipChildrenInitRotations[i];
			}
		}

		//grant boss immunity until all healthy regions are destroyed
		m_SpriteBase.m_BypassDamage=ActiveChildren>0;

		//set active children count
		m_LivingChildren=ActiveChildren;

		switch(m_BossType)
		{
		case EnemyBossShip.BossType.Boss7:
		case EnemyBossShip.BossType.Boss8:
			m_EnemyPrimaryWeaponController.enabled=false;
			break;
		default:
			if (m_EnemyPrimaryWeaponController != null) m_EnemyPrimaryWeaponController.enabled=true;
			break;
		}
	}

	/// <summary>
	/// Counts the children whose SpriteBase game object is active; a null or empty child array
	/// gives 0.
	/// </summary>
	public int ActiveChildren
	{
		get
		{
			int i=0;
			if (m_EnemyShipChildren!=null && m_EnemyShipChildren.Length>0)
			{
				for (int j=0;j<m_EnemyShipChildren.Length;j++)
				{
					if (m_EnemyShipChildren[j].m_SpriteBase.gameObject.active)
					{
						i++;
					}
				}
			}
			return i;
		}
	}

	/// <summary>
	/// Resets the waypoint path whenever the kill message reaches this component.
	/// </summary>
	void OnKill () {
		if (m_WayPointController != null)
			m_WayPointController.Reset();
	}

	/// <summary>
	/// Cancels any Invoke calls still pending on this component.
	/// </summary>
	void OnDisable() {
		CancelInvoke();
	}
}
