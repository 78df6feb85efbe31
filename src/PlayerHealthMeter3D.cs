/*
 * Draws the player's health as a row of 3D blocks in front of a row of background blocks. Awake
 * builds both rows once, at the largest count health can reach; after that the blocks are only
 * shown or hidden. UpdateBlocks enables one foreground block per unit of current health and one
 * background block per unit of maximum health. Update waits until HUDUnderlayTopBorder reports its
 * position is set, then calls Initialize once. Initialize records the lowest block edge for other
 * meters, such as the shield meter, to lay out below it.
 */
using UnityEngine;

public class PlayerHealthMeter3D : MonoBehaviour {
#region MEMBERS
	
	public	GameObject	m_BlockPrefab;
	public	GameObject	m_BlockBGPrefab;
	
	private	Renderer[]	m_Blocks;
	private	Renderer[]	m_BlocksBG;
	
	private	Transform[]	m_BlocksTrans;
	private	Transform[]	m_BlocksTransBG;

	[HideInInspector]
	public	float			m_LowestActiveBlockY;
#endregion
#region INTERNAL VARIABLES
	
	private	Vector3		m_PrefabBoundSize;
	
	public	static PlayerHealthMeter3D	mSelf;
	
	private	bool	m_Initialized;
	
    private int m_LastMaxBlocks;

	/// <summary>
	/// Health points per block, so 25 health is 2.5 blocks and shows as 3.
	/// </summary>
	public static int mHealthPerBlock = 10;

#endregion
#region INHERITED FUNCTIONS
	
	// Use this for initialization
	void Awake () {
		mSelf			= this;		
		var pos			= transform.position;
		var posBG		= transform.position;
		
		// Only the instantiated blocks are drawn, not this object's own mesh.
		renderer.enabled= false;
		
		m_PrefabBoundSize = m_BlockPrefab.renderer.bounds.size;
		
		// The rows are sized to the maximum health attribute, so every block the meter can need
		// exists from the start.
		m_Blocks 	= new Renderer[AttributeLineBlockRow.MaxItems( AttributeLineBlockRow.AttributeType.Health)];
		m_BlocksBG 	= new Renderer[m_Blocks.Length];
		
		m_BlocksTrans	= new Transform[m_Blocks.Length];
		m_BlocksTransBG	= new Transform[m_Blocks.Length];
		
		for (int i=0; i<m_Blocks.Length; ++i) {
			// instantiate prefab
			var go	= (GameObject)Instantiate(m_BlockPrefab);
			m_Blocks[i] 	= go.GetComponent<MeshRenderer>();
			m_Blocks[i].transform.parent	= transform;
			m_Blocks[i].transform.position	= pos;
			m_Blocks[i].enabled				= false;
				
			m_BlocksTrans[i] 	= m_Blocks[i].transform;
				
			// instantiate prefab
			go					= (GameObject)Instantiate(m_BlockBGPrefab);
			m_BlocksBG[i] 		= go.GetComponent<MeshRenderer>();
			m_BlocksBG[i].transform.parent	= transform;
			m_BlocksBG[i].transform.position= posBG;
			m_BlocksBG[i].enabled			= false;
				
			m_BlocksTransBG[i] 	= m_BlocksBG[i].transform;
				
			float	baseZ			= transform.position.z;
			//width
			pos.x			+= m_PrefabBoundSize.x*1.1f;
			
			posBG.x			+= m_PrefabBoundSize.x*1.1f;
				
			// Set after the first background block is placed, so that block keeps the parent's z
			// and every later one is 0.02 off it.
			posBG.z			= baseZ + 0.02f; // HAACCCKK!!
		}		
  	}
	
	public	void	Initialize() {
		// One block height plus the 10% gap below the top of the first background block, read from
		// live bounds once layout is in place.
		m_LowestActiveBlockY		= m_BlocksBG[0].bounds.max.y - m_PrefabBoundSize.y*1.1f;		
		PlayerArmorMeter3D.mSelf.Initialize();
	}
	
	public	float	BlockVerticalSpacing {
		get {
			return m_PrefabBoundSize.y*0.6f;
		}
	}
	
	void Start () {
		m_PrefabBoundSize = m_BlockPrefab.renderer.bounds.size;
		// Update never calls UpdateBlocks, so the blocks change only here and when other code
		// calls the public method.
		UpdateBlocks();		
	}
	
	// Update is called once per frame
	void Update () {		
		// Until the border's position is set, m_LowestActiveBlockY stays 0 and the armor meter is
		// not initialized.
		if (m_Initialized == false && HUDUnderlayTopBorder.mPositionSet) {			
			Initialize();
			m_Initialized	= true;
		}
		
		if (PauseButton.mGamePaused) {
			return;
		}

	}
	
	public	void	UpdateBlocks() {
		if (PlayerShip.mSelf != null) {
			int	count	= 0;
			// this is not an int, it can be partial blocks
			float exactblocks = PlayerShip.mSelf.m_SpriteBase.m_Health / (float)mHealthPerBlock;

			count = (int)exactblocks;
			int	backgroundcount = LevelManager.mPlayerInfo.m_AdditionalHealthBlocks + AttributeLine.DefaultItems(AttributeLine.AttributeType.Health);

			// Partial blocks round up: 25/10 = 2.5 gives 3, while 20/10 = 2 stays 2 and 0 health
			// shows none.
			if (exactblocks > count) {
				count++;
			}
		
			for (int i=0; i<m_Blocks.Length; ++i) {
				// A count above the array length simply shows every block.
				m_Blocks[i].enabled		= count>i;
				m_BlocksBG[i].enabled	= backgroundcount>i;
                // m_LastMaxBlocks only takes the background count when that count falls inside the
                // array.
                if (backgroundcount==i + 1 && m_LastMaxBlocks!=backgroundcount) {
                    m_LastMaxBlocks = backgroundcount;
                }
			} // end of FOR loop
		} // end of IF we have player			
	}
#endregion	
}
