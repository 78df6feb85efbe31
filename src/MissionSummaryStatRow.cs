/*
 * Animates one summary row as a chain of typing events: caption, then value, then the "Goals:"
 * label, then each goal value in turn. As each goal value finishes, the next star is revealed, and
 * after the last goal value OnRowComplete fires. SetValues must be called before RunRow because it
 * stores the caption, value, star counts and goals the chain uses. When the "Goals:" label
 * finishes, SetStarCount colors the stars and credits any newly earned stars to the leaderboard
 * stat and the score.
 */
using UnityEngine;

public class MissionSummaryStatRow : MonoBehaviour
{
    public delegate void OnRowComplete_EventHandler(MissionSummaryStatRow sender);
    public event OnRowComplete_EventHandler OnRowComplete;

    /// <summary>
    /// Picks the caption in SetValues. MissionSummary also treats it as this row's index.
    /// </summary>
    public MissionMapStarRow.RowType m_RowType;

    public MeshRenderer[] m_Stars;

    public Color m_StarEmptyColor = Color.gray;
    
    public TypingText m_TypingText_Caption;
    public TypingText m_TypingText_Value;
    public TypingText m_TypingText_GoalCaption;
    public TypingText[] m_TypingText_GoalValues;

    private MeshRenderer[] m_MeshRenderers;

    private string m_Caption = string.Empty;
    private string m_Value = string.Empty;
    private int m_StarCount = 0;
    /// <summary>
    /// Stars already held before this run. Only the difference above this count is credited.
    /// </summary>
    private int m_StarsExisting = 0;
    private Color m_StarfilledColor;

    private bool m_RowEnabled = false;

    private string[] m_Goals;
    private int m_GoalValueIndex = 0;

    void Awake()
    {
        m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
        // The filled color is taken from the first star's material, so m_Stars must not be empty.
        m_StarfilledColor = m_Stars[0].renderer.material.color;

        m_TypingText_Caption.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_Caption_OnTypingComplete);
        m_TypingText_GoalCaption.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_GoalCaption_OnTypingComplete);
        m_TypingText_Value.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_Value_OnTypingComplete);

        for (int i = 0; i < m_TypingText_GoalValues.Length; i++)
            m_TypingText_GoalValues[i].OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(MissionSummaryStatRow_OnTypingComplete);
    }

    /// <summary>
    /// One handler serves every goal value text, and m_GoalValueIndex tracks which one just
    /// finished. With three goals, the first finishing enables star 0 and types goal 1, the second
    /// enables star 1 and types goal 2, and the third enables star 2. The index then reaches 3 and
    /// OnRowComplete fires.
    /// </summary>
    void MissionSummaryStatRow_OnTypingComplete(TypingText sender)
    {
        if (m_GoalValueIndex < m_Stars.Length)
            m_Stars[m_GoalValueIndex].enabled = true;

        m_GoalValueIndex++;
        
        if (m_GoalValueIndex < m_TypingText_GoalValues.Length)
            m_TypingText_GoalValues[m_GoalValueIndex].SetText(m_Goals[m_GoalValueIndex]);
        else if (OnRowComplete != null)
            OnRowComplete(this);
    }

    void m_TypingText_GoalCaption_OnTypingComplete(TypingText sender)
    {
        // Stars are colored and scores credited here, midway through the animation, each time the
        // chain reaches the goals.
        SetStarCount(m_StarCount, m_StarsExisting);
        
        m_GoalValueIndex = 0;
        m_TypingText_GoalValues[m_GoalValueIndex].SetText(m_Goals[m_GoalValueIndex]);
    }

    void m_TypingText_Caption_OnTypingComplete(TypingText sender)
    {
        m_TypingText_Value.SetText(m_Value);
    }

    void m_TypingText_Value_OnTypingComplete(TypingText sender)
    {
        m_TypingText_GoalCaption.SetText("Goals:");
    }

    public void SetValues(string value, string[] goals, int starCount, int starsExisting)
    {
        // ClearRow calls SetStarCount(0, 0), which resets the star count without crediting
        // anything before the new values are stored.
        ClearRow();

        switch (m_RowType)
        {
            case MissionMapStarRow.RowType.Health:
                m_Caption = "Ship Damage:";
                break;

            case MissionMapStarRow.RowType.Time:
                m_Caption = "Mission Time:";
                break;

            case MissionMapStarRow.RowType.Kills:
                m_Caption = "Enemies Killed:";
                break;
        }

        m_Value = value;
        m_StarCount = starCount;
        m_StarsExisting = starsExisting;
        
        // The goals are stored in reverse, so {"a","b","c"} is typed as c, b, a. The incoming
        // array needs at least three entries.
        m_Goals = new string[3];
        m_Goals[0] = goals[2];
        m_Goals[1] = goals[1];
        m_Goals[2] = goals[0];
    }

    public int StarCount
    {
        get { return m_StarCount; }
    }
    
    public TypingText TypingText
    {
        get { return m_TypingText_Caption; }
    }

    /// <summary>
    /// New stars are count minus existingStars. With count 3, existing 1 and a difficulty
    /// multiplier of 1.5, the stars stat rises by 2 and the score by (int)(2 * 1000 * 1.5) = 3000.
    /// If count is not above existing, nothing is credited.
    /// </summary>
    public void SetStarCount(int count, int existingStars)
    {
        m_StarCount = count;

        for (int i = 0; i < m_Stars.Length; i++)
            m_Stars[i].material.color = i < m_StarCount ? this.m_StarfilledColor : this.m_StarEmptyColor;

        if (m_StarCount > 0)
        {
            // Existing stars are only updated when at least one star is earned, so a count of 0
            // keeps the previous value.
            m_StarsExisting = existingStars;

            int newStarsEarned = m_StarCount - m_StarsExisting;

            if (newStarsEarned > 0)
            {
                SharedCode.LeaderBoardStats.IncrementValue(SharedCode.LeaderBoardStats.StatType.stars, newStarsEarned);

                //SCORE
                LevelManager.mSceneInfo.IncrementScore((int)(newStarsEarned * 1000 * MissionSpawnManager.DifficultyMultiplier));
            }
        }
    }

    public void RunRow()
    {
        // Stars start hidden and are revealed one by one by the goal-value completions.
        for (int i = 0; i < m_Stars.Length; i++)
            m_Stars[i].enabled = false;

        if (m_RowEnabled == true)
        {
            m_TypingText_Caption.SetText(m_Caption);
        }
        else
        {
            // A disabled row skips its caption and value and jumps straight to typing "Goals:".
            m_TypingText_Value_OnTypingComplete(m_TypingText_Value);
        }
    }

    public void ClearRow()
    {
        SetStarCount(0, 0);
        m_TypingText_Caption.SetText(string.Empty);
        m_TypingText_GoalCaption.SetText(string.Empty);
        m_TypingText_Value.SetText(string.Empty);

        for (int i = 0; i < m_TypingText_GoalValues.Length; i++)
            m_TypingText_GoalValues[i].SetText(string.Empty);
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Shows or hides every child renderer and records the state that RunRow reads to decide
    /// whether to type the caption.
    /// </summary>
    public void Toggle(bool show)
    {
        for (int i = 0; i < m_MeshRenderers.Length; i++)
            m_MeshRenderers[i].enabled = show;

        m_RowEnabled = show;

        gameObject.SetActive(show);

        //stars need to be handled separately
        for (int i = 0; i < m_Stars.Length; i++)
            m_Stars[i].enabled = false;
    }
}
