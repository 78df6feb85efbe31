/*
 * Marks one mission on the mission map and decides whether it is shown, locked, completed or
 * selected. In Awake each anchor registers itself in mMissionAnchors by its mission enum value.
 * The click handler and line builder reach other anchors through that table, so those slots must
 * be filled before they run. Star thresholds come from summing per-type requirements of all
 * earlier missions at the current difficulty and are compared against
 * MissionMap.mSelf.m_CurrentStarCount. Once the map is initialized, Update selects whichever
 * anchor's foreground lies under the world origin's screen position, and selection drives the
 * start button and the details box.
 */
using UnityEngine;

public class MissionAnchor : MonoBehaviour
{
    public TextMesh             m_Title;
    public MissionMap.Missions  m_Mission;
    /// <summary>
    /// Indexed by the mission enum value, one entry for each mission.
    /// </summary>
    public static MissionAnchor[] mMissionAnchors = new MissionAnchor[(int)MissionMap.Missions.Length];

    private Clickable3DObject   m_Clickable3DObject;
    private Transform           m_LocalTransform;
    /// <summary>
    /// Awake switches its renderer off, so it must be assigned.
    /// </summary>
    public Transform            m_EndPoint = null;
    public Vector3              m_StartPointOffset;
    public Vector3              m_ElbowOffset;
    public AnchorCorner         m_AnchorCorner;
    public Transform            m_Foreground;
    public MeshRenderer         m_ForegroundOverlay;
    public MeshRenderer         m_IncompleteIcon;
    public MeshRenderer         m_LockedIcon;
    public MeshRenderer         m_CompletedIcon;
    public Material             m_RedText;
    private bool                m_Selected = false;
    /// <summary>
    /// Counter shared by all anchors. Each Awake takes the current value as its own m_Identity and
    /// then bumps it, so every anchor gets a distinct number for the click handler to compare.
    /// </summary>
    private static int          mLastIdentity = 0;
    private int                 m_Identity;
    private int                 m_PointsIndex = -1;

    [HideInInspector]
    public bool                 m_Completed = false;
    [HideInInspector]
    public MissionSpawnManager.MissionType     m_MissionType;
    [HideInInspector]
    public int                  m_StarsUnlockedThisMission = 0;
    [HideInInspector]
    public Vector3[]            m_linePoints;
    [HideInInspector]
    public bool                 m_HasLines = false;
    [HideInInspector]
    public int                  m_starRequirement = -1;

    public int StarsRequired 
    {
        get 
        { 
            if (m_starRequirement == -1)
            {
                InitStarRequirement();
            }
            return m_starRequirement;
        }
    }
    //These part of the unlockable missions
    public bool Visible
    {
       get 
       {
           // TheEnd appears once m_HighestMissionCompleted reaches 29. Any other mission appears
           // when its enum value is at most one past the highest completed, so with 4 completed,
           // missions up to value 5 are visible.
           return ((m_Mission == MissionMap.Missions.TheEnd) && (LevelManager.mPlayerInfo.m_HighestMissionCompleted) >= 29) || (m_Mission <= (MissionMap.Missions)LevelManager.mPlayerInfo.m_HighestMissionCompleted + 1);
       }
    }

    public int GetMaxStarRequirementforType(MissionSpawnManager.MissionType type)
    {
       // Returns the hardest-difficulty counts (boss 6, sequence 3, henchmen 9) whatever the
       // difficulty, and 0 for any other type. InitCaptions uses it as the full star count for a
       // mission.
       int value = 0;
       switch (type)
       {
           case MissionSpawnManager.MissionType.BossBattle:
               {
                   value = 6;
                   break;
               }
           case MissionSpawnManager.MissionType.Sequence:
               {
                   value = 3;
                   break;
               }
           case MissionSpawnManager.MissionType.HenchmenBattle:
               {
                   value = 9;
                   break;
               }
       }
        return value;
    }

    public static int GetStarRequirementforType(MissionSpawnManager.MissionType type)
    {
        int value = 0;
        // Per-type stars needed at each difficulty, for boss, sequence and henchmen: Easy 2/1/3,
        // Normal 3/2/6, and any other difficulty 6/3/9. Other types add 0.
        switch (SaveSlots.mCurrentDifficulty)
        {
            case SaveSlots.Difficulty.Easy:
                {
                    switch (type)
                    {
                        case MissionSpawnManager.MissionType.BossBattle:
                            {
                                value = 2;
                                break;
                            }
                        case MissionSpawnManager.MissionType.Sequence:
                            {
                                value = 1;
                                break;
                            }
                        case MissionSpawnManager.MissionType.HenchmenBattle:
                            {
                                value = 3;
                                break;
                            }
                    }
                    break;
                }
            case SaveSlots.Difficulty.Normal:
                {
                    switch (type)
                    {
                        case MissionSpawnManager.MissionType.BossBattle:
                            {
                                value = 3;
                                break;
                            }
                        case MissionSpawnManager.MissionType.Sequence:
                            {
                                value = 2;
                                break;
                            }
                        case MissionSpawnManager.MissionType.HenchmenBattle:
                            {
                                value = 6;
                                break;
                            }
                    }
                    break;
                }
            default:
                {
                    switch (type)
                    {
                        case MissionSpawnManager.MissionType.BossBattle:
                            {
                                value = 6;
                                break;
                            }
                        case MissionSpawnManager.MissionType.Sequence:
                            {
                                value = 3;
                                break;
                            }
                        case MissionSpawnManager.MissionType.HenchmenBattle:
                            {
                                value = 9;
                                break;
                            }
                    }
                    break;
                }
        }
        return value;
    }

    private void InitStarRequirement()
    {
        if (m_Mission == MissionMap.Missions.TheEnd)
        {
            // TheEnd takes its displayed requirement from the total up to Mission31.
            m_starRequirement = GetTotalStarsToUnlockMission(MissionMap.Missions.Mission31);
        }
        else
        {
            m_starRequirement = GetTotalStarsToUnlockMission(m_Mission);
        }
    }

    public static int GetTotalStarsToUnlockMission(MissionMap.Missions mission)
    {
        int result = 0;
        //Loop
        for (int i = 1; i <= (int)mission; i++)
        {
            if (i != 48)
            {
                result += GetStarRequirementforType(MissionSpawnManager.GetMissionType((MissionMap.Missions)i - 1));
            }
        }
        return result;
    }

    public bool Locked
    {
        get 
        {
            if (m_Mission == MissionMap.Missions.TheEnd)
            {
                // TheEnd's lock uses the total up to Mission30 rather than StarsRequired, and
                // debug mode does not lift it.
                return GetTotalStarsToUnlockMission(MissionMap.Missions.Mission30) > MissionMap.mSelf.m_CurrentStarCount;
            }
            return (!MissionMap.mDebugMode && StarsRequired > MissionMap.mSelf.m_CurrentStarCount);
        }
    }

    public bool Completed
    {
        get
        {

            return m_Completed;
        }
    }

    public bool Selected
    {
        get
        {
            return m_Selected;
        }
        set 
        {
            // An anchor that is not visible can only be deselected, and it leaves the start button
            // and details box alone.
            if (Visible)
            {
                if (value)
                {

                    // While the map is auto-centering, the start button stays disabled and the
                    // details box is not expanded.
                    MissionMap.mSelf.m_ButtonStart.enabled = !MissionMap.mSelf.AutoCentering;
                    if (m_Mission == MissionMap.Missions.TheEnd)
                    {
                        MissionMap.mSelf.m_ButtonStart.m_Text.text = "The End";
                    }
                    else
                    {
                        MissionMap.mSelf.m_ButtonStart.m_Text.text = "Start Mission";
                    }

                }
                else if (m_Selected)
                {
                    // Only deselecting an anchor that was selected disables the button; setting
                    // false on an unselected anchor changes nothing here.
                    MissionMap.mSelf.m_ButtonStart.enabled = false;
                }
                if (MissionMapDetailsBox.mSelf != null)
                {
                    if (value)
                    {
                        if (!MissionMap.mSelf.AutoCentering)
                        {
                            MissionMapDetailsBox.mSelf.Expand();
                        }
                    }
                    else if (m_Selected)
                    {
                        MissionMapDetailsBox.mSelf.Collapse();

                    }
                }
                m_Selected = value;
                m_ForegroundOverlay.enabled = m_Selected;
            }
            else
            {
                m_Selected = false;
            }
        }
    }

    void Awake()
    {
        m_LocalTransform = transform;
        m_Clickable3DObject = GetComponentInChildren<Clickable3DObject>();
        m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Clickable3DObject_OnMouseUp);
        m_Clickable3DObject.m_PressClip = MusicController.EffectClip.MissionAnchorPress;
        m_EndPoint.renderer.enabled = false;
        // Slot keyed by the mission's enum value; if two anchors share an m_Mission, only the one
        // that woke later stays in the table.
        mMissionAnchors[(int)m_Mission] = this;
        m_Identity = mLastIdentity;
        mLastIdentity++;
        m_MissionType = MissionSpawnManager.GetMissionType(m_Mission);
    }

    void Start()
    {
        InitStarRequirement();
        Selected = false;
        if (Visible == false)
        {
            gameObject.SetActive(false);
        }
    }

    public void InitCaptions()
    {
        // A mission counts as completed when its stars reach the hardest-difficulty maximum, e.g.
        // 6 for a boss battle, whatever the current difficulty.
        m_Completed = (m_StarsUnlockedThisMission >= GetMaxStarRequirementforType(m_MissionType));
        m_LockedIcon.enabled = Locked;
        m_IncompleteIcon.enabled = (Completed == false && Locked == false);
        m_CompletedIcon.enabled = Completed;
        if (Locked)
        {
            // A locked anchor shows the number of stars it needs, in the red material.
            m_Title.text = StarsRequired + string.Empty;
            m_Title.renderer.sharedMaterial = m_RedText;
        }
        else if (m_Mission == MissionMap.Missions.TheEnd)
        {
            m_LockedIcon.enabled = false;
            m_IncompleteIcon.enabled = false;
            m_CompletedIcon.enabled = false;
            m_Title.renderer.enabled = true;
            m_Title.text = "The End";
            Vector3 localPosition = m_Title.transform.localPosition;
            localPosition.z = 0f;
            m_Title.transform.localPosition = localPosition;
        }
        else if (m_Completed)
        {
            m_Title.renderer.enabled = false;
        }
        else
        {
            // Otherwise shows progress, e.g. "2 / 6" for a boss battle with two stars earned.
            m_Title.text = m_StarsUnlockedThisMission + " / " + GetMaxStarRequirementforType(m_MissionType);
        }
    }

    //Create the line points
    public bool CreateLinePoints()
    {
        // Needs the next mission's anchor to be registered, and missions with a value of 48 or
        // more draw no line. The next anchor must also be visible, so the path stops at the first
        // hidden mission.
        if ((int)m_Mission < 48 && mMissionAnchors[(int)m_Mission + 1].Visible)
        {
            m_linePoints = new Vector3[2];
            m_linePoints[0] = m_LocalTransform.position;
            m_linePoints[1] = mMissionAnchors[(int)m_Mission + 1].m_LocalTransform.position;
            // Both ends are pushed 1 unit along z and the far end 0.01 up on y, the same offsets
            // SetLinePositions applies.
            m_linePoints[1].y += 0.01f;
            m_linePoints[0].z += 1.0f;
            m_linePoints[1].z += 1.0f;
            m_HasLines = true;
            return true;
        }
        return false;
    }
    public void SetLinePositions()
    {
        // Runs in every LateUpdate, after anchors may have moved, and keeps both ends on this
        // anchor and the next one. Nothing happens until CreateLinePoints has succeeded.
        if (m_HasLines)
        {
            m_linePoints[0] = m_LocalTransform.position;
            m_linePoints[1] = mMissionAnchors[(int)m_Mission + 1].m_LocalTransform.position;
            m_linePoints[1].y += 0.01f;
            m_linePoints[0].z += 1.0f;
            m_linePoints[1].z += 1.0f;
        }
    }

    void m_Clickable3DObject_OnMouseUp(object sender, int fingerID)
    {
        // Clicks are ignored while the help dialog is open.
        if (HelpDialog.mSelf.gameObject.activeInHierarchy == false)
        {
            for (int i = 0; i < mMissionAnchors.Length; i++)
            {
                // Every table slot is visited, so all of them must be filled. Only the clicked
                // anchor, matched by m_Identity, ends up selected if it is visible, and the map
                // then auto-centers on it.
                mMissionAnchors[i].Selected = (mMissionAnchors[i].m_Identity == m_Identity);
                if (mMissionAnchors[i].Selected)
                {
                    MissionMap.mSelf.StartAutoCenterForMission(mMissionAnchors[i].m_Mission);
                }
            }
        }
    }

    void Update()
    {
        if (MissionMap.mSelf.Initialized)
        {
            if (Visible == false)
            {
                gameObject.SetActive(false);
            }
            else
            {
                // The anchor whose foreground bounds are hit by the ray through the world origin's
                // screen point becomes selected, and every other visible anchor is deselected.
                Selected = IsScreenPositionInBounds(Vector3.zero);
            }
        }
    }
    void LateUpdate()
    {
        SetLinePositions();
    }

    public bool IsScreenPositionInBounds(Vector3 worldPosition)
    {
        // Projects the world point onto the screen with the first camera, casts a ray back from
        // that screen point, and tests it against the foreground renderer's world-space bounds.
        Ray ray = Camera.allCameras[0].ScreenPointToRay(Camera.allCameras[0].WorldToScreenPoint(worldPosition));
        Bounds foregroundBounds = m_Foreground.renderer.bounds;
        return foregroundBounds.IntersectRay(ray);
    }

    public enum AnchorCorner
    {
        TopLeft = 0,
        TopRight = 1
    }
}
