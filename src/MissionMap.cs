/*
 * Drives the scrollable mission-selection map. Awake loads player progress and wires the menu
 * buttons, and Start attaches scene-wide events and builds the anchor lines and captions. Each
 * frame with no fade or map message showing, it either drags the map under the pointer, clamped
 * against the overlay, or glides it so the nearest visible mission anchor reaches the world
 * origin. Mission anchors live in the static MissionAnchor.mMissionAnchors array, indexed by the
 * Missions enum, and supply star totals, lock state, selection and line segments. When a fade-in
 * completes, it announces newly unlocked missions, centres on the last or next mission and may
 * show a one-time sign-in or rating prompt.
 */
using UnityEngine;
using System;
using System.Xml;

public class MissionMap : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the newest instance; the static caption helpers do nothing while it is null.
	/// </summary>
	public static MissionMap mSelf;
	/// <summary>
	/// Static, so the selection outlives this scene; CenterMapOnMission, StartAutoCenterForMission
	/// and AutoCenter all write it.
	/// </summary>
	public static Missions mSelectedMission = Missions.Mission1;
	/// <summary>
	/// Count of unlocked anchors recorded at the previous fade-in check. -1 means no count exists
	/// yet, so the first check after launch only records a count and announces nothing.
	/// </summary>
	private static int mLastEnabledMissionCount = -1;

	[HideInInspector]
	public Transform m_LocalTransform;
	/// <summary>
	/// Pointer position from the previous drag frame. Update subtracts it from the current pointer
	/// position to get the drag direction.
	/// </summary>
	private Vector3 m_PressPosition;
	private bool m_Pressed = false;

	/// <summary>
	/// The overlay's bounds stay put and form the frame EnforceBounds clamps against. The
	/// background's bounds move with the map.
	/// </summary>
	public Renderer m_MapOverlay;
	public MeshRenderer m_MapBG;
	public Clickable3DObject m_ButtonStart;
	public Clickable3DObject m_ButtonBack;
	public Clickable3DObject m_ButtonShop;
	public Clickable3DObject m_ButtonCredits;
	public Clickable3DObject m_ButtonHelp;
	public Clickable3DObject m_ButtonTutorial;
	public Clickable3DObject m_ButtonLeaderboard;
	public Clickable3DObject m_ButtonSwapDevice;
	
	/// <summary>
	/// A Time.time value; the Start button ignores presses until Time.time passes it.
	/// </summary>
	[HideInInspector]
	public float m_IgnoreInputUntil = 0;

	public AudioClip m_ScrollBeep;
	/// <summary>
	/// Map position at the last scroll beep. MoveMap beeps again once the map is more than 0.25
	/// units away from it.
	/// </summary>
	private Vector3 m_LastBeepPosition;

	public float m_ScrollSpeed = 4;
	
	/// <summary>
	/// Read at the next fade-in to choose between gliding to the next mission and showing prompts,
	/// then cleared there.
	/// </summary>
	public static bool mMissionCompletedLastGame = false;

	/// <summary>
	/// True while AutoCenter glides to mSelectedMission instead of the closest anchor. Update
	/// ignores dragging while it is set.
	/// </summary>
	private bool m_AutoCenteringSelectedMision = false;
	private float m_AutoCenterSpeed = 2;
	
	/// <summary>
	/// Set at the end of the first fade-in handling and exposed through Initialized.
	/// </summary>
	bool m_Initialized = false;

    /// <summary>
    /// Set once InitLines has asked the anchors to build their line points.
    /// </summary>
    [HideInInspector]
    public bool m_AnchorsInitialized = false;
    /// <summary>
    /// The line loops stop this many entries before the end of mMissionAnchors, and the second
    /// InitLines loop stops one entry earlier still.
    /// </summary>
    public static int mAnchorLengthOffset = 2;
    /// <summary>
    /// Slack in world units: the background's edges may sit up to 4 units inside the overlay
    /// horizontally and 2 vertically before EnforceBounds pushes them back.
    /// </summary>
    Vector2 overlaypadding = new Vector2(4, 2);


	/// <summary>
	/// Built by InitLines and redrawn in LateUpdate. It stays null, and nothing is drawn, while no
	/// mission is completed.
	/// </summary>
	VectorLine line;
	public Material m_LineMaterial;
	public Color m_LineColor;

	public TextMesh m_TotalStars;
	public TextMesh m_AttributePoints;
	public TextMesh m_Gold;
	public TextMesh m_TotalScore;
	public GameObject m_ScoreTab;

	/// <summary>
	/// Total stars for the current save slot, read in Awake and shown by Initialize.
	/// </summary>
	[HideInInspector]
	public int m_CurrentStarCount = 0;

	/// <summary>
	/// Both prompt prefabs are instantiated in Awake only if no instance exists yet, so returning
	/// to this scene does not create duplicates.
	/// </summary>
	public LeaderboardSignInPrompt m_LeaderboardSignInPromptPrefab = null;
	public RatingPrompt m_RatingPromptPrefab = null;

	public float m_LineWidth = 3;

	/// <summary>
	/// Debug switch used only in the editor. Awake clears it outside the editor or when a Profiles
	/// instance exists; otherwise it fakes progress.
	/// </summary>
	public static bool mDebugMode = false;
	
	#region Definitions
	//Do not re-order or remove missions
    public enum Missions
    {
        /// <summary>
        /// Each value is also an index into mMissionAnchors and a node name in save data. Length is
        /// a count, not a mission.
        /// </summary>
        Mission1,
        Mission2,
        Mission3,
        Mission4,
        Mission5,
        Mission6,
        Mission7,
        Mission8,
        Mission9,
        Mission10,
        Mission11,
        Mission12,
        Mission13,
        Mission14,
        Mission15,
        Mission16,
        Mission17,
        Mission18,
        Mission19,
        Mission20,
		Mission21,
		Mission22,
		Mission23,
		Mission24,
		Mission25,
		Mission26,
		Mission27,
		Mission28,
		Mission29,
		Mission30,
		Mission31,
		Mission32,
		Mission33,
		Mission34,
		Mission35,
		Mission36,
		Mission37,
		Mission38,
		Mission39,
		Mission40,
		Mission41,
		Mission42,
		Mission43,
		Mission44,
		Mission45,
		Mission46,
		Mission47,
		Mission48,
        /// <summary>
        /// TheEnd sits at index Length - 1, which the Start handler sends to the ending sequence
        /// instead of a mission scene.
        /// </summary>
        TheEnd,
        Length
    }
	
	/// <summary>
	/// Chosen by GetGroupForMission; GetDescriptionForMission uses the group to pick the caption
	/// prefix and numbering.
	/// </summary>
	public enum MissionGroup
	{
		BaseMissions,
		DeepSpace,
		EndGame
	}
	#endregion

    #region Properties
	/// <summary>
	/// Holds two entries per anchor, its segment start and end, at indices i*2 and i*2+1.
	/// </summary>
	public Vector3[] m_LinePoints;
	
	/// <summary>
	/// Set when this visit announced unlocked missions. The prompts are then invoked 4 seconds
	/// later instead of at once.
	/// </summary>
	private bool m_NewMissionsEnabled = false;
	
	/// <summary>
	/// Fractions of the screen trimmed from each side to form the drag area: 5% on the left and
	/// right, 10% at the top and bottom.
	/// </summary>
	static Vector2 mInnerBoundsOffset = new Vector2(0.05f, 0.1f);
	
	void Awake()
	{		
		mSelf = this;
		
		// Hides any existing ticker tape object while the map is shown.
		if(TickerTape.mSelf != null)
			TickerTape.mSelf.gameObject.SetActive(false);
		
		// Must run before the debug override below and before Start, which reads
		// LevelManager.mPlayerInfo for centring, lines and stars.
		LevelManager.LoadPlayerInfo();
		
		//Reset sprite list in case we're coming back from game
		SpriteBase.mAllSprites = null;
		
		//Cheat to fill mission info
		if(Application.isEditor)
		{
			if(mDebugMode)
			{
				if(Profiles.mSelf != null)
				{
					mDebugMode = false;
				}
				else
				{
					// Fakes Mission30 as both the highest and the last mission played, and as
					// completed last game. The fade-in then glides to Mission31 if it is unlocked.
					LevelManager.mPlayerInfo.m_HighestMissionCompleted = (int)Missions.Mission30;
                    LevelManager.mPlayerInfo.m_LastMissionPlayed = (int)Missions.Mission30;
					mMissionCompletedLastGame = true;
				}
			}
		}
		else
		{
			mDebugMode = false;
		}
		
		m_LocalTransform = transform;
		
		// Each handler checks for open dialogs itself before acting.
		m_ButtonCredits.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonCredits_OnMouseUp);
		m_ButtonStart.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonStart_OnMouseUp);
		m_ButtonBack.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonBack_OnMouseUp);
		m_ButtonShop.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonShop_OnMouseUp);
		m_ButtonHelp.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonHelp_OnMouseUp);
		m_ButtonTutorial.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonTutorial_OnMouseUp);
		m_ButtonLeaderboard.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonLeaderboard_OnMouseUp);
		m_ButtonSwapDevice.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonSwapDevice_OnMouseUp);
		
		m_CurrentStarCount = SharedCode.SceneInfo.GetTotalStarCount(SaveSlots.mCurrentSaveGameID);
		
		if(m_LeaderboardSignInPromptPrefab != null && LeaderboardSignInPrompt.mSelf == null)
		{
			Instantiate(m_LeaderboardSignInPromptPrefab);
		}
		
		if(m_RatingPromptPrefab != null && RatingPrompt.mSelf == null)
		{
			Instantiate(m_RatingPromptPrefab);
		}
	}

	/// <summary>
	/// Like the other button handlers, it ignores the press while the sign-in prompt, inventory or
	/// help dialog is open. It stores this scene's name in ScreenDeviceData.mReturnToScene before
	/// fading to DeviceData.
	/// </summary>
	void m_ButtonSwapDevice_OnMouseUp (object sender, int fingerID)
	{
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;
		
		if(InventoryHUD_BG.mSelf.active || HelpDialog.mSelf.active)
			return;
		
		ScreenDeviceData.mReturnToScene = "MissionMap";
		
		ScreenFade.mSelf.StartFadeOut("DeviceData", 3);
	}
	
	void m_ButtonLeaderboard_OnMouseUp (object sender, int fingerID)
	{
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;
		
		if(InventoryHUD_BG.mSelf.active || HelpDialog.mSelf.active)
			return;
		
		ScreenFade.mSelf.StartFadeOut("Leaderboard", 3);
	}

	void m_ButtonTutorial_OnMouseUp (object sender, int fingerID)
	{
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;
		
		if(InventoryHUD_BG.mSelf.active || HelpDialog.mSelf.active)
			return;

		// The tutorial scene is entered with Mission2 set as the current mission.
		MissionSpawnManager.mCurrentMission = Missions.Mission2;
		
		ScreenFade.mSelf.StartFadeOut("TutorialMission", 3);
	}
	
	void m_ButtonHelp_OnMouseUp (object sender, int fingerID)
	{
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;
		
		if(InventoryHUD_BG.mSelf.active || HelpDialog.mSelf.active)
			return;

        HelpDialog.mSelf.Show("MISSION MAP HELP", "MainCamera", 
                "This is the Mission Selection Map.\n\nTo select a mission either Tap on a mission\nor drag the map until the center crosshair is\nclose to the desired mission and release the map.",

                "Once a mission is selected its details will\nappear in the top right corner of the map.\n\nPress the \"Start Mission\" button to play\nthe selected mission.",

                "Each mission has a star requirement that must be\nreached before the mission can be played.", 

                "Stars are earned by completing missions under a\ncertain time, by taking less than a certain amount\nof damage and by killing a certain a precentage\nof enemies.");
	}
	#endregion
	
	/// <summary>
	/// The split follows enum order: indices up to Mission30 are base missions, Mission31 to
	/// Mission48 are deep space, and TheEnd is the end game. Length or an out-of-range value logs
	/// an error in the editor and also yields EndGame.
	/// </summary>
	public static MissionGroup GetGroupForMission(Missions mission)
	{
		if(mission <= Missions.Mission30)
		{	
			return MissionGroup.BaseMissions;
		}
        else if (mission <= Missions.Mission48)
		{
			return MissionGroup.DeepSpace;
		}
        else if (mission == Missions.TheEnd)
		{
			return MissionGroup.EndGame;
		}
		
		if(Application.isEditor)
			Debug.LogError("Missing implemenetation for " + mission.ToString() );
		
		return MissionGroup.EndGame;
	}
	
	/// <summary>
	/// Shows the first child of the response's root element as the user's score. An empty root, or
	/// any exception while parsing or reading attributes, hides the score tab through
	/// SetUserScore(0, 0).
	/// </summary>
	void LoadLeaderBoardResult(string xml)
	{
		try
		{
			XmlDocument Data = new XmlDocument();
			Data.LoadXml( xml);
			
			if(Data.DocumentElement.ChildNodes.Count > 0)
			{
				mSelf.SetUserScore( 
					SharedCode.GetAttributeValue_Int(Data.DocumentElement.ChildNodes[0], "UserAccountID"),
					SharedCode.GetAttributeValue_Long(Data.DocumentElement.ChildNodes[0], "score")
				);
			}
			else
			{
				mSelf.SetUserScore( 0, 0);
			}	
			Data = null;
		}
		catch(Exception)
		{
			mSelf.SetUserScore( 0, 0);
		}
	}
	
	/// <summary>
	/// Rebuilds each anchor's star total from the saved XML. For every mission index up to the
	/// highest completed, it sums the Health_Stars, Time_Stars and Kills_Stars attributes of the
	/// Missions/&lt;enum name&gt; node. For example, 2 + 1 + 3 gives 6. Missions without data get
	/// 0, and every anchor then refreshes its captions.
	/// </summary>
	void AssignCurrentStarCounts()
	{
		XmlDocument doc = new XmlDocument();
		string data = SharedCode.Prefs_ReadXml(Profiles.PrefsKey);
		
		XmlNode rootSaveGameNode = null;
		// With no saved data or no current profile, rootSaveGameNode stays null and every anchor
		// gets 0 stars.
		if(!string.IsNullOrEmpty(data) && Profiles.mCurrentProfile != string.Empty)
		{
			doc.LoadXml(data);
			
			rootSaveGameNode = 
				SaveSlots.GetSaveGameNodeForID(ref doc, SaveSlots.mCurrentSaveGameID);
		}
		
		//build xml to described mission stars
		for(int i = 0; i<(int)Missions.Length; i++)
		{
			MissionAnchor.mMissionAnchors[i].m_StarsUnlockedThisMission = 0;
			
			int stars = 0;
			//Don't process missions that don't have stars
			if(rootSaveGameNode != null && i <= LevelManager.mPlayerInfo.m_HighestMissionCompleted)
			{
				// The node name is the enum name, such as Mission12, so renaming an enum member
				// detaches it from its saved stats.
				XmlNode stat = rootSaveGameNode.SelectSingleNode("Missions/" + ((MissionMap.Missions)i).ToString());
				if(stat != null)
				{
					// The loop runs over every RowType value; values other than the three handled
					// in the switch add nothing.
					for(int j = 0; j<(int)MissionMapStarRow.RowType.Length; j++)
					{
						if(stat != null)
						{
							switch((MissionMapStarRow.RowType)j)
							{
								case MissionMapStarRow.RowType.Health:
									stars += (SharedCode.ParseInt(stat.Attributes["Health_Stars"].InnerText));
									break;
								case MissionMapStarRow.RowType.Time:
									stars += (SharedCode.ParseInt(stat.Attributes["Time_Stars"].InnerText));
									break;
								case MissionMapStarRow.RowType.Kills:
									stars += (SharedCode.ParseInt(stat.Attributes["Kills_Stars"].InnerText));
									break;
							}
						}
					}
				}
			}
			
			MissionAnchor.mMissionAnchors[i].m_StarsUnlockedThisMission = stars;
			MissionAnchor.mMissionAnchors[i].InitCaptions();
		}
	}
	
	public static void UpdateAttributePointsCaption()
	{
		if(mSelf != null)
		{
			// N0 adds group separators without decimals; in a comma-grouping culture, 12345 shows
			// as "x 12,345".
			mSelf.m_AttributePoints.text = "x " + LevelManager.mPlayerInfo.m_AttributePoints.ToString("N0");
		}
	}

	public static void UpdateGoldCaption()
	{
		if(mSelf != null)
		{
			// C0 formats as currency with no decimals in the current culture; under en-US, 1500
			// shows as "$1,500".
			mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");
		}
	}

    public bool AutoCentering
    {
        get
        {
            return m_AutoCenteringSelectedMision;
        }
    }
	
	public bool Initialized
	{
		get
		{
			return m_Initialized;
		}
	}

    /// <summary>
    /// Counts unlocked anchors and compares the total with the count from the previous check. For
    /// example, 10 then 12 gives a difference of 2 and shows "New Missions Unlocked". A drop or no
    /// change shows nothing, but the new count is always stored.
    /// </summary>
    private void CheckNewMissionStatus()
    {
        int lastEnabledMission = 0;
        for (int i = 0; i < MissionAnchor.mMissionAnchors.Length; i++)
        {
            if (!MissionAnchor.mMissionAnchors[i].Locked)
                lastEnabledMission++;
        }

        int missionDif = lastEnabledMission - mLastEnabledMissionCount;
        if (missionDif > 0 && mLastEnabledMissionCount > -1)
        {
            if (missionDif == 1)
                MissionMapMessage.mSelf.Show("New Mission Unlocked");
            else
                MissionMapMessage.mSelf.Show("New Missions Unlocked");

			m_NewMissionsEnabled = true;
        }

        mLastEnabledMissionCount = lastEnabledMission;
    }


    /// <summary>
    /// Acts only when a fade-in completes. It glides to the mission after the last one played when
    /// all of these hold: a mission was completed last game, the next mission is not Mission1 and
    /// is unlocked, and the last one played is completed. Otherwise it snaps to the last mission
    /// played. For example, completing index 4 with index 5 unlocked glides to Mission6.
    /// </summary>
    private void mSelf_OnFadeComplete(ScreenFade.FadeState fadeState)
    {
        if (fadeState == ScreenFade.FadeState.FadeIn)
        {
            CheckNewMissionStatus();

            // This check keeps the next index a valid anchor. When the last mission played is the
            // final index, no centring happens here.
            if (LevelManager.mPlayerInfo.m_LastMissionPlayed + 1 < (int)Missions.Length)
            {
                Missions mission = (Missions)LevelManager.mPlayerInfo.m_LastMissionPlayed + 1;

                if (mMissionCompletedLastGame
                    && mission != Missions.Mission1
                    && !MissionAnchor.mMissionAnchors[(int)mission].Locked
                    && MissionAnchor.mMissionAnchors[LevelManager.mPlayerInfo.m_LastMissionPlayed].Completed)
                {
                    StartAutoCenterForMission(mission);
                }
                else
                {
                    CenterMapOnMission((Missions)LevelManager.mPlayerInfo.m_LastMissionPlayed);
                }
            }

            //Leader Board Priompt
			if(mMissionCompletedLastGame)
			{
	            // Shows at most one prompt per fade-in. The sign-in prompt comes first, once the
	            // highest completed index is at least 3 and this profile was never prompted.
	            // Otherwise the rating prompt shows from index 6, and its flag is a root attribute
	            // shared across profiles.
	            if (LevelManager.mPlayerInfo.m_HighestMissionCompleted >= 3 
						&& Profiles.GetProfileAttribute_Int("LeaderboardPrompted", 0) == 0)
	            {
					// Invoke looks methods up by name, so the method names passed here must match
					// the declarations below.
					if(m_NewMissionsEnabled)
						Invoke("CheckLeaderboardSignInStatus", 4);
					else
		                CheckLeaderboardSignInStatus();
	            }
	            else if (LevelManager.mPlayerInfo.m_HighestMissionCompleted >= 6
						 && SharedCode.ParseInt(Profiles.GetRootAttribute("RatingPrompt", "0")) == 0)
	            {
					if(m_NewMissionsEnabled)
						Invoke("CheckRatingPrompt", 4);
					else
						CheckRatingPrompt();
	            }
			}

            // Cleared so a later fade-in in this scene does not repeat the next-mission logic or
            // the prompts.
            mMissionCompletedLastGame = false;
			m_Initialized = true;
        }
    }

    /// <summary>
    /// Marks the profile as prompted before checking. It shows the sign-in prompt only when
    /// Profiles.GetUserIDs reports no stored user.
    /// </summary>
    void CheckLeaderboardSignInStatus()
    {
        if (LeaderboardSignInPrompt.mSelf != null)
        {
            //Only prompt once to sign in - even if user bypasses process
            Profiles.SetProfileAttribute("LeaderboardPrompted", "1");

            int userID;
            string name;

            if (!Profiles.GetUserIDs(out userID, out name))
            {
                LeaderboardSignInPrompt.mSelf.ShowPrompt();
            }
        }
    }

    /// <summary>
    /// Sets the root flag before showing the prompt, so the prompt appears once even if the user
    /// dismisses it.
    /// </summary>
    void CheckRatingPrompt()
    {
        if (RatingPrompt.mSelf != null)
        {
            //Only prompt once - even if user bypasses process
            Profiles.SetRootAttribute("RatingPrompt", "1");
            RatingPrompt.mSelf.ShowPrompt();
        }
    }

    /// <summary>
    /// Deactivates the map object while the inventory is shown; this handler does not reactivate
    /// it.
    /// </summary>
    private void m_ButtonShop_OnMouseUp(object sender, int fingerID)
    {
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;
		
        //Dismiss inventory or help menu
        if (InventoryHUD_BG.mSelf.active || HelpDialog.mSelf.active)
            return;

        InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.MissionMap);
        gameObject.SetActive(false);
    }

	void m_ButtonBack_OnMouseUp (object sender, int fingerID)
	{	
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;

        //Dismiss inventory or help menu
        if (InventoryHUD_BG.mSelf.active || HelpDialog.mSelf.active)
            return;
		
		ScreenFade.mSelf.StartFadeOut("SavedGames", 3);
	}
	
	/// <summary>
	/// Acts on the first selected anchor. A locked anchor shows a message, and index Length - 1
	/// plays the ending sequence. A mission after Mission30 without mission_pack_1 purchased (count
	/// not 1) opens the ADD-INS menu. Any other mission becomes the current mission and loads
	/// GlobalMission, and with no selected anchor nothing happens.
	/// </summary>
	void m_ButtonStart_OnMouseUp (object sender, int fingerID)
	{
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;

		//Dismiss inventory or help menu
        if (InventoryHUD_BG.mSelf.active || mSelf.m_IgnoreInputUntil >= Time.time || HelpDialog.mSelf.active)
			return;
		
		for(int i = 0; i<(int)Missions.Length; i++)
		{
			if(MissionAnchor.mMissionAnchors[i].Selected == true)
			{
				if(MissionAnchor.mMissionAnchors[i].Locked == true)
				{
					MissionMapMessage.mSelf.Show("Not Enough Stars");
				}
                else if (i == (int)Missions.Length - 1)
                {
                    ScreenFade.mSelf.StartFadeOut("GameOverSequence", 1);
                }
				else if(i > (int)Missions.Mission30 && SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.mission_pack_1) != 1)
				{
					InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.MissionMap);
                    InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
				}
				else
				{
                    MissionSpawnManager.mCurrentMission = (Missions)i;
					ScreenFade.mSelf.StartFadeOut("GlobalMission", 0.5f);
				}

				return;//match is made
			}
		}
	}
	
	void m_ButtonCredits_OnMouseUp (object sender, int fingerID)
	{
		if(LeaderboardSignInPrompt.mSelf.gameObject.active)
			return;
		
		if(InventoryHUD_BG.mSelf.active || HelpDialog.mSelf.active)
			return;
		
		ScreenFade.mSelf.StartFadeOut("Credits", 3);
	}
	
	/// <summary>
	/// Detaches from ScreenFade and WebInterface. Removing a freshly created delegate works because
	/// delegate equality compares the target and the method.
	/// </summary>
	void OnDestroy()
	{
		WebInterface.mSelf.OnDownloadLeaderBoard -= new WebInterface.OnDownloadLeaderBoardComplete_EventHandler(mSelf_OnDownloadLeaderBoard);
		ScreenFade.mSelf.OnFadeComplete -= new ScreenFade.OnFadeComplete_EventHandler(mSelf_OnFadeComplete);
	}

	/// <summary>
	/// Order matters here. The fade handler is attached before any fade-in completes, the line
	/// parameters are set before InitLines builds the line, and the details box is initialised
	/// before CenterMapOnMission calls ForceOpen on it.
	/// </summary>
	void Start()
	{
		ScreenFade.mSelf.OnFadeComplete += new ScreenFade.OnFadeComplete_EventHandler(mSelf_OnFadeComplete);
		WebInterface.mSelf.OnDownloadLeaderBoard += new WebInterface.OnDownloadLeaderBoardComplete_EventHandler(mSelf_OnDownloadLeaderBoard);

		LeaderBoardSignIn.mSelf.OnSignInComplete += new LeaderBoardSignIn.OnSignInComplete_EventHandler(mSelf_OnSignInComplete);

		Vector.SetCamera(Camera.main);
		
		Vector.SetLineParameters(m_LineColor, m_LineMaterial, m_LineWidth, 2.0f, -5, LineType.Discrete, Joins.Weld);
		InitLines();
		
		MissionMap.UpdateAttributePointsCaption();
        MissionMap.UpdateGoldCaption();

        MissionMapDetailsBox.mSelf.Initialize();
		
		m_ButtonStart.enabled = false;
		
		CenterMapOnMission((MissionMap.Missions)LevelManager.mPlayerInfo.m_LastMissionPlayed);

		Initialize();

		AssignCurrentStarCounts();

		//Refresh Leaderboard Score
		StartLeaderboardScoreDownload();
		
		//Handle add-ins
		AppGlobal.InitInstallID();
		WebInterface.mSelf.StartDownloadAddIns(SharedCode.AddIns.DataExists);
		
		WebInterface.mSelf.StartDownloadAddInsUsed(SharedCode.AddIns.DataExists);
		
		//Check profile validity, handle anyone that's trying to steal our app
		WebInterface.mSelf.StartCheckGameData(Profiles.DataExists);
		WebInterface.mSelf.StartCheckHacked();
	}

	/// <summary>
	/// A positive stored user ID shows "Loading Score..." and requests that user's leaderboard
	/// entry; the response arrives in mSelf_OnDownloadLeaderBoard. Without an ID, the score tab is
	/// hidden. This also runs again after sign-in completes.
	/// </summary>
	void StartLeaderboardScoreDownload()
	{
		int userID =  Profiles.GetUserID();
		if(userID > 0)
		{	
			mSelf.SetScoreCaption("Loading Score...");
			WebInterface.mSelf.StartDownloadLeaderBoard(userID);
		}
		else
		{
			mSelf.SetUserScore(0, 0);
		}
	}

	void mSelf_OnSignInComplete (LeaderBoardSignIn sender,bool complete)
	{
		StartLeaderboardScoreDownload();
	}

	void mSelf_OnDownloadLeaderBoard (string response)
	{
		LoadLeaderBoardResult(response);
	}
	
	/// <summary>
	/// Runs only once at least one mission is completed (highest index above -1). Anchors report
	/// through CreateLinePoints whether they built a segment, and the array is sized at two points
	/// per such anchor. Points are then copied in by anchor index.
	/// </summary>
	void InitLines()
	{
		if(LevelManager.mPlayerInfo.m_HighestMissionCompleted  > -1)
		{
            //Count enabled missions
            int enabledMissionCount = 0;
            for (int i = 0; i < MissionAnchor.mMissionAnchors.Length - mAnchorLengthOffset; i++)
            {
                if (MissionAnchor.mMissionAnchors[i].CreateLinePoints())
                    enabledMissionCount++;
            }

            m_AnchorsInitialized = true;

            m_LinePoints = new Vector3[enabledMissionCount * 2];
			
			for(int i = 0; i < MissionAnchor.mMissionAnchors.Length - (1 + mAnchorLengthOffset); i++)
			{
				if(MissionAnchor.mMissionAnchors[i].m_HasLines)
				{
					m_LinePoints[i * 2] = MissionAnchor.mMissionAnchors[i].m_linePoints[0];
					m_LinePoints[i * 2 + 1] = MissionAnchor.mMissionAnchors[i].m_linePoints[1];
				}
			}
			
			line = Vector.MakeLine("anchorLine", m_LinePoints);
			
		}		
	}
	
	/// <summary>
	/// LateUpdate runs after this frame's Update calls have moved the map, so segment ends are
	/// copied from their current positions before the whole line is redrawn. An index that throws
	/// is logged with the array length, and the loop continues.
	/// </summary>
	void LateUpdate()
	{
		if(line != null)
		{
			for(int i = 0; i < MissionAnchor.mMissionAnchors.Length - mAnchorLengthOffset; i++)
			{
				try
				{
					if(MissionAnchor.mMissionAnchors[i].m_HasLines)
					{
						m_LinePoints[i * 2] = MissionAnchor.mMissionAnchors[i].m_linePoints[0];
						m_LinePoints[i * 2 + 1] = MissionAnchor.mMissionAnchors[i].m_linePoints[1];
					}
				}
				catch
				{
					Debug.Log(i + " |" + m_LinePoints.Length);
				}
			}
			
			Vector.DrawLine3D(line);		
		}
	}

	/// <summary>
	/// Base missions are numbered from 1, and deep-space missions restart at 1 after Mission30.
	/// Numbers below 10 get a leading zero. For example, Mission5 (index 4) gives "Mission 05",
	/// Mission33 (index 32) gives 32 - 29 = 3 and "Deep Space 03", and TheEnd gives "The End".
	/// </summary>
	public static string GetDescriptionForMission(Missions mission)
	{
		string name = string.Empty;
		int index = 0;
		
		switch(GetGroupForMission(mission))
		{
			case MissionGroup.BaseMissions:
				name = "Mission";
				index = (int)mission + 1;
				break;
			case MissionGroup.DeepSpace:
				name = "Deep Space";
				index = (int)mission;
				index -= (int)Missions.Mission30;
				break;
			case MissionGroup.EndGame:
				return "The End";
				
			default:
				name = "Mission";
				index = (int)mission + 1;
				break;
		}
		
		return name + " " + (index < 10 ? "0" : string.Empty) + index.ToString ();
	}
	
	void Audio_PlayScroll()
	{
		// Plays only when a clip is assigned and sound is switched on, at the map's position and
		// the configured volume.
		if(m_ScrollBeep != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ScrollBeep, m_LocalTransform.position, SharedCode.GameOptions.SoundVolume);		
		}
	}

	void Initialize()
	{
		m_TotalStars.text = "x " + m_CurrentStarCount;
	}
	
	/// <summary>
	/// Shows the tab with arbitrary text, such as the loading message, in white.
	/// </summary>
	public void SetScoreCaption(string caption)
	{
		m_ScoreTab.gameObject.SetActive(true);
		m_TotalScore.text = caption;
		m_TotalScore.renderer.material.color = Color.white;
	}

	/// <summary>
	/// A user ID of 0 or below hides the tab. Otherwise the score shows with group separators, for
	/// example 1234567 as "SCORE:  1,234,567".
	/// </summary>
	public void SetUserScore(int userID, long score)
	{
		if(userID > 0)
		{
			m_ScoreTab.gameObject.SetActive(true);
			m_TotalScore.text = "SCORE:  " + score.ToString("n0");
			m_TotalScore.renderer.material.color = Color.white;
		}
		else
		{			
    		m_ScoreTab.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Snaps instantly: it translates the map by minus the anchor's x,y position, which puts an
	/// anchor that moves with the map at the origin. It also marks the anchor selected, opens the
	/// details box, resets the beep position, ends any drag and cancels auto-centring.
	/// </summary>
	public void CenterMapOnMission(Missions mission)
	{
		MissionMap.mSelectedMission = mission;
		MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].Selected = true;
		MissionMapDetailsBox.mSelf.ForceOpen();
		
		Vector3 pos = MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].m_Foreground.transform.position;	
		pos.z = 0;
		m_LocalTransform.Translate(-pos, Space.World);
		m_LastBeepPosition = m_LocalTransform.position;
		
		m_Pressed = false;
		m_AutoCenteringSelectedMision = false;
	}
	
	/// <summary>
	/// Moves the map toward putting the target anchor at the origin at m_AutoCenterSpeed units per
	/// second; at 60 fps, 2 * 0.0167 is about 0.033 units per frame. Once within one step, it stops
	/// moving, and a requested glide then ends and expands the details box.
	/// </summary>
	void AutoCenter()
	{
		Vector3 pos;
		if(m_AutoCenteringSelectedMision)
		{
			pos = MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].m_Foreground.transform.position;
		}
		else
		{
			// Without a requested target, the closest visible anchor becomes the selected mission
			// every frame.
			MissionMap.mSelectedMission = (Missions)GetClosestMissionIndex();
			pos = MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].m_Foreground.transform.position;
		}
		pos.z = 0;

		if(Vector3.Distance(Vector3.zero, pos) > Time.deltaTime * m_AutoCenterSpeed)
		{
			m_LocalTransform.Translate(-pos.normalized * Time.deltaTime * m_AutoCenterSpeed, Space.World);
		}
		else
		{
			if(m_AutoCenteringSelectedMision)
			{
				m_AutoCenteringSelectedMision = false;
				MissionMapDetailsBox.mSelf.Expand();
			}
		}
	}

	public void StartAutoCenterForMission(Missions mission)
	{
		MissionMap.mSelectedMission = mission;
		m_AutoCenteringSelectedMision = true;
	}

	/// <summary>
	/// GetClosestMissionIndex falls back to 0, so this returns anchor 0's position when no anchor
	/// is visible.
	/// </summary>
	Vector3 GetClosestMissionPosition()
	{
		int index = GetClosestMissionIndex();
		if(index > -1)
		{
			return MissionAnchor.mMissionAnchors[index].m_Foreground.transform.position;
		}
		
		return Vector3.zero;
	}
	
	/// <summary>
	/// Compares the x,y distances from the world origin of visible anchors only. Ties keep the
	/// earlier index, and with none visible it returns 0.
	/// </summary>
	int GetClosestMissionIndex()
	{
		float distance = 0;
		int index = -1;
		
		for(int i = 0; i<MissionAnchor.mMissionAnchors.Length; i++)
		{
			if(MissionAnchor.mMissionAnchors[i].Visible)
			{
				Vector3 v = MissionAnchor.mMissionAnchors[i].m_Foreground.transform.position;
				v.z = 0;
				float anchorDistance = Vector3.Distance(Vector3.zero, v);
				if(index == -1 ||  anchorDistance < distance)
				{
					index = i;
					distance = anchorDistance;
				}
			}
		}
		
		
		if(index > -1)
			return index;
		
		return 0;
	}
	
	bool UserDragging()
    {
        return !HelpDialog.mSelf.active && IsMouseDownInDragableBounds();
    }

	/// <summary>
	/// On multitouch devices outside the editor, any touch inside the bounds counts. Otherwise, the
	/// left mouse button must be held inside them.
	/// </summary>
	public static bool IsMouseDownInDragableBounds()
	{
		if(Input.multiTouchEnabled && !Application.isEditor)
		{
			for(int i = 0; i< Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if(IsPositionInDragableBounds(new Vector3(touch.position.x,touch.position.y)))
				{
					return true;	
				}
			}
		}
		else if(Input.GetMouseButton(0) && IsPositionInDragableBounds(Input.mousePosition))
		{
			return true;	
		}
		return false;
	}
	
	/// <summary>
	/// Edges count as inside. On a 1000x600 screen, x must lie in 50..950 and y in 60..540.
	/// </summary>
	public static bool IsPositionInDragableBounds(Vector3 position)
	{		
		if(position.x < Screen.width * mInnerBoundsOffset.x)
			return false;
		
		if(position.x > Screen.width - (Screen.width * mInnerBoundsOffset.x))
			return false;

		if(position.y < Screen.height * mInnerBoundsOffset.y)
			return false;
		
		if(position.y > Screen.height - (Screen.height * mInnerBoundsOffset.y))
			return false;
		
		return true;
	}

	/// <summary>
	/// Acts only with no fade running and no map message showing. A drag's first frame only records
	/// the pointer; later frames move the map the way the pointer travelled. When not dragging,
	/// AutoCenter runs, and a requested glide overrides any drag.
	/// </summary>
	void Update()
	{
        if (ScreenFade.mSelf.CurrentState == ScreenFade.FadeState.None && !MissionMapMessage.mSelf.active)
        {
            if (m_AutoCenteringSelectedMision || !UserDragging())
                m_Pressed = false;
            else
            {
                if (!m_Pressed)
                {
                    m_PressPosition = Input.mousePosition;
                }

                m_Pressed = true;
            }

            if (m_Pressed)
            {
                Vector3 direction = Input.mousePosition - m_PressPosition;
                m_PressPosition = Input.mousePosition;
                MoveMap(direction);
            }
            else if (!UserDragging())
            {
                AutoCenter();
            }
        }
	}
	
	public void MoveMap(Vector3 direction)
	{
		// Only the direction of the drag is used, not its length. At the default speed of 4 and 60
		// fps, each frame moves about 0.067 units, and a zero vector stays zero.
		direction.Normalize();
		direction.z = 0;
		direction *= Time.deltaTime * m_ScrollSpeed;

		EnforceBounds(ref direction);
		m_LocalTransform.Translate(direction, Space.World);
		
		if(SharedCode.CalculateDistance2D(m_LastBeepPosition, m_LocalTransform.position) > 0.25f)
		{
			Audio_PlayScroll();
			m_LastBeepPosition = m_LocalTransform.position;
		}
	}

	/// <summary>
	/// Adjusts the step so the background edge stays within the padding of each overlay edge. For
	/// example, with overlay min x at -10 and padding 4, a step that would put background min x at
	/// -5 (past -6) has its x reduced by 1, landing at -6.
	/// </summary>
	private void EnforceBounds(ref Vector3 direction)
	{
		Vector3 bgUpper = m_MapBG.bounds.max + direction;
		Vector3 bgLower = m_MapBG.bounds.min + direction;
		Vector3 overUpper = m_MapOverlay.bounds.max;
		Vector3 overLower = m_MapOverlay.bounds.min;
		
		if(bgLower.x > overLower.x + overlaypadding.x)
		{
			direction.x -= bgLower.x - (overLower.x +overlaypadding.x);
		}
		
		if(bgLower.y > overLower.y + overlaypadding.y)
		{
			direction.y -= bgLower.y - (overLower.y +overlaypadding.y);
		}
		
		if(bgUpper.x < overUpper.x - overlaypadding.x)
		{
			direction.x += overUpper.x - overlaypadding.x - bgUpper.x;
		}
		if(bgUpper.y < overUpper.y - overlaypadding.y)
		{
			direction.y += overUpper.y - overlaypadding.y - bgUpper.y;
		}
	}
}
