/*
 * Shows the end-of-mission summary, which fades in and then reveals its stat rows one after
 * another. Show clears the rows, hides captions and buttons, and starts a fade-in. When the
 * fade-in completes, SetRowCaptions fills every row from scene info and runs row 0. Each row's
 * completion event runs the next row until the last row for the mission type, and then the saving
 * message and buttons appear. The mission type, read in Awake, decides how many rows are shown and
 * run.
 */
using UnityEngine;
using System.Xml; 
using static SharedCode;

public class MissionSummary : MonoBehaviour
{
    public static MissionSummary mSelf;

    private MeshFadeRecursive m_MeshFadeRecursive;

    public MeshRenderer m_MeshRendererBG;
    
    public MissionSummaryStatRow[] m_MissionSummaryStatRows;

    public Clickable3DObject m_ReplayMission;
    public Clickable3DObject m_NextMission;
    
    private MissionSpawnManager.MissionType m_MissionType;

    void Awake()
    {
        mSelf = this;

        m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
        m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);
        
        m_ReplayMission.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ReplayMission_OnMouseUp);
        m_NextMission.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_NextMission_OnMouseUp);
        
        // m_MissionType is only assigned here, so the row count follows the mission selected when
        // this object woke.
        m_MissionType = MissionSpawnManager.GetMissionType(MissionMap.mSelectedMission);

        // Three rows are hard-coded, so the inspector array needs at least three entries.
        for (int i = 0; i < 3; i++)
            m_MissionSummaryStatRows[i].OnRowComplete += new MissionSummaryStatRow.OnRowComplete_EventHandler(MissionSummary_OnRowComplete);
    }

    void m_MeshFadeRecursive_OnFadeComplete(MeshFadeRecursive.FadeState fadeState)
    {
        switch (fadeState)
        {
            case MeshFadeRecursive.FadeState.FadeIn:
                SetRowCaptions();
                break;
            case MeshFadeRecursive.FadeState.FadeOut:
                break;
        }
    }

    void MissionSummary_OnRowComplete(MissionSummaryStatRow sender)
    {
        // maxCount is the index of the last row to run. HenchmenBattle uses 2, so all three rows
        // run. BossBattle uses 1: row 0 completes, 0 < 1 runs row 1, then row 1 completes and 1 <
        // 1 fails, so the buttons appear. Sequence and any unlisted type use 0, so only row 0
        // runs.
        int maxCount = 0;

        switch (m_MissionType)
        {
            case MissionSpawnManager.MissionType.HenchmenBattle:
                maxCount = 2;
                break;

            case MissionSpawnManager.MissionType.BossBattle:
                maxCount = 1;
                break;

            case MissionSpawnManager.MissionType.Sequence:
                maxCount = 0;
                break;
        }

        if (sender.m_RowType < (MissionMapStarRow.RowType)maxCount)
        {
            // The next row is found by RowType + 1, so the array order must match RowType order,
            // with the row at index i having RowType i.
            m_MissionSummaryStatRows[(int)(sender.m_RowType + 1)].RunRow();
        }
        else
        {
            SavingMessage.mSelf.Show(true);
            ToggleButtons(true);
        }
    }

    void m_NextMission_OnMouseUp(object sender, int fingerID)
    {
        MissionMap.mMissionCompletedLastGame = true;
        LevelManager.ExitMission();
    }

    void m_ReplayMission_OnMouseUp(object sender, int fingerID)
    {
        ScreenFade.mSelf.StartFadeOut(string.Empty, 0.4f);
        // The restart waits MissionMenu's shared delay, so changing mCheckpointLoadDelay changes
        // both screens.
        Invoke("RestartLevel", MissionMenu.mCheckpointLoadDelay);
    }

    void RestartLevel()
    {
        LevelManager.mSelf.ReStartLevel();
        ScreenFade.mSelf.StartFadeIn(0.35f);
    }

    void Start()
    {

    }

    void SetRowCaptions()
    {
        XmlNode missionNode = PlayerInfo.GetMissionNode();

        // Every row is filled, whatever the mission type. ToggleStatRows afterwards decides which
        // rows are visible, and the array must hold at least RowType.Length entries.
        for (int i = 0; i < (int)MissionMapStarRow.RowType.Length; i++)
        {
            string value = string.Empty;
            string[] goals = null;
            int starCount = 0;
            int colorInt = 0;

            LevelManager.mSceneInfo.GetMissionStatValuesForRowType(MissionMap.mSelectedMission, (MissionMapStarRow.RowType)i, out value, out goals, out starCount, out colorInt, missionNode);
            m_MissionSummaryStatRows[i].SetValues(value, goals, starCount, colorInt);
        }

        // Rows are toggled before RunRow because RunRow only types the caption when the row is
        // enabled.
        ToggleStatRows(true);
        m_MissionSummaryStatRows[0].RunRow();
    }

    public void ToggleStatRows(bool show)
    {
        if (show == false)
        {
            for (int i = 0; i < 3; i++)
                m_MissionSummaryStatRows[i].Toggle(show);
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                // BossBattle shows rows 0 and 1 and Sequence shows only row 0, which matches the
                // maxCount values in MissionSummary_OnRowComplete. Other types leave the rows as
                // they were.
                switch (m_MissionType)
                {
                    case MissionSpawnManager.MissionType.HenchmenBattle:
                        m_MissionSummaryStatRows[i].Toggle(true);
                        break;

                    case MissionSpawnManager.MissionType.BossBattle:
                        m_MissionSummaryStatRows[i].Toggle(i != 2);
                        break;

                    case MissionSpawnManager.MissionType.Sequence:
                        m_MissionSummaryStatRows[i].Toggle(i == 0);
                        break;
                }
            }
        }
    }

    void Update()
    {
    }
    
    public void ResetInfo()
    {
        for (int i = 0; i < 3; i++)
            m_MissionSummaryStatRows[i].ClearRow();
    }
    
    public void Show()
    {
        gameObject.SetActive(true);

        // The rows are cleared and hidden before the fade starts, and the buttons stay hidden
        // until the last row reports completion.
        ResetInfo();
        ToggleCaptions(false);
        ToggleButtons(false);
        
        m_MeshFadeRecursive.StartFadeIn(0.5f);
    }

    public void ToggleCaptions(bool show)
    {
        
        ToggleStatRows(show);
    }

    public void ToggleButtons(bool show)
    {
        m_ReplayMission.gameObject.SetActive(show);
        m_NextMission.gameObject.SetActive(show);
    }
}
