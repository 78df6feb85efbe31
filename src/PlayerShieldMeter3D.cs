/*
 * Shows the remaining shield time as a row of 3D blocks under the health meter, or under the armor
 * caption when the ship has armor. Awake creates the maximum shield block count once, spaced
 * sideways and hidden. On each unpaused frame, UpdateBlocks works out the visible count. It moves
 * the shield caption and blocks only when the anchor height changes, and rewrites block visibility
 * only when the count changes.
 */
using UnityEngine;

public class PlayerShieldMeter3D : MonoBehaviour {
#region MEMBERS
	public	GameObject	m_BlockPrefab;
	private	Renderer[]	m_Blocks;
	private	Transform[]	m_BlockTransforms;

	private int m_LastBlocksValue;

	[HideInInspector]
	public	float			m_LowestActiveBlockY;

#region STATICS
	public	static PlayerShieldMeter3D	mSelf;
#endregion
	
	private	Bounds		m_BlockBounds;
#endregion	
#region INHERITED FUNCTIONS
	/// <summary>
	/// Seconds of shield that one block stands for.
	/// </summary>
	public static float mShieldDurationPerBlock = 3f;
	
	// Use this for initialization
	void Awake () {
		mSelf				= this;		
		var		pos	= transform.position;
		
		renderer.enabled= false;
		
		m_BlockBounds 	= m_BlockPrefab.renderer.bounds;

		m_Blocks 		= new Renderer[AttributeLineBlockRow.MaxItems( AttributeLineBlockRow.AttributeType.Shields)];
		m_BlockTransforms = new  Transform[m_Blocks.Length];
		
		for (int i=0; i<m_Blocks.Length; ++i) {
			// instantiate prefab
			var go	= (GameObject)Instantiate(m_BlockPrefab);
			m_Blocks[i] = go.GetComponent<MeshRenderer>();
			m_BlockTransforms[i] 	= m_Blocks[i].transform;
			m_BlockTransforms[i].parent	= transform;
			m_BlockTransforms[i].position= pos;
			
			//width
			pos.x			+= m_BlockBounds.size.x*1.1f;
			
			m_Blocks[i].enabled				= false;
		}		
    }
	
	void Start () {
		m_BlockBounds = m_BlockPrefab.renderer.bounds;
	}
	
	// Update is called once per frame
	void Update () {
		if (PauseButton.mGamePaused) {
			return;
		}
		UpdateBlocks();
	}
	private	float	m_LastAssignedHealthBlockY;
	private	void	UpdateBlocks() {
		if (PlayerShip.mSelf != null) {
			int	count	= 0;
			float exactblocks = 0;

			if (PlayerShip.mSelf.m_ShieldStartTime > 0) {
				float totalblocks = PlayerShip.mSelf.m_ShieldTimeout/mShieldDurationPerBlock;
				float timeleft = PlayerShip.mSelf.ShieldTotalTimeout - (LevelManager.mSceneInfo.m_Time - PlayerShip.mSelf.m_ShieldStartTime);
				// Timeout 9 gives 3 total blocks; with ShieldTotalTimeout 9 and 4 seconds gone,
				// 5/9 × 3 ≈ 1.67, which rounds up to 2.
				exactblocks = (timeleft/PlayerShip.mSelf.ShieldTotalTimeout)*totalblocks; 
				count = (int)exactblocks;
				if (exactblocks > count) {
					count ++;
				}
			}
		
			float	healthBlockY = PlayerHealthMeter3D.mSelf.m_LowestActiveBlockY;
			
			if (PlayerShip.mSelf.CombinedMaxArmor>0) {
				// With armor, the shield row anchors one health block spacing below the armor
				// caption instead of below the health blocks.
				healthBlockY = PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position.y - PlayerHealthMeter3D.mSelf.BlockVerticalSpacing;
			}
			// m_LastAssignedHealthBlockY starts at 0, so an anchor of exactly 0 never triggers
			// this layout.
			if (m_LastAssignedHealthBlockY!=healthBlockY) {
				m_LastAssignedHealthBlockY	= healthBlockY;
				
				Vector3	pos	= PlayerHUD3D.mSelf.m_ShieldCaptionTransform.position;
				// Centers the caption and blocks half a block height below the anchor.
				pos.y		= healthBlockY - m_BlockBounds.size.y*0.5f;
				PlayerHUD3D.mSelf.m_ShieldCaptionTransform.position	= pos;
				for (int i=0; i<m_Blocks.Length; ++i) {
					pos				= m_BlockTransforms[i].position;
					pos.y			= healthBlockY - m_BlockBounds.size.y*0.5f;
					m_BlockTransforms[i].position	= pos;
				}
				
				// Same bottom-edge formula as the health meter: one block height plus a 10% gap
				// below the first block's top.
				m_LowestActiveBlockY			= m_Blocks[0].bounds.max.y - m_BlockBounds.size.y*1.1f;
			}
			
			// m_LastBlocksValue starts at 0, matching the hidden state Awake leaves the blocks in.
			if (count != m_LastBlocksValue) { // toggling these on is expensive apparently
				for (int i=0; i<m_Blocks.Length; ++i) {
					m_Blocks[i].enabled		= count>i;
				}
				m_LastBlocksValue = count;
			}
		} // end of IF we have player			
	}
#endregion	
}
