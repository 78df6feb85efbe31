/*
 * Drives the experience bar by sliding the texture offset of a mesh's material, and provides
 * static helpers that add experience, roll it over into new levels and apply level-up effects. A
 * level-up raises the level, scales the next threshold by the player's multiplier, grants an
 * attribute point, refreshes armor and health, and shows a scrolling notice. Experience stops
 * accruing at the advanced rank limit unless that add-in is purchased.
 */
using UnityEngine;

public class PlayerExperienceMeter3D : MonoBehaviour
{
    public static PlayerExperienceMeter3D mSelf;
    public MeshRenderer m_MeshFG;
    private Vector2 m_Offset;
	
    private float m_experienceBarWidthPercent;
    private string textureName = "_MainTex";
    private Vector2 m_Tiling = new Vector2(0.5f, 0f);
	
    private float m_OffsetWhenEmpty = -0.5f;
	
    public TextMesh m_NextLevelValue;
	
    private void Awake()
    {
        mSelf = this;
        m_NextLevelValue.text = "1";
    }
	
    private void Start()
    {
		UpdateExperienceBarSize();
    }

    private void Update()
    {
    }
	
    public void Initialize()
    {
        m_experienceBarWidthPercent = 0f;
		UpdateExperienceBarSize();
    }
	
    public void UpdateExperienceBarSize()
    {
        // The per-point step is recomputed only when it is zero, which Initialize and each
        // level-up force. It equals -0.5 divided by the level's threshold, so a threshold of 100
        // gives -0.005.
        if (m_experienceBarWidthPercent == 0)
        {
            m_experienceBarWidthPercent = m_OffsetWhenEmpty / LevelManager.mPlayerInfo.m_ExperienceToNextLevel;
        }
		
        // The offset runs from -0.5 when the bar is empty to 0 when it is full. With a threshold
        // of 100 and 40 points: -0.5 - (-0.005 × 40) = -0.3.
        m_Offset.x = m_OffsetWhenEmpty - m_experienceBarWidthPercent * LevelManager.mPlayerInfo.m_ExperienceThisLevel;
		
        m_MeshFG.material.SetTextureOffset(textureName, m_Offset);
    }
	
	public static bool IsExperienceDisabled()
	{
		return (LevelManager.mPlayerInfo.m_Level >= AddInsWindow.mAdvancedRankLimit && SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.ranks_advanced) == 0);
	}
	
    public static void IncrementExperience(int experience)
    {
		if (IsExperienceDisabled())
			return;

        LevelManager.mPlayerInfo.m_ExperienceThisLevel	+= experience;
        LevelManager.mPlayerInfo.m_ExperienceTotalCurrent += experience;

        // The loop handles gains worth several levels, and the positive-threshold check stops it
        // looping forever on a zero threshold. For example, 90 of 100 plus 130 gives 220; one
        // level-up leaves 120 against the new threshold.
        while (LevelManager.mPlayerInfo.m_ExperienceThisLevel >= LevelManager.mPlayerInfo.m_ExperienceToNextLevel && LevelManager.mPlayerInfo.m_ExperienceToNextLevel > 0)
        {
            LevelManager.mPlayerInfo.m_ExperienceThisLevel -= LevelManager.mPlayerInfo.m_ExperienceToNextLevel;
            IncrementLevel();
        }
		
        mSelf.UpdateExperienceBarSize();		
    }

    public static void IncrementLevel()
    {
        LevelManager.mPlayerInfo.m_Level++;
        mSelf.m_NextLevelValue.text = (LevelManager.mPlayerInfo.m_Level + 1).ToString();
        // The cast truncates: a threshold of 101 with a multiplier of 1.5 gives 151.5, which
        // becomes 151.
        LevelManager.mPlayerInfo.m_ExperienceToNextLevel = (int)(LevelManager.mPlayerInfo.m_ExperienceToNextLevel * LevelManager.mPlayerInfo.m_ExperienceMultiplier);

        mSelf.m_experienceBarWidthPercent = 0f;
        LevelManager.mPlayerInfo.m_AttributePoints++;

        PauseButton.mSelf.m_NewAttributePointEarnedThisRound = true;

        PlayerShip.mSelf.LoadArmorAndHealth();
		
        PlayerHealthMeter3D.mSelf.UpdateBlocks();
		
		ScrollingText tScrollingText;
		if (ScrollingTextManager.GetAvailableScrollingText(out tScrollingText))
		{
			// The nuke and the level-up emitter fire only when a scrolling text is free, because
			// they share this branch.
			tScrollingText.m_LocalTransform.localScale = tScrollingText.m_LocalTransform.localScale * 1.5f;//Make this a little bigger to call attention.
		    tScrollingText.ShowScrolling("LEVEL UP!", new Vector3(PlayerShip.mSelf.m_SpriteBase.m_Transform.position.x, PlayerShip.mSelf.m_SpriteBase.m_Transform.position.y, -1f), new Vector2(0f, 0.01f), 2f, ScrollingTextManager.MaterialColor.Cyan);
			WeaponButton.DetonateNukeExternal();
			PlayerLevelUpEmitter.mSelf.Show(2, PlayerShip.mSelf.m_SpriteBase.m_Transform.position);
		}
		
		// Equality means the prompt is queued only on the level that reaches the limit. Invoke
		// looks the method up by name, so ShowAdvancedRankPrompt must keep that name.
		if (LevelManager.mPlayerInfo.m_Level == AddInsWindow.mAdvancedRankLimit && SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.ranks_advanced) == 0)
		{
			mSelf.Invoke("ShowAdvancedRankPrompt", 1.5f);
		}
    }
	
	private void ShowAdvancedRankPrompt()
	{
		AdvancedRankPrompt.mSelf.Show();
	}
}
