/*
 * Draws a GUITexture health meter of twelve blocks laid out in a row in pixel space, and on every
 * unpaused frame shows one block per 10 health.
 */
using UnityEngine;

public class PlayerHealthMeter : MonoBehaviour 
{
	public static int mMaxBlocks = 12;
	
	public GUITexture m_GUITexture_BlockPrefab;
	public Vector2 m_Offset;
	
	private GUITexture[] m_Blocks;
	
	public static PlayerHealthMeter mSelf;
	
	public PlayerHealthMeter()
	{
	}
	
	void Awake() 
	{
		mSelf = this;
		Rect blockRect = new Rect(m_Offset.x, m_Offset.y, m_GUITexture_BlockPrefab.pixelInset.width, m_GUITexture_BlockPrefab.pixelInset.height);
		
		m_Blocks = new GUITexture[mMaxBlocks];
		
		for (int i = 0; i < m_Blocks.Length; i++) 
		{
			m_Blocks[i] = (GUITexture)Instantiate(m_GUITexture_BlockPrefab);
			m_Blocks[i].gameObject.transform.parent = transform;
			
			m_Blocks[i].pixelInset = blockRect;
			
			// Each block sits 1.1 widths to the right of the previous one, which leaves a
			// tenth-of-a-width gap.
			blockRect.x += m_GUITexture_BlockPrefab.pixelInset.width * 1.1f;
			m_Blocks[i].enabled = false;
			m_Blocks[i].transform.position = transform.position;
		}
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
			int numberOfBlocks = 0;
			
			// Integer division truncates, and the check below ensures any remaining health shows
			// at least one block: health 5 gives 1 block, 25 gives 2, and 0 gives none.
			numberOfBlocks = PlayerShip.mSelf.m_SpriteBase.m_Health / 10;
			
			if (numberOfBlocks == 0 && PlayerShip.mSelf.m_SpriteBase.m_Health > 0)
			{
				numberOfBlocks = 1;
			}
			
			for (int i = 0; i < m_Blocks.Length; i++)
			{
				// Health above 120 still lights only the twelve blocks that exist.
				m_Blocks[i].enabled = numberOfBlocks > i;
			}
		}
	}
}
