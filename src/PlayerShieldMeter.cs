/*
 * Shows the remaining shield time as a row of 2D GUITexture blocks. Awake lays out twice
 * PlayerHealthMeter.mMaxBlocks blocks, all hidden. UpdateBlocks runs every unpaused frame. It
 * shows the fraction of shield time left, scaled by the shield timeout divided by 4.
 */
using UnityEngine;

public class PlayerShieldMeter : MonoBehaviour {
#region MEMBERS
	public	GUITexture	m_GUITexture_BlockPrefab;
	
	public	Vector2		m_Offset;
	
	private	GUITexture[]	m_Blocks;
#region STATICS
	public	static PlayerShieldMeter	mSelf;
#endregion
#endregion
#region INHERITED FUNCTIONS
	// Use this for initialization
	void Awake () {
		mSelf				= this;
		
		var		pos	= new Rect( m_Offset.x, m_Offset.y, m_GUITexture_BlockPrefab.pixelInset.width, m_GUITexture_BlockPrefab.pixelInset.height);
		
		m_Blocks 	= new GUITexture[PlayerHealthMeter.mMaxBlocks*2];

		for (int i=0; i<m_Blocks.Length; ++i) {
			// instantiate prefab
			m_Blocks[i] 	= (GUITexture)Instantiate( m_GUITexture_BlockPrefab);
			m_Blocks[i].gameObject.transform.parent	= transform;

			m_Blocks[i].pixelInset			= pos;
			
			//width
			pos.x			+= m_GUITexture_BlockPrefab.pixelInset.width*1.1f;
			
			m_Blocks[i].enabled				= false;
			m_Blocks[i].transform.position	= transform.position;
		}		
    }
	
	// Update is called once per frame
	void Update () {
		if (PauseButton.mGamePaused) {
			return;
		}
		UpdateBlocks();
	}
	
	private	void	UpdateBlocks() {
		if (PlayerShip.mSelf != null) {
			int	count	= 0;
			
			if (PlayerShip.mSelf.m_ShieldStartTime > 0) {
				float totalBlocks = 0;
				
				if (PlayerShip.mSelf != null) {
					totalBlocks = PlayerShip.mSelf.m_ShieldTimeout / 4;
				}
				
				float timeleft = PlayerShip.mSelf.m_ShieldTimeout - (Time.time - PlayerShip.mSelf.m_ShieldStartTime);
				
				// Timeout 20 gives 5 total blocks; after 8 seconds, 12/20 × 5 = 3 blocks,
				// truncated toward zero.
				count = (int)(((timeleft/PlayerShip.mSelf.m_ShieldTimeout))*totalBlocks); 
				// While m_ShieldStartTime is positive, at least one block stays visible even after
				// the time runs out.
				if (count <= 0) {
					count = 1;
				}
			}
		
			for (int i=0; i<m_Blocks.Length; ++i) {
				m_Blocks[i].enabled	= count>i;
			}
		}
	}
#endregion
}
