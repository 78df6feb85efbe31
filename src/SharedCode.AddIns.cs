using System;
using System.Text;
using System.Xml;
using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// The in-app add-ins owned on this device. Purchases are permanent and device wide (prefs "AddIns":
	/// &lt;AddIns gold_10k="2" mission_pack_1="1"/&gt;); consumables are used up in a save game, so the
	/// uses are kept per save slot (prefs "AddIns_Used": &lt;AddIns_Used&gt;&lt;Slot ID="SG_12" gold_10k="1"/&gt;...).
	/// A consumable left to use is one bought and not used in any existing save; deleting a save
	/// releases what was used in it. Both records are sent to the server when they change, and the
	/// server's copy replaces them (WebInterface GetAddInsLog, RestoreMemberDevice).
	/// A use made while a mission is being played counts only once that mission is saved: leaving,
	/// restarting or reloading a checkpoint gives back what the lost progress had used.
	/// </summary>
	public static class AddIns
	{
		const string mPermanentKey = "AddIns";
		const string mUsedKey = "AddIns_Used";
		const string mEmptyPermanentXml = "<AddIns />";
		const string mEmptyUsedXml = "<AddIns_Used />";

		/// <summary>
		/// True once add-in data is stored on this device; the server is then asked for its copy forced.
		/// </summary>
		public static bool DataExists = false;
		public static bool ErrorsOccurred = false;

		static bool mLoaded = false;
		static int[] mPurchased = new int[(int)AddInsWindow.AddInType.Length];
		static XmlDocument mUsedDoc;

		// uses made while the current mission is played, and how many of them the last checkpoint holds
		static int[] mMissionUses = new int[(int)AddInsWindow.AddInType.Length];
		static int[] mCheckpointUses = new int[(int)AddInsWindow.AddInType.Length];

		static int[] mCancelledAttempts = new int[(int)AddInsWindow.AddInType.Length];
		static StringBuilder mEventLog = new StringBuilder();

		public static void Load()
		{
			Load(false);
		}

		/// <summary>
		/// Reads both records from the prefs; once loaded they are only read again when forced.
		/// </summary>
		public static void Load(bool forced)
		{
			if (mLoaded && !forced)
				return;

			string xml = Prefs_ReadXml(mPermanentKey, string.Empty);
			DataExists = !string.IsNullOrEmpty(xml);

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(DataExists ? xml : mEmptyPermanentXml);
			for (int i = 0; i < mPurchased.Length; i++)
				mPurchased[i] = doc.DocumentElement.GetAttributeValue_Int(((AddInsWindow.AddInType)i).ToString());

			mUsedDoc = new XmlDocument();
			mUsedDoc.LoadXml(Prefs_ReadXml(mUsedKey, mEmptyUsedXml));

			mLoaded = true;
		}

		/// <summary>
		/// A permanent add-in counts 1 once bought; a consumable counts what is left to use.
		/// </summary>
		public static int GetPurchasedAddins(AddInsWindow.AddInType type)
		{
			Load();

			int count = mPurchased[(int)type];
			if (AddInsWindow.GetCategoryForType(type) == AddInsWindow.AddInCategory.Managed)
				return count > 0 ? 1 : 0;

			foreach (XmlNode slot in mUsedDoc.DocumentElement.ChildNodes)
				count -= slot.GetAttributeValue_Int(type.ToString());

			return Mathf.Max(count, 0);
		}

		public static void IncreaseAddIn(AddInsWindow.AddInType type, int amount)
		{
			Load();
			mPurchased[(int)type] += amount;
		}

		/// <summary>
		/// Uses consumables in the current save game and stores the use at once.
		/// </summary>
		public static void UseAddIn(AddInsWindow.AddInType type, int amount)
		{
			Load();
			amount = Mathf.Min(amount, GetPurchasedAddins(type));
			if (amount <= 0)
				return;

			AddToUsed(type, amount);
			if (IsMissionPlaying)
				mMissionUses[(int)type] += amount;

			Save_Used();
			LogEvent("UseAddIn", type + " x" + amount + " " + CurrentSlotID);
		}

		static bool IsMissionPlaying
		{
			get { return LevelManager.mSelf != null && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing; }
		}

		static string CurrentSlotID
		{
			get { return "SG_" + SaveSlots.mCurrentSaveGameID; }
		}

		static void AddToUsed(AddInsWindow.AddInType type, int amount)
		{
			XmlNode slot = mUsedDoc.DocumentElement.SelectSingleNode("Slot[@ID='" + CurrentSlotID + "']");
			if (slot == null)
			{
				slot = mUsedDoc.CreateElement("Slot");
				slot.SetAttributeValue("ID", CurrentSlotID);
				mUsedDoc.DocumentElement.AppendChild(slot);
			}
			slot.SetAttributeValue(type.ToString(), Mathf.Max(slot.GetAttributeValue_Int(type.ToString()) + amount, 0).ToString());
		}

		public static void Save_Permanent()
		{
			Load();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(mEmptyPermanentXml);
			for (int i = 0; i < mPurchased.Length; i++)
				doc.DocumentElement.SetAttributeValue(((AddInsWindow.AddInType)i).ToString(), mPurchased[i].ToString());

			Prefs_WriteString(mPermanentKey, doc.OuterXml);
			DataExists = true;

			if (WebInterface.mSelf != null)
				WebInterface.mSelf.StartUploadAddIns(doc.OuterXml, false);
		}

		static void Save_Used()
		{
			Prefs_WriteString(mUsedKey, mUsedDoc.OuterXml);

			if (WebInterface.mSelf != null)
				WebInterface.mSelf.StartUploadAddIns(mUsedDoc.OuterXml, true);
		}

		/// <summary>
		/// The server's copy of the purchases replaces the one on this device.
		/// </summary>
		public static void Overwrite_Permanent(string xml)
		{
			if (Overwrite(mPermanentKey, xml))
				Load(true);
		}

		/// <summary>
		/// The server's copy of the uses replaces the one on this device.
		/// </summary>
		public static void Overwrite_Used(string xml)
		{
			if (Overwrite(mUsedKey, xml))
				Load(true);
		}

		static bool Overwrite(string key, string xml)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.XmlResolver = null;
				doc.LoadXml(xml);
			}
			catch (XmlException ex)
			{
				LogEvent("Overwrite " + key, ex.Message);
				return false;
			}
			Prefs_WriteString(key, doc.OuterXml);
			return true;
		}

		/// <summary>
		/// A deleted save game gives back what was used in it.
		/// </summary>
		public static void Release_SaveSlotUsed(string slotID)
		{
			Load();
			XmlNode slot = mUsedDoc.DocumentElement.SelectSingleNode("Slot[@ID='" + slotID + "']");
			if (slot == null)
				return;

			mUsedDoc.DocumentElement.RemoveChild(slot);
			Save_Used();
		}

		/// <summary>
		/// Clears every purchase and use (the editor's "Clear add-ins" button).
		/// </summary>
		public static void ResetAllValues()
		{
			Load();
			for (int i = 0; i < mPurchased.Length; i++)
				mPurchased[i] = 0;
			mUsedDoc.LoadXml(mEmptyUsedXml);
			Array.Clear(mMissionUses, 0, mMissionUses.Length);
			Array.Clear(mCheckpointUses, 0, mCheckpointUses.Length);

			Save_Permanent();
			Save_Used();
			LogEvent("ResetAllValues", string.Empty);
		}

		/// <summary>
		/// Called when a mission starts, restarts or is left. A mission that ended saved (its summary is
		/// up) keeps what it used; otherwise its progress is lost and so are its uses.
		/// </summary>
		public static void ResetToMission()
		{
			if (MissionSummary.mSelf == null || !MissionSummary.mSelf.gameObject.activeSelf)
				GiveBack(mMissionUses, null);

			Array.Clear(mMissionUses, 0, mMissionUses.Length);
			Array.Clear(mCheckpointUses, 0, mCheckpointUses.Length);
		}

		public static void CheckpointReached()
		{
			Array.Copy(mMissionUses, mCheckpointUses, mMissionUses.Length);
		}

		/// <summary>
		/// The checkpoint's player info comes back, so the uses made after it are undone.
		/// </summary>
		public static void ResetToCheckpoint()
		{
			GiveBack(mMissionUses, mCheckpointUses);
			Array.Copy(mCheckpointUses, mMissionUses, mMissionUses.Length);
		}

		static void GiveBack(int[] uses, int[] kept)
		{
			Load();
			bool changed = false;
			for (int i = 0; i < uses.Length; i++)
			{
				int amount = uses[i] - (kept == null ? 0 : kept[i]);
				if (amount > 0)
				{
					AddToUsed((AddInsWindow.AddInType)i, -amount);
					changed = true;
				}
			}
			if (changed)
				Save_Used();
		}

		public static void LogEvent(string eventName, string details)
		{
			mEventLog.Append(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss")).Append(" | ")
				.Append(eventName).Append(" | ").Append(details).Append('\n');
		}

		public static void LogPurchaseSuccess(AddInsWindow.AddInType type)
		{
			LogEvent("PurchaseSuccess", type + " after " + mCancelledAttempts[(int)type] + " cancelled attempt(s)");
		}

		public static void LogPurchaseCancellation(AddInsWindow.AddInType type)
		{
			if (type == AddInsWindow.AddInType.Length)
				return;
			mCancelledAttempts[(int)type]++;
			LogEvent("PurchaseCancellation", type + " attempt " + mCancelledAttempts[(int)type]);
		}

		/// <summary>
		/// Called when the Add-Ins page closes.
		/// </summary>
		public static void ClearAttempts()
		{
			Array.Clear(mCancelledAttempts, 0, mCancelledAttempts.Length);
		}

		/// <summary>
		/// The events since the last upload, headed by a note when a billing error occurred.
		/// </summary>
		public static string GetEventLog()
		{
			if (mEventLog.Length == 0)
				return string.Empty;
			return (ErrorsOccurred ? "Errors occurred\n" : string.Empty) + mEventLog.ToString();
		}

		public static void ClearEventLog()
		{
			mEventLog.Length = 0;
			ErrorsOccurred = false;
		}
	}
}
