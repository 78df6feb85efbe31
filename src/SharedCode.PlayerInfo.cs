using System;
using System.Xml;
using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// The player data of the save game being played. It is kept under the save's node of the
	/// profiles XML as <PlayerInfo><m_Gold>..</m_Gold>..</PlayerInfo>, next to the mission stars
	/// in <Missions><MissionN Health_Stars Time_Stars Kills_Stars/></Missions>.
	/// </summary>
	public class PlayerInfo
	{
		const string PlayerInfoKey = "PlayerInfo";
		const string MissionsKey = "Missions";

		public int m_Gold = 0;
		public int m_UnappliedGold = 0;
		public int m_AttributePoints = 0;
		public int m_AdditionalHealthBlocks = 0;
		public int m_AdditionalArmorBlocks = 0;
		public int m_AdditionalShieldDuration = 0;
		public int m_AdditionalBarter = 0;
		public int m_AdditionalFortune = 0;
		public int m_AdditionalGunnerDuration = 0;
		public int m_Level = 1;
		public int m_ExperienceThisLevel = 0;
		public int m_ExperienceToNextLevel = 100;
		public int m_ExperienceTotalCurrent = 0;
		public float m_ExperienceMultiplier = 1.5f;
		public int m_Lives;
		public int m_TotalKills = 0;
		public int m_TotalDeaths = 0;
		public float m_TotalPlaytime = 0;
		public int m_TotalMissionsCompleted = 0;
		public int m_HighestMissionCompleted = -1;
		public int m_LastMissionPlayed = 0;
		public WeaponModWindow.WeaponSet m_CurrentWeaponSet;
		public int[] m_WeaponItems = new int[(int)WeaponButton.WeaponType.LastEnum];
		public int[,] m_WeaponModifiers = new int[Enum.GetValues(typeof(WeaponModWindow.WeaponSet)).Length, (int)WeaponButton.WeaponType.LastEnum];

		public PlayerInfo()
		{
			// Lives are given per mission by difficulty: 4 extra on Easy, 2 on Normal, none above.
			switch (SaveSlots.mCurrentDifficulty)
			{
				case SaveSlots.Difficulty.Easy:
					m_Lives = 5;
					break;
				case SaveSlots.Difficulty.Normal:
					m_Lives = 3;
					break;
				default:
					m_Lives = 1;
					break;
			}

			// a new pilot starts with a standard cannon in every weapon set
			for (int i = 0; i < m_WeaponModifiers.GetLength(0); i++)
				m_WeaponModifiers[i, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] = 1;
		}

		/// <summary>
		/// Total experience at which the next rank is reached.
		/// </summary>
		public int TotalExperinceToNextLevel
		{
			get { return m_ExperienceTotalCurrent - m_ExperienceThisLevel + m_ExperienceToNextLevel; }
		}

		public void IncrementGold(int amount)
		{
			m_Gold += amount;
			if (m_Gold < 0)
				m_Gold = 0;
		}

		/// <summary>
		/// Copies the player data onto target; the lifetime totals stay those of target, since
		/// SaveCumulativeStats has already stored them before a checkpoint is restored.
		/// </summary>
		public void CopyTo(ref PlayerInfo target)
		{
			int totalKills = target.m_TotalKills, totalDeaths = target.m_TotalDeaths, totalMissions = target.m_TotalMissionsCompleted;
			float totalPlaytime = target.m_TotalPlaytime;

			PlayerInfo copy = (PlayerInfo)MemberwiseClone();
			copy.m_WeaponItems = (int[])m_WeaponItems.Clone();
			copy.m_WeaponModifiers = (int[,])m_WeaponModifiers.Clone();
			copy.m_TotalKills = totalKills;
			copy.m_TotalDeaths = totalDeaths;
			copy.m_TotalMissionsCompleted = totalMissions;
			copy.m_TotalPlaytime = totalPlaytime;
			target = copy;
		}

		public void Load()
		{
			XmlDocument doc;
			XmlNode saveGame = GetSaveGameNode(out doc);
			if (saveGame == null)
				return;
			XmlNode node = saveGame.SelectSingleNode(PlayerInfoKey);
			if (node == null)
				return;

			m_Gold = ReadInt(node, "m_Gold", m_Gold);
			m_AttributePoints = ReadInt(node, "m_AttributePoints", m_AttributePoints);
			m_AdditionalHealthBlocks = ReadInt(node, "m_AdditionalHealthBlocks", m_AdditionalHealthBlocks);
			m_AdditionalArmorBlocks = ReadInt(node, "m_AdditionalArmorBlocks", m_AdditionalArmorBlocks);
			m_AdditionalShieldDuration = ReadInt(node, "m_AdditionalShieldDuration", m_AdditionalShieldDuration);
			m_AdditionalBarter = ReadInt(node, "m_AdditionalBarter", m_AdditionalBarter);
			m_AdditionalFortune = ReadInt(node, "m_AdditionalFortune", m_AdditionalFortune);
			m_AdditionalGunnerDuration = ReadInt(node, "m_AdditionalGunnerDuration", m_AdditionalGunnerDuration);
			m_Level = ReadInt(node, "m_Level", m_Level);
			m_ExperienceThisLevel = ReadInt(node, "m_ExperienceThisLevel", m_ExperienceThisLevel);
			m_ExperienceToNextLevel = ReadInt(node, "m_ExperienceToNextLevel", m_ExperienceToNextLevel);
			m_ExperienceTotalCurrent = ReadInt(node, "m_ExperienceTotalCurrent", m_ExperienceTotalCurrent);
			m_TotalKills = ReadInt(node, "m_TotalKills", m_TotalKills);
			m_TotalDeaths = ReadInt(node, "m_TotalDeaths", m_TotalDeaths);
			m_TotalMissionsCompleted = ReadInt(node, "m_TotalMissionsCompleted", m_TotalMissionsCompleted);
			m_HighestMissionCompleted = ReadInt(node, "m_HighestMissionCompleted", m_HighestMissionCompleted);
			m_LastMissionPlayed = ReadInt(node, "m_LastMissionPlayed", m_LastMissionPlayed);
			m_CurrentWeaponSet = (WeaponModWindow.WeaponSet)ReadInt(node, "m_CurrentWeaponSet", (int)m_CurrentWeaponSet);
			XmlNode value = node.SelectSingleNode("m_TotalPlaytime");
			if (value != null)
				float.TryParse(value.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m_TotalPlaytime);

			// arrays are kept as comma separated lists, the modifiers set by set
			value = node.SelectSingleNode("m_WeaponItems");
			if (value != null)
			{
				string[] items = value.InnerText.Split(',');
				for (int i = 0; i < items.Length && i < m_WeaponItems.Length; i++)
					m_WeaponItems[i] = ParseInt(items[i]);
			}
			value = node.SelectSingleNode("m_WeaponModifiers");
			if (value != null)
			{
				string[] items = value.InnerText.Split(',');
				int types = m_WeaponModifiers.GetLength(1);
				for (int i = 0; i < items.Length && i < m_WeaponModifiers.Length; i++)
					m_WeaponModifiers[i / types, i % types] = ParseInt(items[i]);
			}
		}

		/// <summary>
		/// Stores everything; after a completed mission its stars are kept too, with the value
		/// shown in the summary, when a row earns more stars than before.
		/// </summary>
		public void Save(bool missionComplete)
		{
			XmlDocument doc;
			XmlNode saveGame = GetSaveGameNode(out doc);
			if (saveGame == null)
				return;
			XmlNode node = GetChild(saveGame, PlayerInfoKey);

			Write(node, "m_Gold", m_Gold.ToString());
			Write(node, "m_AttributePoints", m_AttributePoints.ToString());
			Write(node, "m_AdditionalHealthBlocks", m_AdditionalHealthBlocks.ToString());
			Write(node, "m_AdditionalArmorBlocks", m_AdditionalArmorBlocks.ToString());
			Write(node, "m_AdditionalShieldDuration", m_AdditionalShieldDuration.ToString());
			Write(node, "m_AdditionalBarter", m_AdditionalBarter.ToString());
			Write(node, "m_AdditionalFortune", m_AdditionalFortune.ToString());
			Write(node, "m_AdditionalGunnerDuration", m_AdditionalGunnerDuration.ToString());
			Write(node, "m_Level", m_Level.ToString());
			Write(node, "m_ExperienceThisLevel", m_ExperienceThisLevel.ToString());
			Write(node, "m_ExperienceToNextLevel", m_ExperienceToNextLevel.ToString());
			Write(node, "m_ExperienceTotalCurrent", m_ExperienceTotalCurrent.ToString());
			Write(node, "m_HighestMissionCompleted", m_HighestMissionCompleted.ToString());
			Write(node, "m_LastMissionPlayed", m_LastMissionPlayed.ToString());
			Write(node, "m_CurrentWeaponSet", ((int)m_CurrentWeaponSet).ToString());

			string[] items = new string[m_WeaponItems.Length];
			for (int i = 0; i < items.Length; i++)
				items[i] = m_WeaponItems[i].ToString();
			Write(node, "m_WeaponItems", string.Join(",", items));
			items = new string[m_WeaponModifiers.Length];
			int types = m_WeaponModifiers.GetLength(1);
			for (int i = 0; i < items.Length; i++)
				items[i] = m_WeaponModifiers[i / types, i % types].ToString();
			Write(node, "m_WeaponModifiers", string.Join(",", items));

			WriteCumulativeStats(node);

			if (missionComplete && LevelManager.mSceneInfo != null)
			{
				XmlNode mission = GetMissionNode(saveGame);
				for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++)
				{
					string value; string[] goals; int stars; int existingStars;
					LevelManager.mSceneInfo.GetMissionStatValuesForRowType(MissionSpawnManager.mCurrentMission, (MissionMapStarRow.RowType)i, out value, out goals, out stars, out existingStars, mission);
					// the shown value (Health, Time, Kills) is kept with the best stars of its row
					string row = ((MissionMapStarRow.RowType)i).ToString();
					if (stars > existingStars)
						SetAttributeValue(mission, row + "_Stars", stars.ToString(), SetAttributeCondition.None);
					if (stars > existingStars || mission.Attributes[row] == null)
						SetAttributeValue(mission, row, value, SetAttributeCondition.None);
				}
			}

			Prefs_WriteString(Profiles.PrefsKey, doc.OuterXml);
		}

		/// <summary>
		/// Stores only the lifetime totals (kills, deaths, play time, completions), which count
		/// even when a mission is restarted, left or reloaded from a checkpoint. Leaving the
		/// tutorial marks it as done for the save.
		/// </summary>
		public void SaveCumulativeStats()
		{
			XmlDocument doc;
			XmlNode saveGame = GetSaveGameNode(out doc);
			if (saveGame == null)
				return;
			XmlNode node = GetChild(saveGame, PlayerInfoKey);
			if (LevelManager.mSelf != null && LevelManager.mSelf.m_IsTutorialLevel)
				Write(node, "m_TutorialComplete", "1");
			else
				WriteCumulativeStats(node);
			Prefs_WriteString(Profiles.PrefsKey, doc.OuterXml);
		}

		void WriteCumulativeStats(XmlNode node)
		{
			Write(node, "m_TotalKills", m_TotalKills.ToString());
			Write(node, "m_TotalDeaths", m_TotalDeaths.ToString());
			Write(node, "m_TotalMissionsCompleted", m_TotalMissionsCompleted.ToString());
			Write(node, "m_TotalPlaytime", m_TotalPlaytime.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static bool GetTutorialComplete()
		{
			XmlDocument doc;
			XmlNode saveGame = GetSaveGameNode(out doc);
			return saveGame != null && saveGame.SelectSingleNode(PlayerInfoKey + "/m_TutorialComplete") != null;
		}

		/// <summary>
		/// The stars node of the mission being played in the current save, with all three star
		/// counts (0 when it has none yet). The node belongs to a fresh copy of the document.
		/// </summary>
		public static XmlNode GetMissionNode()
		{
			XmlDocument doc;
			XmlNode saveGame = GetSaveGameNode(out doc);
			if (saveGame == null)
				return null;
			return GetMissionNode(saveGame);
		}

		static XmlNode GetMissionNode(XmlNode saveGame)
		{
			XmlNode mission = GetChild(GetChild(saveGame, MissionsKey), MissionSpawnManager.mCurrentMission.ToString());
			for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++)
			{
				string attribute = ((MissionMapStarRow.RowType)i).ToString() + "_Stars";
				if (mission.Attributes[attribute] == null)
					SetAttributeValue(mission, attribute, "0", SetAttributeCondition.None);
			}
			return mission;
		}

		/// <summary>
		/// Replaces all stored profiles and saves with a whole profiles document, as uploaded by
		/// WebInterface.StartUploadSaveData (a download from the server or another device).
		/// </summary>
		public static void Overwrite(string xml)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.LoadXml(xml);
			}
			catch (XmlException)
			{
				return;
			}
			Prefs_WriteString(Profiles.PrefsKey, doc.OuterXml);
		}

		/// <summary>
		/// Clears all profiles and saves (their data was restored on another device).
		/// </summary>
		public static void ClearData()
		{
			Prefs_WriteString(Profiles.PrefsKey, Profiles.mEmptyProfileXML);
		}

		/// <summary>
		/// Puts the current save on a new difficulty: its stars and unlocked missions are reset,
		/// its inventory, upgrades, gold and stats remain.
		/// </summary>
		public static void ResetToNewDifficulty(SaveSlots.Difficulty difficulty)
		{
			XmlDocument doc;
			XmlNode saveGame = GetSaveGameNode(out doc);
			if (saveGame == null)
				return;
			saveGame.Attributes["Difficulty"].InnerText = difficulty.ToString();
			SaveSlots.mCurrentDifficulty = difficulty;

			XmlNode missions = saveGame.SelectSingleNode(MissionsKey);
			if (missions != null)
				saveGame.RemoveChild(missions);
			XmlNode node = GetChild(saveGame, PlayerInfoKey);
			Write(node, "m_HighestMissionCompleted", "-1");
			Write(node, "m_LastMissionPlayed", "0");
			Prefs_WriteString(Profiles.PrefsKey, doc.OuterXml);

			if (LevelManager.mPlayerInfo != null)
			{
				LevelManager.mPlayerInfo.m_HighestMissionCompleted = -1;
				LevelManager.mPlayerInfo.m_LastMissionPlayed = 0;
			}
		}

		static XmlNode GetSaveGameNode(out XmlDocument doc)
		{
			doc = new XmlDocument();
			doc.LoadXml(Prefs_ReadXml(Profiles.PrefsKey, Profiles.mEmptyProfileXML));
			if (string.IsNullOrEmpty(SaveSlots.mCurrentSaveGameID) || Profiles.GetNodeForProfile(ref doc, Profiles.mCurrentProfile) == null)
				return null;
			return SaveSlots.GetSaveGameNodeForID(ref doc, SaveSlots.mCurrentSaveGameID);
		}

		static XmlNode GetChild(XmlNode parent, string name)
		{
			XmlNode child = parent.SelectSingleNode(name);
			if (child == null)
				child = parent.AppendChild(parent.OwnerDocument.CreateElement(name));
			return child;
		}

		static void Write(XmlNode node, string name, string value)
		{
			GetChild(node, name).InnerText = value;
		}

		static int ReadInt(XmlNode node, string name, int defaultValue)
		{
			XmlNode value = node.SelectSingleNode(name);
			return value != null ? ParseInt(value.InnerText) : defaultValue;
		}
	}
}
