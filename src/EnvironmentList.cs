/*
 * Builds per-mission scene decoration and the pattern spawner. CreateAll instantiates the planet
 * manager, the asteroid or comet managers and the pattern spawn manager chosen by
 * MissionSpawnManager.mCurrentMission, and tutorial scenes skip all of them. Outside the editor
 * CreateAll runs in Awake, in the editor it runs in Start, and prototype scenes never run it.
 * Start then hides the scrolling background overlay when the planet choice asked for it, and mSelf
 * exposes the latest instance statically.
 */
using UnityEngine;

public class EnvironmentList : MonoBehaviour
{
    public enum BackgroundSpriteSet
    {
        Asteroids,
        Commets
    }
    public static EnvironmentList mSelf = null;
    [HideInInspector]
    public PatternSpawnManager m_FinalSequenceManager = null;
    public bool m_IsProtoType = false;
    public bool m_IsTutorialScene = false;
    public PatternSpawnManager[] m_PatternSpawnManagers;
    public BackgroundSpriteManager[] m_BackgroundSpriteManagers;
    /// <summary>
    /// Set by CreatePlanets for Mission1 and Mission22 and read once in Start.
    /// </summary>
    private bool m_DisableScrollingBG = false;



    #region Lifetime

    void Awake()
    {
        mSelf = this;

        if (!m_IsProtoType && !Application.isEditor) 
        {
            CreateAll();
        }
    }
    private void CreateAll()
    {
        if (!m_IsTutorialScene)
        {
            CreatePlanets();
            CreateBackgroundSprites();
            CreatePatternSpanManagers();
        }
    }
    private void CreatePlanets()
    {
        m_DisableScrollingBG = false;
        // Missions without a case get no planet manager and keep the scrolling background.
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission1:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_EarthManager_prefab));
                m_DisableScrollingBG = true;
                break;
            case MissionMap.Missions.Mission22:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_PaleIcePlanetManager_prefab));
                m_DisableScrollingBG = true;
                break;
            case MissionMap.Missions.Mission28:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_PurpleIcePlanetManager_prefab));
                break;
            case MissionMap.Missions.Mission31:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_BrightFushiaSunManager_prefab));
                break;
            case MissionMap.Missions.Mission44:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_DarkSunManager_prefab));
                break;
            case MissionMap.Missions.Mission48:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_LargeBrightSunManager_prefab));
                break;
        }
    }
    private void CreateBackgroundSprites()
    {
        // Slots are indexed by the BackgroundSpriteSet values, so the array holds the asteroid
        // prefab at 0 and the comet prefab at 1. Each used slot's prefab reference is replaced by
        // its spawned copy, and missions without a case spawn neither.
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission9:
            case MissionMap.Missions.Mission3:
            case MissionMap.Missions.Mission17:
            case MissionMap.Missions.Mission15:
                m_BackgroundSpriteManagers[(int)BackgroundSpriteSet.Asteroids] = (BackgroundSpriteManager)Instantiate(m_BackgroundSpriteManagers[(int)BackgroundSpriteSet.Asteroids]);
                m_BackgroundSpriteManagers[(int)BackgroundSpriteSet.Commets] = (BackgroundSpriteManager)Instantiate(m_BackgroundSpriteManagers[(int)BackgroundSpriteSet.Commets]);
                break;
            case MissionMap.Missions.Mission27:
            case MissionMap.Missions.Mission21:
            case MissionMap.Missions.Mission2:
                m_BackgroundSpriteManagers[(int)BackgroundSpriteSet.Asteroids] = (BackgroundSpriteManager)Instantiate(m_BackgroundSpriteManagers[(int)BackgroundSpriteSet.Asteroids]);
                break;
        }
    }
    #endregion

    private void CreatePatternSpanManagers()
    {
        PatternSpawnManager managerPrefab = GetPatternSpawnManagerPrefabForMission(MissionSpawnManager.mCurrentMission);
        if (managerPrefab != null)
        {
            // Non-pattern missions get null from the lookup, which leaves m_FinalSequenceManager
            // null.
            m_FinalSequenceManager = (PatternSpawnManager)Instantiate(managerPrefab);
        }
    }
    /// <summary>
    /// Lists the same missions that GetPatternSpawnManagerPrefabForMission maps to a prefab, and is
    /// static so callers can check a mission without an instance.
    /// </summary>
    public static bool IsPatternMission(MissionMap.Missions mission)
    {
        switch (mission)
        {
            case MissionMap.Missions.Mission3:
            case MissionMap.Missions.Mission9:
            case MissionMap.Missions.Mission15:
            case MissionMap.Missions.Mission21:
            case MissionMap.Missions.Mission27:
            case MissionMap.Missions.Mission33:
            case MissionMap.Missions.Mission39:
            case MissionMap.Missions.Mission45:
                return true;
        }
        return false;
    }
    public PatternSpawnManager GetPatternSpawnManagerPrefabForMission(MissionMap.Missions mission)
    {
        // Missions 33, 39 and 45 share slot 6, so the array needs at least seven entries for them;
        // any other unlisted mission returns null.
        switch (mission)
        {
            case MissionMap.Missions.Mission3:
                return m_PatternSpawnManagers[0];
            case MissionMap.Missions.Mission9:
                return m_PatternSpawnManagers[1];
            case MissionMap.Missions.Mission15:
                return m_PatternSpawnManagers[2];
            case MissionMap.Missions.Mission21:
                return m_PatternSpawnManagers[3];
            case MissionMap.Missions.Mission27:
                return m_PatternSpawnManagers[4];
            case MissionMap.Missions.Mission33:
            case MissionMap.Missions.Mission39:
            case MissionMap.Missions.Mission45:
                return m_PatternSpawnManagers[6];
        }
        return null;
    }

    void Start()
    {
        // In the editor the build happens here instead of in Awake, before the flag check below,
        // so the check sees this mission's planet choice.
        if (!m_IsProtoType && Application.isEditor)
        {
            CreateAll();
        }

        if (m_DisableScrollingBG)
        {
            // Relies on ScrollingBackgroundOverlaysLoaded.mSelf already being set when this Start
            // runs.
            ScrollingBackgroundOverlaysLoaded.mSelf.gameObject.SetActive(false);
        }
    }


    void Update()
    {

    }
}
