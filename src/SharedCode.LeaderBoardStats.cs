using System;
using System.Globalization;
using System.Text;
using System.Xml;
using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// Leaderboard statistics counted during play for the current profile. They are kept in PlayerPrefs
	/// per profile until WebInterface uploads them (act US) and cleared after a successful upload.
	/// </summary>
	public static class LeaderBoardStats
	{
		public enum StatType
		{
			kills,
			deaths,
			asteroidsDestroyed,
			damageDealt,
			damageTaken,
			goldEarned,
			goldSpent,
			itemsCollected,
			itemsPurchased,
			itemsSold,
			missionCompletions,
			stars,
			timePlayedInSeconds
		}

		static readonly int mStatCount = Enum.GetValues(typeof(StatType)).Length;
		static float[] mValues = new float[mStatCount];

		/// <summary>
		/// The profile whose stats mValues holds; null until first read.
		/// </summary>
		static string mLoadedProfile = null;

		static string PrefsKey(string profile)
		{
			return "LeaderBoardStats_" + profile;
		}

		/// <summary>
		/// Reads the current profile's pending stats when the profile has changed.
		/// </summary>
		static void EnsureLoaded()
		{
			if (mLoadedProfile == Profiles.mCurrentProfile)
				return;

			mLoadedProfile = Profiles.mCurrentProfile;
			mValues = new float[mStatCount];

			string xml = PlayerPrefs.GetString(PrefsKey(mLoadedProfile), string.Empty);
			if (string.IsNullOrEmpty(xml))
				return;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				for (int i = 0; i < mStatCount; i++)
				{
					float value;
					if (float.TryParse(doc.DocumentElement.GetAttributeValue(((StatType)i).ToString()), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
						mValues[i] = value;
				}
			}
			catch (XmlException)
			{
				Debug.LogWarning("LeaderBoardStats: stored stats of " + mLoadedProfile + " are not readable, starting from zero");
			}
		}

		public static void IncrementValue(StatType stat, int value)
		{
			IncrementValue(stat, (float)value);
		}

		/// <summary>
		/// Adds to a stat and keeps the stats in PlayerPrefs whenever its whole part changes (the play
		/// time grows every frame but is stored once a second).
		/// </summary>
		public static void IncrementValue(StatType stat, float value)
		{
			EnsureLoaded();
			float before = mValues[(int)stat];
			mValues[(int)stat] += value;
			if (Math.Floor(before) != Math.Floor(mValues[(int)stat]))
				PlayerPrefs.SetString(PrefsKey(mLoadedProfile), Data);
		}

		/// <summary>
		/// The pending stats as sent with act US: &lt;Stats kills="3" deaths="0" ... /&gt;, invariant numbers.
		/// </summary>
		public static string Data
		{
			get
			{
				EnsureLoaded();
				StringBuilder sb = new StringBuilder("<Stats");
				for (int i = 0; i < mStatCount; i++)
				{
					sb.Append(' ').Append(((StatType)i).ToString()).Append("=\"")
						.Append(mValues[i].ToString("0.###", CultureInfo.InvariantCulture)).Append('"');
				}
				return sb.Append(" />").ToString();
			}
		}

		/// <summary>
		/// The leaderboard account signed in on the current profile (0 = none).
		/// </summary>
		public static int UserID
		{
			get { return Profiles.GetUserID(); }
		}

		/// <summary>
		/// True while a signed-in user has stats that have not been uploaded.
		/// </summary>
		public static bool WaitingToUpload
		{
			get
			{
				if (UserID <= 0)
					return false;
				EnsureLoaded();
				for (int i = 0; i < mStatCount; i++)
				{
					if (mValues[i] != 0)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Clears the current profile's stats after they have been uploaded.
		/// </summary>
		public static void ResetAll()
		{
			EnsureLoaded();
			mValues = new float[mStatCount];
			PlayerPrefs.DeleteKey(PrefsKey(mLoadedProfile));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Writes the pending stats of profile to disk so a later upload can send them.
		/// </summary>
		public static void SaveToDisk(string profile)
		{
			EnsureLoaded();
			if (profile == mLoadedProfile)
				PlayerPrefs.SetString(PrefsKey(profile), Data);
			PlayerPrefs.Save();
		}
	}
}
