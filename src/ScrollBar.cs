/*
 * Drives a draggable thumb along a vertical or horizontal track and reports its position as a
 * fraction of the track length. Initialize must run before use. It insets the track ends by arrow
 * sizes and 60% of the thumb size, then SetYBounds or SetXBounds stores the ends, resets the thumb
 * and shrinks the hit box to the usable range. Update drags the thumb while the mouse is held;
 * drags start inside the hit box unless a store item is being dragged. SetPositionForPercentage
 * and its count helpers move the thumb from code. Both mouse and code moves raise OnScroll with 0
 * at the top or left end and 1 at the bottom or right. The arrow buttons only raise OnNext,
 * leaving the stepping to the listener.
 */
using System;
using UnityEngine;

public class ScrollBar : MonoBehaviour {
	public delegate void OnNext_EventHandler( ScrollBar sender, bool up );
	public delegate void OnScroll_EventHandler( ScrollBar sender, ScrollBarButton button, float scrollPercentage );
	public enum ScrollDirection { Vertical, Horizontal };
	public event OnScroll_EventHandler OnScroll;
	public event OnNext_EventHandler OnNext;
	/// <summary>
	/// World-space gap between each arrow and the end of the track.
	/// </summary>
	private const float arrowGap = 0.025f;
	public ScrollDirection m_ScrollDirection = ScrollDirection.Vertical;
	private ScrollBarButton m_ScrollBarButton;
	private Transform m_LocalTransform;
	/// <summary>
	/// Track length for both directions: top minus bottom, or right minus left.
	/// </summary>
	private float m_scrollHeight { get; set; }
	private bool m_InitCalled = false;
	/// <summary>
	/// Keeps a drag going while the button stays held, even after the pointer leaves the hit box.
	/// </summary>
	private bool m_Dragging = false;

	public MeshRenderer m_NotchPrefab;
	public int m_MaxNotches = 0;
	private MeshRenderer[] m_Notches;
	
	public Clickable3DObject m_UpArrow;
	public Clickable3DObject m_DownArrow;

	private Bounds m_ScrollableBounds;
	private Vector2 m_ScrollButtonOffsetSize = Vector2.zero;
	public string m_CameraTag;
	private Camera m_Camera;
	private float m_PegGap {get;set;}
	private float m_Top {get;set;}
	private float m_Bottom {get;set;}
	private float m_Left {get;set;}
	private float m_Right {get;set;}
	void Awake(){
		m_LocalTransform = transform;
		m_ScrollBarButton = GetComponentInChildren<ScrollBarButton>();

		// World bounds captured once in Awake. Later moves of the bar do not update them.
		m_ScrollableBounds = renderer.bounds;

		if ( m_MaxNotches > 0 && m_NotchPrefab != null ){
			// Notches are created once, hidden, and only shown by InitNotches.
			m_Notches = new MeshRenderer[m_MaxNotches];
		
			for (int i = 0; i < m_MaxNotches; i++) {
				m_Notches[i] = Instantiate(m_NotchPrefab) as MeshRenderer;
				m_Notches[i].gameObject.SetActive(false);
			}
		}
		if ( m_UpArrow != null ) m_UpArrow.OnMouseUp += m_UpArrow_OnMouseUp;
		if ( m_DownArrow != null ) m_DownArrow.OnMouseUp += m_DownArrow_OnMouseUp;

		SetCameraForTag(m_CameraTag);
	}

	public void SetCameraForTag(string camerTag){

		m_CameraTag = camerTag;
		
		GameObject cameraObject = GameObject.FindGameObjectWithTag(m_CameraTag);
		if ( cameraObject == null ){
			// Falls back to the first active camera when no object carries the tag.
			m_Camera = Camera.allCameras[0];
		}else{
			m_Camera = cameraObject.GetComponent<Camera>();
		}
	}

	void m_DownArrow_OnMouseUp(object sender, int fingerID) {
		if ( this.OnNext != null ) OnNext(this, false);
	}

	void m_UpArrow_OnMouseUp(object sender, int fingerID) {
		if ( this.OnNext != null ) OnNext(this, true);
	}

	void OnDisable(){
		// Hides notches and ends any drag, so a re-enabled bar does not keep dragging from before.
		if ( m_Notches != null && m_Notches.Length > 0 ){
			for (int i = 0; i < m_Notches.Length; i++) {
				if ( m_Notches[i] != null )
					m_Notches[i].gameObject.SetActive(false);
			}
		}
		m_Dragging = false;
	}

	public void Initialize(){
		m_InitCalled = true;
		// The thumb keeps 60% of its width or height inside each end of the track.
		m_ScrollButtonOffsetSize = new Vector2(m_ScrollBarButton.renderer.bounds.size.x * .6f, m_ScrollBarButton.renderer.bounds.size.y * .6f);

		switch(m_ScrollDirection)
		{
		case ScrollDirection.Vertical:	
			// Top is the track top minus the thumb inset and, if present, the up arrow height plus
			// the gap. Bottom is built the same way from the down arrow.
			SetYBounds( renderer.bounds.max.y - m_ScrollButtonOffsetSize.y - (m_UpArrow != null ? m_UpArrow.renderer.bounds.size.y + arrowGap : 0), renderer.bounds.min.y + m_ScrollButtonOffsetSize.y + (m_DownArrow != null ? m_DownArrow.renderer.bounds.size.y + arrowGap : 0));
			break;
		case ScrollDirection.Horizontal:
			// The up arrow sits at the left end and the down arrow at the right.
			SetXBounds( renderer.bounds.min.x + m_ScrollButtonOffsetSize.x + (m_UpArrow != null ? m_UpArrow.renderer.bounds.size.x + arrowGap : 0), renderer.bounds.max.x - m_ScrollButtonOffsetSize.x - (m_DownArrow != null ? m_DownArrow.renderer.bounds.size.x + arrowGap : 0) );
			break;
		}
		m_Dragging = false;
	}

	public void InitNotches( int totalNotches ){
		switch(m_ScrollDirection)
		{
		case ScrollDirection.Vertical:	
			break;
		case ScrollDirection.Horizontal:
			
			float width = m_ScrollableBounds.size.x;
			// Only the horizontal layout places notches. The spacing divides the full renderer
			// width, not the inset range.
			m_PegGap = width / totalNotches;
			Vector3 offset = m_ScrollableBounds.min;
			// Shifts the notches 0.01 on z so they do not share the track's depth.
			offset.z -= 0.01f;
			offset.x = m_Left + m_ScrollBarButton.renderer.bounds.size.x;
			offset.y = transform.position.y;
			for ( int i=0; i<totalNotches; i++){
				m_Notches[i].gameObject.SetActive(true);
				m_Notches[i].transform.position = offset;
				offset.x += m_PegGap;
			}
			
			break;
		}
	}

	void Update() {
		// Any drag is cancelled while a store item is being dragged.
		if ( Input.GetMouseButton(0) && !StoreWindowItemDragable.IsDragging ){
			if ( m_Dragging || IsMouseInBounds() ){
				m_Dragging = true;
				PositionToMouse();
				if (!m_InitCalled){
					Debug.Log("intiailize must be called first");
				}
			}
		}else{
			m_Dragging = false;
		}
	}

	public bool IsMouseInBounds(){
		Ray ray = m_Camera.ScreenPointToRay( Input.mousePosition );
		return m_ScrollableBounds.IntersectRay(ray);
	}

	void PositionToMouse(){
		if ( m_LocalTransform != null ){
			Vector3 tempPos = m_ScrollBarButton.m_Transform.position;
			// Keeps the bar's screen depth, so the mouse point converts back to world space on the
			// bar's plane.
			Vector3 tempWorld = m_Camera.WorldToScreenPoint(m_LocalTransform.position);
			tempWorld.x = Input.mousePosition.x;
			tempWorld.y = Input.mousePosition.y ;
			
			tempWorld= m_Camera.ScreenToWorldPoint(tempWorld);

			
			switch(m_ScrollDirection)
			{
			case ScrollDirection.Vertical:			
				
				tempPos.y = tempWorld.y;
				
				if ( tempPos.y > m_Top ){
					tempPos.y = m_Top;
				}else if ( tempPos.y < m_Bottom ){
					tempPos.y = m_Bottom;
				}
				
				m_ScrollBarButton.m_Transform.position = tempPos;
				
				if ( OnScroll != null ){
					
					// Distance down from the top. For example, top 2, bottom 0 and thumb at 1.5
					// report 0.25.
					float normalizedPositionBottom = (m_Top - tempPos.y);
					
					OnScroll(this, m_ScrollBarButton, normalizedPositionBottom/m_scrollHeight);
				}
				break;
			case ScrollDirection.Horizontal:
				tempPos.x = tempWorld.x ;
				if ( tempPos.x < m_Left ){
					tempPos.x = m_Left ;
				}else if ( tempPos.x > m_Right ){
					tempPos.x = m_Right ;
				}
				m_ScrollBarButton.m_Transform.position = tempPos;
				
				if ( OnScroll != null ){
					
					float normalizedPositionLeft = tempPos.x - m_Left ;
					
					OnScroll(this, m_ScrollBarButton, normalizedPositionLeft/m_scrollHeight);
				}
				break;
			}
		}
	}

	public int GetCountForPosition( float max ){
		// Truncates, so 0.29 of a max of 10 gives count 2.
		return (int)(max * CurrentPercentage);
	}

	public float CurrentPercentage{
		get { 
			if ( m_LocalTransform != null ){
				switch(m_ScrollDirection)
				{
				case ScrollDirection.Vertical:
					return ( m_Top  - m_ScrollBarButton.m_Transform.position.y ) / m_scrollHeight;				
				case ScrollDirection.Horizontal:
					return ( m_ScrollBarButton.m_Transform.position.x  - m_Left ) / m_scrollHeight;				
				}
			}
			return 0;}
	}

	public void IncrementUp( float max ){
		// Count runs from the top or left, so "up" means one fewer.
		SetPositionForCount( GetCountForPosition(max) - 1, max );
	}

	public void IncrementDown( float max ){
		SetPositionForCount( GetCountForPosition(max) + 1, max );
	}

	public void SetPositionForCount( float amount, float max ){
		// With amount 3 and max 10 the thumb moves to 0.3. A max of 0 makes 0/0 NaN, which the NaN
		// checks below send to the start.
		SetPositionForPercentage( Mathf.Clamp(amount, 0, max) / max );
	}

	public void SetPositionForPercentage( float percentage ){
		try{
			percentage = Mathf.Clamp01(percentage);
			
			if ( m_LocalTransform != null ){
				// Pushes the thumb slightly past the exact spot, so a caller that truncates the
				// reported fraction times max does not drop one count through float rounding. The
				// end clamps still bound it.
				float tinyOffset = 0.001f;
				Vector3 tempPos = m_ScrollBarButton.m_Transform.position;
				
				switch(m_ScrollDirection)
				{
				case ScrollDirection.Vertical:					
					tempPos.y = m_Top - ( m_scrollHeight  * percentage + tinyOffset);
					if ( tempPos.y > m_Top ){
						tempPos.y = m_Top;
					}else if ( tempPos.y < m_Bottom ){
						tempPos.y = m_Bottom;
					}
					if ( float.IsNaN(tempPos.y) ) tempPos.y = m_Top;
					
					m_ScrollBarButton.m_Transform.position = tempPos;
					
					if ( OnScroll != null ){
						
						float normalizedPositionBottom = (m_Top - tempPos.y);
						
						OnScroll(this, m_ScrollBarButton, normalizedPositionBottom/m_scrollHeight);
					}
					break;
				case ScrollDirection.Horizontal:					
					tempPos.x = m_Left + m_scrollHeight  * percentage + tinyOffset;
					if ( tempPos.x < m_Left ){
						tempPos.x = m_Left;
					}else if ( tempPos.x > m_Right ){
						tempPos.x = m_Right;
					}
					if ( float.IsNaN(tempPos.x) ) tempPos.x = m_Left;
					
					m_ScrollBarButton.m_Transform.position = tempPos;
					
					if ( OnScroll != null ){
						
						float normalizedPositionLeft = tempPos.x - m_Left;
						
						OnScroll(this, m_ScrollBarButton, normalizedPositionLeft/m_scrollHeight);
					}
					break;
				}
			}
		}catch(Exception ex){
			// Errors are logged only in the editor and silently dropped in builds.
			if ( Application.isEditor ) Debug.LogError(ex.Message);
		}
	}

	public void SetYBounds( float top, float bottom ){
		m_Top = top;
		m_Bottom = bottom;
		
		// Setting bounds also moves the thumb to the top without raising OnScroll.
		Vector3 tempPos = m_ScrollBarButton.m_Transform.position;
		tempPos.y = top;
		m_ScrollBarButton.m_Transform.position = tempPos;
		
		m_scrollHeight = m_Top - m_Bottom;
		
		Vector3 boundsMin = m_ScrollableBounds.min;
		Vector3 boundsMax = m_ScrollableBounds.max;
		boundsMin.y = m_Bottom;
		// SetMinMax does not reorder, so the min takes the smaller bottom value and the max the top.
		boundsMax.y = m_Top;
		
		// The hit box keeps its x and z extent and covers only the usable vertical range.
		m_ScrollableBounds.SetMinMax( boundsMin, boundsMax );
		
	}

	public void SetXBounds( float left, float right ){
		m_Left = left;
		m_Right = right;
		
		Vector3 tempPos = m_ScrollBarButton.m_Transform.position;
		// Horizontal setup starts the thumb at the left end, again without OnScroll.
		tempPos.x = m_Left ;
		m_ScrollBarButton.m_Transform.position = tempPos;
		
		m_scrollHeight = m_Right - m_Left;
		
		Vector3 boundsMin = m_ScrollableBounds.min;
		Vector3 boundsMax = m_ScrollableBounds.max;
		boundsMin.x = m_Left;
		boundsMax.x = m_Right;
		
		m_ScrollableBounds.SetMinMax( boundsMin, boundsMax );
	}


	public void ResetScrollButton(){
		// Returns the thumb to the start end without notifying listeners.
		switch(m_ScrollDirection)
		{
		case ScrollDirection.Vertical:
			Vector3 tempPos = m_ScrollBarButton.m_Transform.position;
			tempPos.y = m_Top;
			m_ScrollBarButton.m_Transform.position = tempPos;
			break;
		case ScrollDirection.Horizontal:	
			tempPos = m_ScrollBarButton.m_Transform.position;
			tempPos.x = m_Left ;
			m_ScrollBarButton.m_Transform.position = tempPos;
			break;
		}
	}

}
