using UnityEngine;

/// <summary>
/// One star line of the in-game mission menu: the stat of the mission being played and the stars
/// already earned for it, the same line the mission map's details box shows.
/// </summary>
public class MenuStarRow : MonoBehaviour
{
	public MissionMapStarRow.RowType m_RowType;
	
	public TextMesh m_Text;
	public MeshRenderer[] m_Stars;
	
	public Material m_BlankStarMaterial;
	public Material m_FilledStarMaterial;
	
	/// <summary>
	/// Rows a mission type does not use stay hidden: boss battles have no Kills row, sequences
	/// keep only Health.
	/// </summary>
	public void Show()
	{
		MissionMap.Missions mission = MissionSpawnManager.mCurrentMission;
		
		switch(MissionSpawnManager.GetMissionType(mission))
		{
		case MissionSpawnManager.MissionType.BossBattle:
			gameObject.SetActive(m_RowType != MissionMapStarRow.RowType.Kills);
			break;
		case MissionSpawnManager.MissionType.Sequence:
			gameObject.SetActive(m_RowType == MissionMapStarRow.RowType.Health);
			break;
		default:
			gameObject.SetActive(true);
			break;
		}
		
		if(!gameObject.activeSelf)
			return;
		
		string stat = string.Empty;
		int starsEarned = 0;
		SharedCode.SceneInfo.GetMissionStatForRowType(mission, m_RowType, out stat, out starsEarned);
		
		m_Text.text = stat;
		
		for(int ii = 0; ii < m_Stars.Length; ii++)
		{
			m_Stars[ii].sharedMaterial = (ii < starsEarned) ? m_FilledStarMaterial : m_BlankStarMaterial;
		}
	}
}
