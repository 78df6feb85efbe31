using UnityEngine;
using System.Xml;

public static partial class SharedCode
{
	/// <summary>
	/// Per-mission runtime state: the game clock, spawn bookkeeping, score and the statistics the
	/// mission stars are earned from. A mission's stars are kept in the save as
	/// Missions/MissionN with Health_Stars, Time_Stars, Kills_Stars (0-3) and the best values
	/// Health, Time, Kills (as shown in the summary).
	/// </summary>
	public class SceneInfo
	{
		public float m_Time = 0;
		public float m_MissionPlayTime_InSeconds = 0;
		
		public int m_EnemySpawnIndex = 0;
		public float m_EnemyLastSpawn = 0;
		public float m_EnemySpawnWait = 0;
		
		public int m_EnemiesSpawned = 0;
		public int m_EnemiesKilled = 0;
		public int m_EnemiesMissed = 0;
		public int m_ShotsFired = 0;
		public int m_PickupsCollected = 0;
		public int m_MissionTotalDamage = 0;
		public int m_Score = 0;
		
		public float m_TimeRequirement = 0;
		public int m_PointRequirement = 0;
		
		public SceneInfo()
		{
		}
		
		public void CopyTo(ref SceneInfo target)
		{
			target = (SceneInfo)MemberwiseClone();
		}
		
		/// <summary>
		/// timeRequirementBase is the mission's expected duration in seconds, timeRequirement its
		/// multiplier (2 for sequences); pointRequirement is the ship damage allowed for three stars.
		/// </summary>
		public void SetRequirements(float timeRequirementBase, int timeRequirement, int pointRequirement)
		{
			m_TimeRequirement = timeRequirementBase * timeRequirement;
			m_PointRequirement = pointRequirement;
		}
		
		public void IncrementScore(int points)
		{
			m_Score += points;
			
			if(PlayerHUD3D.mSelf != null)
			{
				PlayerHUD3D.SetScoreText();
				PlayerHUD3D.ShowScoreIncrease(points);
			}
		}
		
		public string MissionTimeFormatted
		{
			get
			{
				return FormatTime(m_MissionPlayTime_InSeconds);
			}
		}
		
		/// <summary>
		/// Kills as a percentage of the enemies that were spawned, e.g. 3 of 4 gives "75%".
		/// </summary>
		public string PartialKillPercentage
		{
			get
			{
				return KillPercentage + "%";
			}
		}
		
		private int KillPercentage
		{
			get
			{
				if(m_EnemiesSpawned <= 0)
				{
					return 0;
				}
				return Mathf.Clamp(m_EnemiesKilled * 100 / m_EnemiesSpawned, 0, 100);
			}
		}
		
		private static string FormatTime(float seconds)
		{
			int total = (int)seconds;
			return (total / 60) + ":" + (total % 60).ToString("00");
		}
		
		/// <summary>
		/// Henchmen battles earn stars on all three rows, boss battles on Health and Time,
		/// sequences on Health only.
		/// </summary>
		private static bool IsRowUsed(MissionMap.Missions mission, MissionMapStarRow.RowType rowType)
		{
			switch(MissionSpawnManager.GetMissionType(mission))
			{
			case MissionSpawnManager.MissionType.BossBattle:
				return rowType != MissionMapStarRow.RowType.Kills;
			case MissionSpawnManager.MissionType.Sequence:
				return rowType == MissionMapStarRow.RowType.Health;
			default:
				return true;
			}
		}
		
		/// <summary>
		/// The value of this mission for a row, its three goals (goals[0] for three stars, goals[2]
		/// for one star), the stars earned and the stars already recorded in missionNode.
		/// </summary>
		public void GetMissionStatValuesForRowType(MissionMap.Missions mission, MissionMapStarRow.RowType rowType, out string value, out string[] goals, out int starCount, out int existingStars, XmlNode missionNode)
		{
			goals = new string[3];
			starCount = 0;
			
			switch(rowType)
			{
			case MissionMapStarRow.RowType.Health:
				value = m_MissionTotalDamage.ToString();
				for(int i = 0; i < 3; i++)
				{
					int limit = m_PointRequirement * (i + 1);
					goals[i] = "< " + limit;
					if(starCount == 0 && m_MissionTotalDamage < limit)
					{
						starCount = 3 - i;
					}
				}
				break;
				
			case MissionMapStarRow.RowType.Time:
				value = MissionTimeFormatted;
				for(int i = 0; i < 3; i++)
				{
					float limit = m_TimeRequirement * (1f + i * 0.5f);
					goals[i] = "< " + FormatTime(limit);
					if(starCount == 0 && m_MissionPlayTime_InSeconds < limit)
					{
						starCount = 3 - i;
					}
				}
				break;
				
			default:
				value = PartialKillPercentage;
				int[] percentages = { 90, 75, 50 };
				for(int i = 0; i < 3; i++)
				{
					goals[i] = percentages[i] + "%";
					if(starCount == 0 && KillPercentage >= percentages[i])
					{
						starCount = 3 - i;
					}
				}
				break;
			}
			
			if(!IsRowUsed(mission, rowType))
			{
				starCount = 0;
			}
			
			existingStars = GetStars(missionNode, rowType);
		}
		
		private static int GetStars(XmlNode missionNode, MissionMapStarRow.RowType rowType)
		{
			if(missionNode == null || missionNode.Attributes[rowType + "_Stars"] == null)
			{
				return 0;
			}
			return SharedCode.ParseInt(missionNode.Attributes[rowType + "_Stars"].InnerText);
		}
		
		private static XmlNode GetSaveGameNode(string saveGameID)
		{
			string data = SharedCode.Prefs_ReadXml(Profiles.PrefsKey);
			if(string.IsNullOrEmpty(data) || string.IsNullOrEmpty(Profiles.mCurrentProfile))
			{
				return null;
			}
			
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(data);
			
			if(Profiles.GetNodeForProfile(ref doc, Profiles.mCurrentProfile) == null)
			{
				return null;
			}
			return SaveSlots.GetSaveGameNodeForID(ref doc, saveGameID);
		}
		
		/// <summary>
		/// The best recorded value and stars of a mission in the current save game, as the mission
		/// map shows them.
		/// </summary>
		public static void GetMissionStatForRowType(MissionMap.Missions mission, MissionMapStarRow.RowType rowType, out string stat, out int starsEarned)
		{
			XmlNode saveGame = GetSaveGameNode(SaveSlots.mCurrentSaveGameID);
			XmlNode missionNode = (saveGame == null) ? null : saveGame.SelectSingleNode("Missions/" + mission);
			
			starsEarned = GetStars(missionNode, rowType);
			
			string recorded = "--";
			if(missionNode != null && missionNode.Attributes[rowType.ToString()] != null)
			{
				recorded = missionNode.Attributes[rowType.ToString()].InnerText;
			}
			
			switch(rowType)
			{
			case MissionMapStarRow.RowType.Health:
				stat = "Least Damage: " + recorded;
				break;
			case MissionMapStarRow.RowType.Time:
				stat = "Best Time: " + recorded;
				break;
			default:
				stat = "Most Kills: " + recorded;
				break;
			}
		}
		
		public static int GetTotalStarCount(string saveGameID)
		{
			XmlNode saveGame = GetSaveGameNode(saveGameID);
			int total = 0;
			
			if(saveGame != null)
			{
				XmlNode missions = saveGame.SelectSingleNode("Missions");
				if(missions != null)
				{
					foreach(XmlNode mission in missions.ChildNodes)
					{
						for(int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++)
						{
							total += GetStars(mission, (MissionMapStarRow.RowType)i);
						}
					}
				}
			}
			return total;
		}
	}
}
