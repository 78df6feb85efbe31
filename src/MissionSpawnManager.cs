/*
 * Runs a mission's enemy spawn schedule. An ordered array of SpawnTrigger entries is walked one
 * entry per step by UpdateSpawn, and the index, wait and last-spawn time live in
 * LevelManager.mSceneInfo. Initialize, called from Start, rewinds the index, delays the first step
 * and reorders or retimes the array for some mission kinds. CreateEnemies and
 * CreateEnemyShipGroups swap each needed manager prefab for one live instance, indexed by the enum
 * value of its type. Sequential, ShipGroup and end-checkpoint triggers can hold the schedule until
 * every live enemy manager reports all ships available.
 */
using UnityEngine;
using System;

public partial class MissionSpawnManager : MonoBehaviour
{
	/// <summary>
	/// Says how UpdateSpawn carries out a trigger. Sequential and ShipGroup hold the next trigger
	/// while any initialized enemy manager still has ships out, and Simultaneous does not hold.
	/// Pause spawns nothing and only restarts the wait timer, so its delay acts as a plain gap.
	/// </summary>
	public enum TriggerType
	{
		Sequential,
		Simultaneous,
		ShipGroup,
		Pause
	}

	/// <summary>
	/// Values index m_EnemyShipGroupManagers and m_InitializedEnemyShipGroupManagers. Length is the
	/// count and also marks enemy triggers as having no ship group.
	/// </summary>
	public enum ShipGroupType
	{
		LightningBridgers,
		Length
	}

	public enum MissionType
	{
		HenchmenBattle,
		Sequence,
		BossBattle
	}

	/// <summary>
	/// Each value indexes m_EnemyManagers and m_InitializedEnemyManagers, so inserting a value
	/// shifts the slot of every later type. Length is the count and marks ship group triggers as
	/// having no enemy type.
	/// </summary>
	public enum EnemyType
	{
		SnakeDrone_Unarmed,
		BreakAwaySnakeDrone_Unarmed,
		MinerDrone,
		SpiralDrone,
		SeekerDrone_Unarmed,
		PurpleSaucer,
		KamikazeSeeker_Unarmed,
		CyclingMiner,
		BlueSeeker,
		MagnetMiner,
		SnakeSeekerSpreads,
		CyclingMagnetMiner,
		LaserSpiral,
		HomingGlider,
		CyclingLaserBurstMiner,
		KamikazeBurstSeeker,
		LaserSeeker,
		SeekerMineMiner,
		GreenSatellite,
		SwoopingRepeater,
		WaypointCrateDropper,

		/*B*/	WaypointSpiral_GreenBullet,
		KamikazeSeeker_ChildSpawner,
		BreakAwaySnakeDrone_GreenSpreadBullet,
		
		/*C*/	SpiralDrone_PlasmaPulse,
		Cycling_PlasmaSpread,
		WaypointSpiralDrone_PhotonLaserAlternator,
		SeekerDrone_PhotonLaser,
		WaypointStrafer_PhotonLaserAlternator,
		SeekerTurret_PhotonLaser,
		WaypointStrafer_PhotonLaser,
		WaypointSpiralDrone_SpreadHoming,
		SideSwitcher_PlasmaAlternator,
		WaypointStrafer_PlasmaSpreadHoming,
		WaypointPerimeterNavigatorTurret_PhotonLasers_Outside,
		WaypointPerimeterNavigatorTurret_PhotonLasers_Inside,
		Cycling_PlasmaSpreadHoming,
		Cycling_DrillChildSpawner,
		Cycling_PhotonLaserAlternator,

		Length
	}
	
	/// <summary>
	/// RightSide spawns through ManualSpawn and RandomSide through ManualSpawnAroundScreen.
	/// </summary>
	public enum SpawnSide
	{
		RightSide,
		RandomSide
	}

	/// <summary>
	/// One step of the schedule. It is either a ship group, with m_EnemyType left at Length, or
	/// m_UnitsToSpawn enemies of one m_EnemyType, with m_ShipGroupType left at Length.
	/// </summary>
	public class SpawnTrigger
	{
		public ShipGroupType m_ShipGroupType;

		public EnemyType m_EnemyType;
		public TriggerType m_TriggerType;
		/// <summary>
		/// The wait after this trigger fires before the next one may fire. GetEnemySpawnTrigger
		/// copies it into m_EnemySpawnWait when this trigger is taken, and UpdateSpawn compares the
		/// last spawn time plus that wait with the scene time. Example: a delay of 2 on trigger A
		/// means trigger B fires about 2 seconds after A.
		/// </summary>
		public float m_SpawnDelay;
		/// <summary>
		/// When set, UpdateSpawn stops the schedule once this trigger is current and all ships are
		/// available, until ResetFlags clears the flag.
		/// </summary>
		public bool m_EndCheckpoint;
		public int m_UnitsToSpawn;
		
		/// <summary>
		/// Ship group trigger. The enemy type is Length, which is not a real enemy slot, and the
		/// unit count is 1.
		/// </summary>
		public SpawnTrigger(ShipGroupType shipGroupType, float spawnDelay)
		{
			m_ShipGroupType = shipGroupType;
			m_TriggerType = MissionSpawnManager.TriggerType.ShipGroup;
			
			m_EnemyType = MissionSpawnManager.EnemyType.Length;
			m_UnitsToSpawn = 1;
			m_SpawnDelay = spawnDelay;
			
			m_EndCheckpoint = false;
		}

		/// <summary>
		/// The enemy constructors default to one unit, no delay and no checkpoint. Each longer
		/// overload fills in one more of these, in that order.
		/// </summary>
		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType)
		{
			m_ShipGroupType = ShipGroupType.Length;
			
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			
			m_UnitsToSpawn = 1;
			m_SpawnDelay = 0f;
			
			m_EndCheckpoint = false;
		}

		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType, int unitsToSpawn)
		{
			m_ShipGroupType = ShipGroupType.Length;
			
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			
			m_UnitsToSpawn = unitsToSpawn;
			m_SpawnDelay = 0f;
			
			m_EndCheckpoint = false;
		}
		
		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType, int unitsToSpawn, float nextSpawn)
		{
			m_ShipGroupType = ShipGroupType.Length;
			
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			
			m_UnitsToSpawn = unitsToSpawn;
			m_SpawnDelay = nextSpawn;
			
			m_EndCheckpoint = false;
		}
		
		public SpawnTrigger(EnemyType enemyType, TriggerType triggerType, int unitsToSpawn, float nextSpawn, bool endCheckpoint)
		{
			m_ShipGroupType = ShipGroupType.Length;
			
			m_EnemyType = enemyType;
			m_TriggerType = triggerType;
			
			m_UnitsToSpawn = unitsToSpawn;
			m_SpawnDelay = nextSpawn;
			
			m_EndCheckpoint = endCheckpoint;
		}

		/// <summary>
		/// Gap value passed as the second argument to ManualSpawn or ManualSpawnAroundScreen, along
		/// with the unit count. Types not listed, such as Length, get 0.25.
		/// </summary>
		public float UnitSpawnGap
		{
			get
			{
				switch(m_EnemyType)
				{
				case EnemyType.SnakeDrone_Unarmed:
					return 0.25f;
				case EnemyType.BreakAwaySnakeDrone_Unarmed:
					return 0.25f;
				case EnemyType.MinerDrone:
					return 1f;
				case EnemyType.SpiralDrone:
					return 1f;
				case EnemyType.SeekerDrone_Unarmed:
					return 0.5f;
				case EnemyType.PurpleSaucer:
					return 0.5f;
				case EnemyType.KamikazeSeeker_Unarmed:
					return 0.25f;
				case EnemyType.CyclingMiner:
					return 0.5f;
				case EnemyType.BlueSeeker:
					return 0.25f;
				case EnemyType.MagnetMiner:
					return 0.25f;
				case EnemyType.SnakeSeekerSpreads:
					return 0.25f;
				case EnemyType.CyclingMagnetMiner:
					return 0.5f;
				case EnemyType.LaserSpiral:
					return 2.0f;
				case EnemyType.HomingGlider:
					return 0.25f;
				case EnemyType.CyclingLaserBurstMiner:
					return 0.5f;
				case EnemyType.KamikazeBurstSeeker:
					return 0.25f;
				case EnemyType.LaserSeeker:
					return 2.0f;
				case EnemyType.SeekerMineMiner:
					return 0.5f;
				case EnemyType.GreenSatellite:
					return 1.5f;
				case EnemyType.SwoopingRepeater:
					return 2.0f;
				case EnemyType.WaypointCrateDropper:
					return 2f;
				case EnemyType.WaypointSpiral_GreenBullet:
					return 1.5f;
				case EnemyType.KamikazeSeeker_ChildSpawner:
					return 0.5f;
				case EnemyType.BreakAwaySnakeDrone_GreenSpreadBullet:
					return 0.5f;
				case EnemyType.SpiralDrone_PlasmaPulse:
					return 0.25f;
				case EnemyType.Cycling_PlasmaSpread:
					return 0.25f;
				case EnemyType.WaypointSpiralDrone_PhotonLaserAlternator:
					return 1.5f;
				case EnemyType.SeekerDrone_PhotonLaser:
					return 0.25f;
				case EnemyType.WaypointStrafer_PhotonLaserAlternator:
					return 0.25f;
				case EnemyType.SeekerTurret_PhotonLaser:
					return 0.25f;
				case EnemyType.WaypointStrafer_PhotonLaser:
					return 1.5f;
				case EnemyType.WaypointSpiralDrone_SpreadHoming:
					return 1f;
				case EnemyType.SideSwitcher_PlasmaAlternator:
					return 0.25f;
				case EnemyType.WaypointStrafer_PlasmaSpreadHoming:
					return 1.5f;
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside:
					return 1.5f;
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside:
					return 1.5f;
				case EnemyType.Cycling_PlasmaSpreadHoming:
					return 0.5f;
				case EnemyType.Cycling_DrillChildSpawner:
					return 0.5f;
				case EnemyType.Cycling_PhotonLaserAlternator:
					return 0.5f;

				default:
					return 0.25f;
				}
			}
		}

		/// <summary>
		/// Per-type duration value; types not listed fall back to 3.
		/// </summary>
		public float UnitExpectedDuration
		{
			get
			{
				switch(m_EnemyType)
				{
				case EnemyType.SnakeDrone_Unarmed:
					return 3f;
				case EnemyType.BreakAwaySnakeDrone_Unarmed:
					return 4f;
				case EnemyType.MinerDrone:
					return 5f;
				case EnemyType.SpiralDrone:
					return 4f;
				case EnemyType.SeekerDrone_Unarmed:
					return 5f;
				case EnemyType.PurpleSaucer:
					return 4f;
				case EnemyType.KamikazeSeeker_Unarmed:
					return 3f;
				case EnemyType.CyclingMiner:
					return 6f;
				case EnemyType.BlueSeeker:
					return 5f;
				case EnemyType.MagnetMiner:
					return 5f;
				case EnemyType.SnakeSeekerSpreads:
					return 5f;
				case EnemyType.CyclingMagnetMiner:
					return 7f;
				case EnemyType.LaserSpiral:
					return 6f;
				case EnemyType.HomingGlider:
					return 5f;
				case EnemyType.CyclingLaserBurstMiner:
					return 7f;
				case EnemyType.KamikazeBurstSeeker:
					return 6f;
				case EnemyType.LaserSeeker:
					return 6f;
				case EnemyType.SeekerMineMiner:
					return 7f;
				case EnemyType.GreenSatellite:
					return 6f;
				case EnemyType.SwoopingRepeater:
					return 5f;
				case EnemyType.WaypointCrateDropper:
					return 2f;
				case EnemyType.WaypointSpiral_GreenBullet:
					return 4f;
				case EnemyType.KamikazeSeeker_ChildSpawner:
					return 3f;
				case EnemyType.BreakAwaySnakeDrone_GreenSpreadBullet:
					return 2f;
				case EnemyType.SpiralDrone_PlasmaPulse:
					return 2f;
				case EnemyType.SeekerDrone_PhotonLaser:
					return 5f;
				case EnemyType.SeekerTurret_PhotonLaser:
					return 5f;
				case EnemyType.SideSwitcher_PlasmaAlternator:
					return 5f;
				case EnemyType.WaypointStrafer_PhotonLaser:
					return 5f;
				case EnemyType.WaypointSpiralDrone_SpreadHoming:
					return 5f;
				case EnemyType.WaypointStrafer_PhotonLaserAlternator:
					return 5f;
				case EnemyType.WaypointStrafer_PlasmaSpreadHoming:
					return 5f;
				case EnemyType.WaypointSpiralDrone_PhotonLaserAlternator:
					return 5f;
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside:
					return 5f;
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside:
					return 5f;
				case EnemyType.Cycling_PlasmaSpread:
					return 5f;
				case EnemyType.Cycling_PlasmaSpreadHoming:
					return 5f;
				case EnemyType.Cycling_DrillChildSpawner:
					return 3f;
				case EnemyType.Cycling_PhotonLaserAlternator:
					return 5f;
					
				default:
					return 3f;
				}
			}
		}
		
		/// <summary>
		/// The listed types come in through ManualSpawnAroundScreen. Every other type maps to
		/// RightSide, including Length on ship group triggers.
		/// </summary>
		public SpawnSide Side
		{
			get
			{
				switch(m_EnemyType)
				{
				case EnemyType.MinerDrone:
				case EnemyType.KamikazeSeeker_Unarmed:
				case EnemyType.BlueSeeker:
				case EnemyType.MagnetMiner:
				case EnemyType.HomingGlider:
				case EnemyType.KamikazeBurstSeeker:
				case EnemyType.LaserSeeker:
				case EnemyType.SeekerMineMiner:
				case EnemyType.SwoopingRepeater:
				case EnemyType.WaypointCrateDropper:
				case EnemyType.KamikazeSeeker_ChildSpawner:
				case EnemyType.WaypointSpiralDrone_PhotonLaserAlternator:
				case EnemyType.SeekerDrone_PhotonLaser:
				case EnemyType.WaypointStrafer_PhotonLaserAlternator:
				case EnemyType.SeekerTurret_PhotonLaser:
				case EnemyType.WaypointSpiralDrone_SpreadHoming:
				case EnemyType.SideSwitcher_PlasmaAlternator:
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside:
				case EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside:
					return SpawnSide.RandomSide;
				default:
					return SpawnSide.RightSide;
				}
			}
		}
	}
	
	public static MissionType CurrentMissionType
	{
		get
		{
			return GetMissionType(mCurrentMission);
		}
	}
	
	/// <summary>
	/// Every sixth mission from Mission3 (3, 9 … 45) is a Sequence, and every sixth from Mission6
	/// (6, 12 … 48) is a BossBattle. Any other mission is a HenchmenBattle.
	/// </summary>
	public static MissionType GetMissionType(MissionMap.Missions mission)
	{
		switch(mission)
		{
		case MissionMap.Missions.Mission3:
		case MissionMap.Missions.Mission9:
		case MissionMap.Missions.Mission15:
		case MissionMap.Missions.Mission21:
		case MissionMap.Missions.Mission27:
		case MissionMap.Missions.Mission33:
		case MissionMap.Missions.Mission39:
		case MissionMap.Missions.Mission45:
			
			return MissionType.Sequence;
			
		case MissionMap.Missions.Mission6:
		case MissionMap.Missions.Mission12:
		case MissionMap.Missions.Mission18:
		case MissionMap.Missions.Mission24:
		case MissionMap.Missions.Mission30:
		case MissionMap.Missions.Mission36:
		case MissionMap.Missions.Mission42:
		case MissionMap.Missions.Mission48:
			
			return MissionType.BossBattle;
			
		default:
			
			return MissionType.HenchmenBattle;
			
		}
	}

	/// <summary>
	/// Instantiates one enemy manager per enemy type the triggers use, skipping ShipGroup and Pause
	/// triggers. The instance overwrites the prefab in m_EnemyManagers, and the matching flag stops
	/// a later trigger of the same type from cloning it again, so all triggers of a type share one
	/// manager. Slots holding null stay uninitialized. In the editor it also sums points per enemy
	/// times unit count over the triggers and logs that total with m_TimeRequirement.
	/// </summary>
	private void CreateEnemies()
	{
		int totalPoints = 0;

		// create all required enemy managers
		if(m_EnemyManagers.Length > 0)
		{
			for (int i = 0; i < m_SpawnTriggers.Length; i++)
			{
				if(m_SpawnTriggers[i].m_TriggerType != TriggerType.ShipGroup && m_SpawnTriggers[i].m_TriggerType != TriggerType.Pause)
				{
					if(!m_InitializedEnemyManagers[(int)m_SpawnTriggers[i].m_EnemyType])
					{
						if(m_EnemyManagers[(int)m_SpawnTriggers[i].m_EnemyType] != null)
						{
							m_EnemyManagers[(int)m_SpawnTriggers[i].m_EnemyType] = (EnemyManager)Instantiate(m_EnemyManagers[(int)m_SpawnTriggers[i].m_EnemyType]);

							m_InitializedEnemyManagers[(int)m_SpawnTriggers[i].m_EnemyType] = true;
						}
					}

					if(Application.isEditor)
					{
						totalPoints += m_EnemyManagers[(int)m_SpawnTriggers[i].m_EnemyType].CalculatedPointsPerEnemy * m_SpawnTriggers[i].m_UnitsToSpawn;
					}
				}
			}
		}

		if(Application.isEditor)
		{
			Debug.Log("m_TimeRequirement=" + m_TimeRequirement);
			Debug.Log("totalPoints=" + totalPoints);
		}
	}

	/// <summary>
	/// Same scheme for ship group managers: the first ShipGroup trigger of each group type swaps
	/// the prefab in m_EnemyShipGroupManagers for an instance and sets its flag.
	/// </summary>
	private void CreateEnemyShipGroups()
	{
		// create all required enemy ship group managers
		for (int i = 0; i < m_SpawnTriggers.Length; i++)
		{
			if(m_SpawnTriggers[i].m_TriggerType == TriggerType.ShipGroup)
			{
				if(!m_InitializedEnemyShipGroupManagers[(int)m_SpawnTriggers[i].m_ShipGroupType])
				{
					m_EnemyShipGroupManagers[(int)m_SpawnTriggers[i].m_ShipGroupType] = (EnemyShipGroupManager)Instantiate(m_EnemyShipGroupManagers[(int)m_SpawnTriggers[i].m_ShipGroupType]);
					
					m_InitializedEnemyShipGroupManagers[(int)m_SpawnTriggers[i].m_ShipGroupType] = true;
				}
			}
		}
	}

	public void Initialize()
	{
		// Rewinding the index restarts the schedule at the first trigger. Setting the last-spawn
		// time three seconds ahead means the first trigger fires no sooner than three seconds,
		// plus the current m_EnemySpawnWait, from now.
		LevelManager.mSceneInfo.m_EnemySpawnIndex = 0;
		LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time + 3f;

		m_CurrentSpawnTrigger = null;
		m_CheckpointTriggered = false;

		if(CurrentMissionType == MissionType.HenchmenBattle)
		{
			// Only henchmen battles have their triggers reordered; Sequence and BossBattle
			// missions keep the array order.
			SortSpanTriggers(ref m_SpawnTriggers);
		}

		if(EnvironmentList.IsPatternMission(mCurrentMission))
		{
			// This is the int overload, so the wait after the first trigger is a whole number from
			// 5 to 59. The array must hold at least one trigger here.
			m_SpawnTriggers[0].m_SpawnDelay = UnityEngine.Random.Range(5, 60);
		}
	}

	/// <summary>
	/// Clears the hold and checkpoint state without moving the spawn index, so a stopped schedule
	/// resumes at the trigger after the checkpoint.
	/// </summary>
	public void ResetFlags()
	{
		m_CurrentSpawnTrigger = null;
		m_CheckpointTriggered = false;
	}
	
	/// <summary>
	/// Returns the trigger at the current index and loads its delay as the next wait, leaving the
	/// index for the caller to advance. Past the end it rewinds the index to 0 and returns false.
	/// The last-spawn time is left alone, so the next call fetches trigger 0 and the schedule
	/// loops. Example: with 3 triggers, index 3 gives false and index 0, and the following update
	/// gets trigger 0.
	/// </summary>
	private bool GetEnemySpawnTrigger(out SpawnTrigger trigger)
	{
		trigger = null;

		if(LevelManager.mSceneInfo.m_EnemySpawnIndex < m_SpawnTriggers.Length)
		{
			LevelManager.mSceneInfo.m_EnemySpawnWait = m_SpawnTriggers[LevelManager.mSceneInfo.m_EnemySpawnIndex].m_SpawnDelay;
			trigger = m_SpawnTriggers[LevelManager.mSceneInfo.m_EnemySpawnIndex];
			return true;
		}

		LevelManager.mSceneInfo.m_EnemySpawnIndex = 0;
		return false;
	}

	/// <summary>
	/// Example: a difficulty whose enum value is 2 gives 3.
	/// </summary>
	public static float DifficultyMultiplier
	{
		get
		{
			return 1 + (int)SaveSlots.mCurrentDifficulty;
		}
	}

	/// <summary>
	/// Checks only managers that CreateEnemies instantiated; with none instantiated it returns
	/// true.
	/// </summary>
	private bool AreAllShipsAvailable
	{
		get
		{
			for (int i = 0; i < m_EnemyManagers.Length; i++)
			{
				if(m_InitializedEnemyManagers[i])
				{
					if(!m_EnemyManagers[i].AreAllShipsAvailable())
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	void Start()
	{
		Initialize();
	}

	/// <summary>
	/// Advances the schedule by at most one trigger per call.
	/// </summary>
	public void UpdateSpawn()
	{
		if(m_CurrentSpawnTrigger != null)
		{
			// While the checkpoint is reached, or a Sequential or ShipGroup trigger still has
			// ships out, each call pushes the last-spawn time to now. The current trigger's delay
			// therefore only starts counting once the hold ends.
			if(m_CheckpointTriggered || ((m_CurrentSpawnTrigger.m_TriggerType == TriggerType.ShipGroup || m_CurrentSpawnTrigger.m_TriggerType == TriggerType.Sequential) && !AreAllShipsAvailable))
			{
				LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
				return;
			}
			else if(m_CurrentSpawnTrigger.m_EndCheckpoint && AreAllShipsAvailable)
			{
				// An end-checkpoint trigger stops the schedule only once every ship is available.
				// A Sequential or ShipGroup one reaches here only after the hold above has ended.
				m_CheckpointTriggered = true;
				return;
			}
		}
		
		if(LevelManager.mSceneInfo.m_EnemyLastSpawn + LevelManager.mSceneInfo.m_EnemySpawnWait <= LevelManager.mSceneInfo.m_Time)
		{
			SpawnTrigger operation;
			
			if(GetEnemySpawnTrigger(out operation))
			{
				// Advanced before the trigger runs, so the next call fetches the following
				// trigger, and a schedule resumed by ResetFlags after a checkpoint moves past it.
				LevelManager.mSceneInfo.m_EnemySpawnIndex++;

				switch(operation.m_TriggerType)
				{
				case TriggerType.ShipGroup:
					m_EnemyShipGroupManagers[(int)operation.m_ShipGroupType].ManualSpawn();
					LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
					break;

				case TriggerType.Pause:
					LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
					break;
					
				default:
					
					int successfulSpawns = 0;

					// The per-type side table picks the spawn call; both calls return how many
					// units actually spawned.
					switch(operation.Side)
					{
					case SpawnSide.RightSide:
						successfulSpawns = m_EnemyManagers[(int)operation.m_EnemyType].ManualSpawn(operation.m_UnitsToSpawn, operation.UnitSpawnGap);
						break;
						
					case SpawnSide.RandomSide:
						successfulSpawns = m_EnemyManagers[(int)operation.m_EnemyType].ManualSpawnAroundScreen(operation.m_UnitsToSpawn, operation.UnitSpawnGap);
						break;
					}

					// The shortfall between requested and actual spawns is taken off
					// m_EnemiesSpawned, except for WaypointCrateDropper. Example: 5 requested and
					// 3 spawned subtracts 2.
					if(operation.m_EnemyType != EnemyType.WaypointCrateDropper)
					{
						int missedSpawns = operation.m_UnitsToSpawn - successfulSpawns;
						
						if(missedSpawns > 0)
						{
							LevelManager.mSceneInfo.m_EnemiesSpawned -= missedSpawns;
						}
					}
					
					LevelManager.mSceneInfo.m_EnemyLastSpawn = LevelManager.mSceneInfo.m_Time;
					
					break;
				}

				// Recorded last so the next call's hold and checkpoint checks apply to the trigger
				// that just ran. Pause triggers are recorded too and, not being Sequential, never
				// hold.
				m_CurrentSpawnTrigger = operation;
			}
		}
	}
}
