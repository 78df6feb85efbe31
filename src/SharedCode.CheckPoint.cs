/*
 * Captures a mission's restart state and mirrors it into PlayerPrefs as one XML string, so an
 * interrupted mission can be resumed. The full constructor copies the player and scene info, then
 * records planet transforms, background panel positions, health and remaining shield time, and
 * writes the XML at once. On the next start, LoadBackup_Awake parses that XML and sets the global
 * mission, difficulty, profile and save ID. It holds the root for a single later LoadBackup call,
 * which fills a checkpoint whose arrays were already sized from the live scene. PlayerInfo and
 * SceneInfo travel through the reflection-based WriteFields and ReadFields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml;

public static partial class SharedCode
{
	/// <summary>
	/// Snapshot of a mission at a checkpoint: player and scene info, planet and background
	/// positions, player health and shield. Each new checkpoint is also kept in the prefs as a
	/// backup, so a mission that was interrupted resumes from it on the next start (ScreenLogo
	/// goes straight to GlobalMission while BackupExists). Leaving or completing the mission deletes it.
	/// </summary>
	public class CheckPoint
	{
		/// <summary>
		/// An empty string under this key means there is no backup; DeleteBackup writes an empty
		/// string rather than removing the key.
		/// </summary>
		private const string BackupKey = "CheckPointBackup";
		
		// the backup read when the mission scene woke, used once by LoadBackup
		private static XmlNode mPendingBackup;
		
		public PlayerInfo m_PlayerInfo;
		public SceneInfo m_SceneInfo;
		public ArrayList m_BackgroundPositions = new ArrayList();
		public Vector3[] m_PlanetPositions;
		public Quaternion[] m_PlanetRotations;
		public int m_PlayerHealth;
		public float m_ShieldTimeRemaining;
		public ForceField.ShieldType m_ActiveShieldType;
		
		/// <summary>
		/// Records only the scene layout. LoadBackup writes into the arrays sized here and skips
		/// any saved planets or backgrounds beyond them, so the checkpoint must be built first.
		/// </summary>
		public CheckPoint(Planet[] planets, ScrollingBackground[] backgrounds)
		{
			StoreBackgroundObjects(planets, backgrounds);
		}
		
		public CheckPoint(PlayerInfo playerInfo, SceneInfo sceneInfo, Planet[] planets, ScrollingBackground[] backgrounds, PlayerShip playerShip)
		{
			m_PlayerInfo = new PlayerInfo();
			// CopyTo replaces the new object with a clone whose weapon arrays are its own. It
			// keeps the fresh object's lifetime totals, which are zero.
			playerInfo.CopyTo(ref m_PlayerInfo);
			m_SceneInfo = new SceneInfo();
			sceneInfo.CopyTo(ref m_SceneInfo);
			
			StoreBackgroundObjects(planets, backgrounds);
			
			if(playerShip != null)
			{
				m_PlayerHealth = playerShip.m_SpriteBase.m_Health;
				if(playerShip.m_ShieldStartTime > 0)
				{
					// The remaining time is the timeout less the time elapsed since the shield
					// started: a 10 s shield started at scene time 4 and checkpointed at 7 keeps 7
					// s. A start time of 0 or less leaves 0 and the default shield type.
					m_ShieldTimeRemaining = playerShip.m_ShieldTimeout - (sceneInfo.m_Time - playerShip.m_ShieldStartTime);
					m_ActiveShieldType = playerShip.m_ShieldComponent.m_ShieldType;
				}
			}
			
			// Each full checkpoint overwrites the previous backup in the prefs.
			SaveBackup();
		}
		
		/// <summary>
		/// Planet arrays are rebuilt to the planet count, or to zero length for null. Each
		/// background adds one Vector3 array of its panel positions, in background order, and
		/// SaveBackup and LoadBackup rely on that order.
		/// </summary>
		private void StoreBackgroundObjects(Planet[] planets, ScrollingBackground[] backgrounds)
		{
			int planetCount = (planets == null) ? 0 : planets.Length;
			m_PlanetPositions = new Vector3[planetCount];
			m_PlanetRotations = new Quaternion[planetCount];
			for(int n = 0; n < planetCount; n++)
			{
				m_PlanetPositions[n] = planets[n].transform.position;
				m_PlanetRotations[n] = planets[n].transform.localRotation;
			}
			
			m_BackgroundPositions.Clear();
			if(backgrounds != null)
			{
				for(int n = 0; n < backgrounds.Length; n++)
				{
					Vector3[] panels = new Vector3[backgrounds[n].m_Panels.Length];
					for(int i = 0; i < panels.Length; i++)
					{
						panels[i] = backgrounds[n].m_Panels[i].position;
					}
					m_BackgroundPositions.Add(panels);
				}
			}
		}
		
		public static bool BackupExists
		{
			get
			{
				return PlayerPrefs.GetString(BackupKey, string.Empty) != string.Empty;
			}
		}
		
		public static void DeleteBackup()
		{
			PlayerPrefs.SetString(BackupKey, string.Empty);
			mPendingBackup = null;
		}
		
		/// <summary>
		/// Called when a mission scene wakes: a stored backup chooses the mission, difficulty,
		/// profile and save game before anything else reads them.
		/// </summary>
		public static void LoadBackup_Awake()
		{
			// Cleared first, so a root from an earlier wake is not reused when no backup is stored
			// now.
			mPendingBackup = null;
			if(!BackupExists)
			{
				return;
			}
			
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(PlayerPrefs.GetString(BackupKey, string.Empty));
			XmlNode root = doc.DocumentElement;
			
			// These globals are set before the scene builds the mission, so it rebuilds the
			// backed-up one. Enum.Parse throws if a stored name no longer matches a member.
			MissionSpawnManager.mCurrentMission = (MissionMap.Missions)Enum.Parse(typeof(MissionMap.Missions), root.Attributes["Mission"].Value);
			MissionMap.mSelectedMission = MissionSpawnManager.mCurrentMission;
			SaveSlots.mCurrentDifficulty = (SaveSlots.Difficulty)Enum.Parse(typeof(SaveSlots.Difficulty), root.Attributes["Difficulty"].Value);
			Profiles.mCurrentProfile = root.Attributes["Profile"].Value;
			SaveSlots.mCurrentSaveGameID = root.Attributes["SaveGameID"].Value;
			
			mPendingBackup = root;
		}
		
		/// <summary>
		/// Fills this checkpoint from the backup read at wake; true once per backup.
		/// </summary>
		public bool LoadBackup()
		{
			XmlNode root = mPendingBackup;
			// Taking and clearing the pending root makes any second call return false until the
			// next wake.
			mPendingBackup = null;
			if(root == null)
			{
				return false;
			}
			
			m_PlayerInfo = new PlayerInfo();
			// Fresh objects keep their constructor defaults for any field the XML lacks.
			ReadFields(root.SelectSingleNode("PlayerInfo"), m_PlayerInfo);
			m_SceneInfo = new SceneInfo();
			ReadFields(root.SelectSingleNode("SceneInfo"), m_SceneInfo);
			
			m_PlayerHealth = int.Parse(root.Attributes["Health"].Value);
			m_ShieldTimeRemaining = float.Parse(root.Attributes["ShieldTime"].Value, CultureInfo.InvariantCulture);
			m_ActiveShieldType = (ForceField.ShieldType)Enum.Parse(typeof(ForceField.ShieldType), root.Attributes["ShieldType"].Value);
			
			XmlNodeList planets = root.SelectNodes("Planet");
			// Both counts bound the loop, so extra saved planets are ignored and missing ones keep
			// the positions of the live scene.
			for(int n = 0; n < planets.Count && n < m_PlanetPositions.Length; n++)
			{
				float[] p = ParseFloats(planets[n].Attributes["Position"].Value);
				float[] r = ParseFloats(planets[n].Attributes["Rotation"].Value);
				m_PlanetPositions[n] = new Vector3(p[0], p[1], p[2]);
				// Rotations are saved as the Euler angles of the local rotation and turned back
				// into a quaternion here.
				m_PlanetRotations[n] = Quaternion.Euler(new Vector3(r[0], r[1], r[2]));
			}
			
			XmlNodeList backgrounds = root.SelectNodes("Background");
			for(int n = 0; n < backgrounds.Count && n < m_BackgroundPositions.Count; n++)
			{
				// Panels are overwritten inside the existing arrays. The i*3+2 test stops at the
				// last full x,y,z triple, so a list of 7 floats restores only two panels.
				Vector3[] panels = (Vector3[])m_BackgroundPositions[n];
				float[] p = ParseFloats(backgrounds[n].Attributes["Panels"].Value);
				for(int i = 0; i < panels.Length && i * 3 + 2 < p.Length; i++)
				{
					panels[i] = new Vector3(p[i * 3], p[i * 3 + 1], p[i * 3 + 2]);
				}
			}
			return true;
		}
		
		private void SaveBackup()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("CheckPoint");
			doc.AppendChild(root);
			
			root.SetAttribute("Mission", MissionSpawnManager.mCurrentMission.ToString());
			root.SetAttribute("Difficulty", SaveSlots.mCurrentDifficulty.ToString());
			root.SetAttribute("Profile", Profiles.mCurrentProfile ?? string.Empty);
			root.SetAttribute("SaveGameID", SaveSlots.mCurrentSaveGameID ?? string.Empty);
			root.SetAttribute("Health", m_PlayerHealth.ToString());
			// Invariant culture keeps a dot as the decimal point, so the number parses the same in
			// any locale and never clashes with comma separators.
			root.SetAttribute("ShieldTime", m_ShieldTimeRemaining.ToString(CultureInfo.InvariantCulture));
			root.SetAttribute("ShieldType", m_ActiveShieldType.ToString());
			
			WriteFields(root, "PlayerInfo", m_PlayerInfo);
			WriteFields(root, "SceneInfo", m_SceneInfo);
			
			// Each planet becomes one element with Position and Rotation triples, such as
			// Position="1.5,0,-2".
			for(int n = 0; n < m_PlanetPositions.Length; n++)
			{
				XmlElement planet = doc.CreateElement("Planet");
				Vector3 p = m_PlanetPositions[n];
				Vector3 r = m_PlanetRotations[n].eulerAngles;
				planet.SetAttribute("Position", JoinFloats(new float[] { p.x, p.y, p.z }));
				planet.SetAttribute("Rotation", JoinFloats(new float[] { r.x, r.y, r.z }));
				root.AppendChild(planet);
			}
			
			foreach(Vector3[] panels in m_BackgroundPositions)
			{
				// Panels are flattened to x,y,z triples: two panels give six numbers.
				float[] p = new float[panels.Length * 3];
				for(int i = 0; i < panels.Length; i++)
				{
					p[i * 3] = panels[i].x;
					p[i * 3 + 1] = panels[i].y;
					p[i * 3 + 2] = panels[i].z;
				}
				XmlElement background = doc.CreateElement("Background");
				background.SetAttribute("Panels", JoinFloats(p));
				root.AppendChild(background);
			}
			
			PlayerPrefs.SetString(BackupKey, doc.OuterXml);
		}
		
		/// <summary>
		/// Public fields of the info object as child elements; arrays as comma lists, a 2-D array
		/// prefixed with its row count.
		/// </summary>
		private static void WriteFields(XmlElement parent, string name, object info)
		{
			XmlElement node = parent.OwnerDocument.CreateElement(name);
			parent.AppendChild(node);
			
			// Only public instance fields are written. A null value writes no element, so reading
			// leaves that field at its default.
			foreach(FieldInfo field in info.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = field.GetValue(info);
				string text;
				
				if(value == null)
				{
					continue;
				}
				else if(value is Array)
				{
					Array array = (Array)value;
					string[] items = new string[array.Length];
					int i = 0;
					foreach(object item in array)
					{
						items[i++] = Convert.ToString(item, CultureInfo.InvariantCulture);
					}
					text = string.Join(",", items);
					if(array.Rank == 2)
					{
						// A multi-dimensional array enumerates row by row, so a 2x3 array writes
						// "2;a,b,c,d,e,f".
						text = array.GetLength(0) + ";" + text;
					}
				}
				else
				{
					text = Convert.ToString(value, CultureInfo.InvariantCulture);
				}
				
				XmlElement element = parent.OwnerDocument.CreateElement(field.Name);
				element.InnerText = text;
				node.AppendChild(element);
			}
		}
		
		private static void ReadFields(XmlNode node, object info)
		{
			foreach(FieldInfo field in info.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				XmlNode element = node.SelectSingleNode(field.Name);
				if(element == null)
				{
					continue;
				}
				
				string text = element.InnerText;
				Type type = field.FieldType;
				
				if(type.IsArray)
				{
					Type itemType = type.GetElementType();
					int rows = 0;
					if(type.GetArrayRank() == 2)
					{
						rows = int.Parse(text.Substring(0, text.IndexOf(';')));
						text = text.Substring(text.IndexOf(';') + 1);
					}
					// Empty text gives an empty array instead of one empty item that would fail to
					// parse.
					string[] items = (text.Length == 0) ? new string[0] : text.Split(',');
					// The column count is the item count over the row count: "2;a,b,c,d,e,f" gives
					// 2 rows of 3, and item 4 lands at [1,1].
					Array array = (rows > 0) ? Array.CreateInstance(itemType, rows, items.Length / rows) : Array.CreateInstance(itemType, items.Length);
					for(int i = 0; i < items.Length; i++)
					{
						object item = ParseValue(itemType, items[i]);
						if(rows > 0)
						{
							array.SetValue(item, i / array.GetLength(1), i % array.GetLength(1));
						}
						else
						{
							array.SetValue(item, i);
						}
					}
					field.SetValue(info, array);
				}
				else
				{
					field.SetValue(info, ParseValue(type, text));
				}
			}
		}
		
		private static object ParseValue(Type type, string text)
		{
			if(type.IsEnum)
			{
				// Enums are stored by name, which Convert.ChangeType cannot turn back into an enum
				// value.
				return Enum.Parse(type, text);
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
		
		private static string JoinFloats(float[] values)
		{
			string[] items = new string[values.Length];
			for(int i = 0; i < values.Length; i++)
			{
				items[i] = values[i].ToString(CultureInfo.InvariantCulture);
			}
			return string.Join(",", items);
		}
		
		private static float[] ParseFloats(string text)
		{
			// Expects a non-empty comma list of invariant floats; any item that does not parse
			// throws.
			string[] items = text.Split(',');
			float[] values = new float[items.Length];
			for(int i = 0; i < items.Length; i++)
			{
				values[i] = float.Parse(items[i], CultureInfo.InvariantCulture);
			}
			return values;
		}
	}
}
