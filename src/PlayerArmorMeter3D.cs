/*
 * Builds a row of armor blocks, each with a background block behind it. On every unpaused frame it
 * lights as many foreground blocks as the ship's armor fills, and as many backgrounds as the
 * player's armor capacity allows. Initialize reads the health meter's lowest block height to place
 * the armor caption, so that value must be set before Initialize is called.
 */
using UnityEngine;

public class PlayerArmorMeter3D : MonoBehaviour 
{
	public static float mArmorDurationPerBlock = 5f;
	public static int mArmorPerBlock = 10;

	public GameObject m_BlockPrefab;
	public GameObject m_BlockBGPrefab;
	
	private Renderer[] m_Blocks;
	private Renderer[] m_BlocksBG;
	private Transform[] m_BlocksTrans;
	private Transform[] m_BlocksTransBG;
	
	Vector3 offset = new Vector3(0f,0f,0.02f);
	
	int m_LastBlocksValue;
	[HideInInspector]
	public float m_LowestActiveBlockY = 0f;
	
	private Bounds m_BlockBounds;
	
	public static PlayerArmorMeter3D mSelf;
	
	bool m_CaptionEnabled;
	float m_LastAssignedArmorBlockY = 0f;
	
	public PlayerArmorMeter3D() 
	{
	}
	
	void Awake() 
	{
		mSelf = this;
		Vector3 blockPosition	= transform.position;
		Vector3 blockPositionBG = transform.position;
		
		renderer.enabled        = false;
		m_BlockBounds 			= m_BlockPrefab.renderer.bounds;
		
		// One foreground and one background renderer exist for every possible armor block, sized
		// by the armor maximum; all of them start hidden.
		m_Blocks 	= new Renderer[AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Armor)];
		m_BlocksBG 	= new Renderer[m_Blocks.Length];
		
		m_BlocksTrans	= new Transform[m_Blocks.Length];
		m_BlocksTransBG = new Transform[m_Blocks.Length];
		
		
		for (int i = 0; i < m_Blocks.Length; i++) 
		{
			GameObject tPrefab = (GameObject)Instantiate(m_BlockPrefab);
			
			m_Blocks[i] = tPrefab.GetComponent<MeshRenderer>();
			m_Blocks[i].transform.parent   = transform;
			m_Blocks[i].transform.position = blockPosition;
			m_Blocks[i].enabled = false;
			m_BlocksTrans[i] = m_Blocks[i].transform;
			
			tPrefab = (GameObject)Instantiate(m_BlockBGPrefab);
			
			m_BlocksBG[i]  = tPrefab.GetComponent<MeshRenderer>();
			m_BlocksBG[i].transform.parent   = transform;
			m_BlocksBG[i].transform.position = blockPositionBG;
			m_BlocksBG[i].enabled = false;
			m_BlocksTransBG[i] = m_BlocksBG[i].transform;
			
			float tmpZ = transform.position.z;
			
			// Each block sits 1.1 block widths to the right of the one before it, which leaves a
			// gap of a tenth of a width.
			blockPosition.x   += m_BlockPrefab.renderer.bounds.size.x 	 * 1.1f;
			blockPositionBG.x += m_BlockBGPrefab.renderer.bounds.size.x  * 1.1f;
			
			blockPositionBG.z  = tmpZ + offset.z;
		}
		
		m_BlockBounds = m_BlockPrefab.renderer.bounds;
	}

	public void Initialize()
	{
		Vector3 newPosition		 = PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position;
		newPosition.y 			 = PlayerHealthMeter3D.mSelf.m_LowestActiveBlockY - (m_BlockBounds.size.y * 0.5f);
		PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position = newPosition;
		
		// The lowest Y is one block height plus 10% below the top of the first block.
		m_LowestActiveBlockY  = m_Blocks[0].bounds.max.y - (m_BlockBounds.size.y * 1.1f);
	}
	
	void Start() 
	{
	}
	
	void Update() 
	{
		if (PauseButton.mGamePaused)
		{
		    return;
		}
		
		UpdateBlocks();
	}

	public void UpdateBlocks()
	{		
		if (PlayerShip.mSelf != null)
		{
			int    currentArmorBlocks = 0;
			
			// Armor is rounded up to whole blocks. With 10 armor per block, armor 25 gives 2.5,
			// which truncates to 2 and then rises to 3 because a partial block still shows. Armor
			// 20 gives exactly 2.
			float  armorThisBlock = PlayerShip.mSelf.m_Armor / (float)mArmorPerBlock;
			currentArmorBlocks = (int)armorThisBlock;
			
			// The caption is switched on the first time the armor capacity is above zero; nothing
			// here hides it again.
			if (LevelManager.mPlayerInfo.m_AdditionalArmorBlocks + AttributeLine.DefaultItems(AttributeLine.AttributeType.Armor) > 0 && !m_CaptionEnabled)
			{
				PlayerHUD3D.mSelf.m_ArmorCaption.renderer.enabled = true;
				m_CaptionEnabled = true;
			}
			
			if (armorThisBlock > currentArmorBlocks)
			{
				currentArmorBlocks += 1;
			}
			
			// Renderers are only touched when the block count changes, so the backgrounds also
			// refresh only on those frames.
			if (currentArmorBlocks != m_LastBlocksValue)
			{
				for (int i = 0; i < m_Blocks.Length; i++)
				{
					m_BlocksBG[i].enabled  = LevelManager.mPlayerInfo.m_AdditionalArmorBlocks + AttributeLine.DefaultItems(AttributeLine.AttributeType.Armor) > i;
					m_Blocks[i].enabled    = currentArmorBlocks > i;
				}
				
				m_LastBlocksValue = currentArmorBlocks;
			}
		}
	}
}
