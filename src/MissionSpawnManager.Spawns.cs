using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawn tables and state of MissionSpawnManager. Each mission gets its table in Awake:
/// henchmen battles play two spans of waves, each ending in a checkpoint step (the first gives
/// the checkpoint, the second ends the mission); sequences send a short looping list of
/// escorts while the final sequence runs; boss battles spawn no waves. Enemy types come in by
/// mission order: Mission1 meets the first EnemyType, Mission48 the last, each mission the
/// type at its share of the list and the two before it.
/// </summary>
public partial class MissionSpawnManager : MonoBehaviour
{
	public static MissionSpawnManager mSelf;
	public static MissionMap.Missions mCurrentMission = MissionMap.Missions.Mission1;
	
	/// <summary>
	/// The planets the base missions visit, six missions each; deep space follows Neptune.
	/// </summary>
	public static class MissionOrderType
	{
		public const MissionMap.Missions mars_1 = MissionMap.Missions.Mission1;
		public const MissionMap.Missions europa_6 = MissionMap.Missions.Mission12;
		public const MissionMap.Missions saturn_6 = MissionMap.Missions.Mission18;
		public const MissionMap.Missions uranus_6 = MissionMap.Missions.Mission24;
		public const MissionMap.Missions neptune_6 = MissionMap.Missions.Mission30;
	}
	
	// prefab per enemy type / ship group, replaced by an instance when a table needs it
	public EnemyManager[] m_EnemyManagers;
	public EnemyShipGroupManager[] m_EnemyShipGroupManagers;
	
	[HideInInspector]
	public bool[] m_InitializedEnemyManagers;
	[HideInInspector]
	public bool[] m_InitializedEnemyShipGroupManagers;
	
	[HideInInspector]
	public SpawnTrigger[] m_SpawnTriggers;
	[HideInInspector]
	public SpawnTrigger m_CurrentSpawnTrigger;
	[HideInInspector]
	public bool m_CheckpointTriggered;
	
	// expected mission duration in seconds (time stars) and enemies in the table (kill stars)
	[HideInInspector]
	public float m_TimeRequirement;
	[HideInInspector]
	public int m_TotalEnemies;
	
	private const float mBossTimeRequirement = 120f;
	
	void Awake()
	{
		mSelf = this;
		
		m_SpawnTriggers = GetSpawnTriggersForMission(mCurrentMission);
		
		m_InitializedEnemyManagers = new bool[(int)EnemyType.Length];
		m_InitializedEnemyShipGroupManagers = new bool[(int)ShipGroupType.Length];
		
		m_TotalEnemies = 0;
		m_TimeRequirement = (m_SpawnTriggers.Length > 0) ? 3f : mBossTimeRequirement;
		for(int i = 0; i < m_SpawnTriggers.Length; i++)
		{
			SpawnTrigger trigger = m_SpawnTriggers[i];
			m_TimeRequirement += trigger.m_SpawnDelay;
			
			if(trigger.m_TriggerType != TriggerType.ShipGroup && trigger.m_TriggerType != TriggerType.Pause)
			{
				m_TotalEnemies += trigger.m_UnitsToSpawn;
				m_TimeRequirement += trigger.m_UnitsToSpawn * trigger.UnitExpectedDuration;
			}
		}
		
		CreateEnemies();
		CreateEnemyShipGroups();
	}
	
	/// <summary>
	/// The enemy type a mission brings in, stepsBack types before its newest one.
	/// </summary>
	private static EnemyType GetEnemyType(MissionMap.Missions mission, int stepsBack)
	{
		int newest = (int)mission * ((int)EnemyType.Length - 1) / (int)MissionMap.Missions.Mission48;
		return (EnemyType)Mathf.Clamp(newest - stepsBack, 0, (int)EnemyType.Length - 1);
	}
	
	private static SpawnTrigger[] GetSpawnTriggersForMission(MissionMap.Missions mission)
	{
		List<SpawnTrigger> triggers = new List<SpawnTrigger>();
		// one more unit a step every eight missions
		int units = 3 + (int)mission / 8;
		
		switch(GetMissionType(mission))
		{
		case MissionType.HenchmenBattle:
			// first span, ending in the checkpoint
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 2), TriggerType.Sequential, units));
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 1), TriggerType.Simultaneous, units, 2f));
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 0), TriggerType.Sequential, units));
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 1), TriggerType.Sequential, units, 0f, true));
			
			// second span, ending the mission
			triggers.Add(new SpawnTrigger(EnemyType.Length, TriggerType.Pause, 0, 3f));
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 0), TriggerType.Simultaneous, units, 2f));
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 2), TriggerType.Sequential, units));
			if(mission > MissionOrderType.neptune_6)
			{
				triggers.Add(new SpawnTrigger(ShipGroupType.LightningBridgers, 2f));
			}
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 0), TriggerType.Sequential, units + 1, 0f, true));
			break;
			
		case MissionType.Sequence:
			// escorts while the final sequence runs; the list replays until the pattern is done
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 1), TriggerType.Simultaneous, 2, 4f));
			triggers.Add(new SpawnTrigger(GetEnemyType(mission, 0), TriggerType.Sequential, 2, 6f));
			break;
			
		case MissionType.BossBattle:
			// the boss manager does the fighting
			break;
		}
		
		return triggers.ToArray();
	}
	
	/// <summary>
	/// Shuffles the enemy steps inside each span (the steps up to and including a checkpoint
	/// step), so a replay meets the waves in another order; checkpoint and pause steps keep
	/// their places.
	/// </summary>
	public static void SortSpanTriggers(ref SpawnTrigger[] triggers)
	{
		List<int> movable = new List<int>();
		
		for(int i = 0; i <= triggers.Length; i++)
		{
			if(i == triggers.Length || triggers[i].m_EndCheckpoint)
			{
				for(int n = movable.Count - 1; n > 0; n--)
				{
					int k = UnityEngine.Random.Range(0, n + 1);
					SpawnTrigger swap = triggers[movable[n]];
					triggers[movable[n]] = triggers[movable[k]];
					triggers[movable[k]] = swap;
				}
				movable.Clear();
			}
			else if(triggers[i].m_TriggerType != TriggerType.Pause)
			{
				movable.Add(i);
			}
		}
	}
}
