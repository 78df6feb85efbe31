using UnityEngine;

/// <summary>
/// Build settings of the app (version, billing method, paid/HD build) and the install id.
/// </summary>
public static class AppGlobal
{
	public static string mVersion = "1.0";

	/// <summary>
	/// Newest version the server knows of (WebInterface GetAppVersion); empty until it answers.
	/// </summary>
	public static string mMaxVersion = string.Empty;

	public static AddInsOverlay.BillingMethod mBillingMethod = AddInsOverlay.BillingMethod.Android;

	/// <summary>
	/// This is not the paid build: nothing turns this on.
	/// </summary>
	public static readonly bool mIsPaidVersion = false;
	public static bool mIsHDVersion = false;

	/// <summary>
	/// Set by the Amazon billing plugin's user id event; sent (escaped) with Amazon transactions.
	/// </summary>
	public static string mAmazonUserID = string.Empty;

	const string mInstallIDKey = "InstallID";

	public static string VersionMessage
	{
		get
		{
			if (!string.IsNullOrEmpty(mMaxVersion) && mMaxVersion != mVersion)
				return "Version " + mVersion + " (" + mMaxVersion + " available)";
			return "Version " + mVersion;
		}
	}

	/// <summary>
	/// The server-issued id of this install, kept in PlayerPrefs; 0 until the server has given one.
	/// </summary>
	public static int InstallID
	{
		get { return PlayerPrefs.GetInt(mInstallIDKey, 0); }
		set
		{
			PlayerPrefs.SetInt(mInstallIDKey, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Asks the server for an install id while this install has none; the reply is stored through
	/// InstallID (WebInterface.CreateInstallID).
	/// </summary>
	public static void InitInstallID()
	{
		if (InstallID <= 0 && WebInterface.mSelf != null)
		{
			WebInterface.mSelf.StartCreateInstallID();
		}
	}
}
