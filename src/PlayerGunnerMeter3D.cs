/*
 * Shows the remaining gunner time as a row of blocks, and keeps that row and its caption stacked
 * below whichever meter above it is showing: health, armor or shield. The blocks are created once
 * in Awake. Each unpaused frame the blocks are recounted, and the row is moved only when its
 * target height changes.
 */
using UnityEngine;

public class PlayerGunnerMeter3D : MonoBehaviour 
{
	public static float mGunnerDurationPerBlock = 5f;
	
	public GameObject m_BlockPrefab;
	
	Renderer[] m_Blocks;
	Transform[] m_BlockTransforms;
	
	int m_LastBlocksValue;
	[HideInInspector]
	public float m_LowestActiveBlockY = 0f;
	
	private Bounds m_BlockBounds;
	
	public static PlayerGunnerMeter3D mSelf;

	float m_LastAssignedHealthBlockY = 0f;
	
	void Awake() 
	{
		mSelf = this;
		Vector3 blockPosition = transform.position;
		
		renderer.enabled = false;
		m_BlockBounds = m_BlockPrefab.renderer.bounds;

		m_Blocks = new Renderer[AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Gunners)];
		
		m_BlockTransforms = new Transform[m_Blocks.Length];
		
		for (int i = 0; i < m_Blocks.Length; i++) 
		{
			GameObject tPrefab = (GameObject)Instantiate(m_BlockPrefab);
			
			m_Blocks[i] = tPrefab.GetComponent<MeshRenderer>();
			m_BlockTransforms[i] = m_Blocks[i].transform;
			m_BlockTransforms[i].parent = transform;
			m_BlockTransforms[i].position = blockPosition;
			blockPosition.x += m_BlockBounds.size.x * 1.1f;
			m_Blocks[i].enabled = false;
		}
	}

	void Start() 
	{
		m_BlockBounds = m_BlockPrefab.renderer.bounds;
	}
	
	void Update() 
	{
		if (PauseButton.mGamePaused)
		{
		    return;
		}
		
		UpdateBlocks();
	}
	
	void UpdateBlocks() 
	{
		if (PlayerShip.mSelf != null) 
		{
			int currentGunnerBlocks = 0;
			
			// A start time above zero marks gunners as active; otherwise the count stays 0 and
			// every block is turned off.
			if (PlayerShip.mSelf.m_GunnerStartTime > 0f) 
			{
				// If m_GunnerTimeout is 20, there are 4 blocks in total. If 65% of
				// GunnerTotalTimeout remains, that gives 2.6, which rounds up to 3 lit blocks.
				float numBlocks = PlayerShip.mSelf.m_GunnerTimeout / mGunnerDurationPerBlock;
				float gunnerTimeRemaining = ( PlayerShip.mSelf.GunnerTotalTimeout - ( LevelManager.mSceneInfo.m_Time - PlayerShip.mSelf.m_GunnerStartTime ) );
				
				float totalGunnerBlocks   = ( gunnerTimeRemaining / PlayerShip.mSelf.GunnerTotalTimeout ) * numBlocks;
				currentGunnerBlocks = (int)totalGunnerBlocks;
				if (totalGunnerBlocks > currentGunnerBlocks)
				{
					currentGunnerBlocks++;
				}
			}
			
			//armour block resizing
			float newYValue = PlayerHealthMeter3D.mSelf.m_LowestActiveBlockY;
			// Later checks override earlier ones, so a shield outranks armor, and armor outranks
			// the health default.
			if (PlayerShip.mSelf.CombinedMaxArmor > 0  )
				newYValue = PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position.y - PlayerHealthMeter3D.mSelf.BlockVerticalSpacing;
			//SHIELD BLOCK RESIZING
			if (PlayerShip.mSelf.m_ShieldStartTime > 0f | PlayerShip.mSelf.m_ShieldFadeOutStarted > 0f)
				newYValue = PlayerHUD3D.mSelf.m_ShieldCaptionTransform.position.y - PlayerHealthMeter3D.mSelf.BlockVerticalSpacing;

			// The height starts at 0, so the first frame places the row unless the target height
			// is exactly 0.
			if (m_LastAssignedHealthBlockY != newYValue)
			{
				m_LastAssignedHealthBlockY = newYValue;
				Vector3 newCaptionPosition = PlayerHUD3D.mSelf.m_GunnerCaptionTransform.position;
				newCaptionPosition.y = newYValue - (m_BlockBounds.size.y * 0.5f);
				PlayerHUD3D.mSelf.m_GunnerCaptionTransform.position = newCaptionPosition;
				
				for (int i = 0; i < m_Blocks.Length; i++)
				{
					newCaptionPosition = m_BlockTransforms[i].position;
					newCaptionPosition.y = newYValue - (m_BlockBounds.size.y * 0.5f);
					m_BlockTransforms[i].position = newCaptionPosition;
				}
				
				// The lowest Y is recomputed from the moved first block, one block height plus 10%
				// below its top.
				m_LowestActiveBlockY  = m_Blocks[0].bounds.max.y - (m_BlockBounds.size.y * 1.1f);
			}
			
			if (currentGunnerBlocks != m_LastBlocksValue) 
			{
				for (int i = 0; i < m_Blocks.Length; i++) 
				{
					// With a count of 0 every block is hidden, and a count above the array length
					// lights them all.
					m_Blocks[i].enabled = currentGunnerBlocks > i;
				}
				
				m_LastBlocksValue = currentGunnerBlocks;
			}
		}
	}
}
