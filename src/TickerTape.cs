/*
 * Runs a scrolling leaderboard banner that survives scene loads. A coroutine downloads the top
 * entries as XML and joins them into one caption. FixedUpdate moves the caption leftwards across
 * the placeholder mesh's on-screen span, and OnGUI draws it.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class TickerTape : MonoBehaviour
{
	#region Member fields

	private const int topLimit = 5;
	 public float m_ScrollSpeed = 0.1f;
	private Rect m_CaptionPosition = new Rect();
	private string m_Caption = string.Empty;
	public GUIStyle m_TickerTapeStyle;
	private int m_CurrentCaptionIndex;
	private bool m_ScrollStarted;
	private bool m_CaptionLoaded;
	public MeshRenderer m_TickerTapePlaceHolder;
	private Vector3 m_TTBoundsMin, m_TTBoundsMax, m_TTCenter;
	private Vector2 m_CaptionBounds;

	public static TickerTape mSelf;

	#endregion

	#region Methods

	private void Awake()
	{
		// A newer instance destroys the older one, so only the latest ticker survives scene loads.
		if(mSelf != null && mSelf != this)
		{
			Destroy(mSelf.gameObject);
		}
		mSelf = this;
		DontDestroyOnLoad(this.gameObject);
	}

	private void Start ()
	{
		// Placeholder bounds are turned into screen points once, so the scroll range stays fixed.
		m_TTBoundsMin = Camera.mainCamera.WorldToScreenPoint(m_TickerTapePlaceHolder.bounds.min);
		m_TTBoundsMax = Camera.mainCamera.WorldToScreenPoint(m_TickerTapePlaceHolder.bounds.max);
		m_TTCenter = Camera.mainCamera.WorldToScreenPoint(m_TickerTapePlaceHolder.bounds.center);
		
		LoadLeaderBoard();
	}

    private void Update()
    {
        

	}

	private void FixedUpdate()
	{
		if (m_CaptionLoaded)
		{
			if (!m_ScrollStarted)
			{
				m_ScrollStarted = true;
				// Begins at the placeholder's right edge. y is flipped because GUI coordinates
				// grow downward while screen points grow upward.
				m_CaptionPosition = new Rect(m_TTBoundsMax.x, Screen.height-(m_TTBoundsMax.y-2.5f), m_CaptionBounds.x, m_CaptionBounds.y);
			}
			else
			{
				m_CaptionPosition.x -= m_ScrollSpeed * Time.deltaTime;
				// Once the caption's right edge passes the left bound, the next step starts it
				// again from the right.
				if (m_CaptionPosition.right < m_TTBoundsMin.x)
				{
					m_ScrollStarted = false;
				}
			}
		}
	}
	
	private void OnGUI()
	{
		
		if (m_ScrollStarted && m_CaptionLoaded)
		{
			GUI.Box(m_CaptionPosition,m_Caption, m_TickerTapeStyle);
		}
	}

	public void LoadLeaderBoard()
	{
		StartCoroutine(DownloadLeaderBoard());
	}

	IEnumerator DownloadLeaderBoard()
	{
		WWW w = new WWW(SharedCode.TELLEREN_Data + "?act=GetLB&Rows=3&gid=" + SharedCode.mGameID);
        yield return w;
		LoadLeaderBoardResult(w.text);
	}

	private void LoadLeaderBoardResult(string xml)
    {
		// Download or parse errors are swallowed, which leaves m_CaptionLoaded false so nothing is
		// drawn.
		try
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xml);
            // An empty result turns the ticker off until SaveSlots.Awake reactivates it.
            if (xmlDoc.DocumentElement.ChildNodes.Count > 0)
            {
				m_Caption = "LEADERBOARD TOP PLAYERS  ";
				// Capped at topLimit (5) entries, while the request asks for 3 rows.
				for (int i = 0; i < xmlDoc.DocumentElement.ChildNodes.Count && i < topLimit; i++)
				{
					XmlNode compNode = xmlDoc.DocumentElement.ChildNodes[i];
					string score = "                #" + (i+1) + "   " + SharedCode.GetAttributeValue(compNode, "UserName") + "   Score:  " + SharedCode.GetAttributeValue_Long(compNode, "score").ToString("n0") + "";
					m_Caption += score;
				}
				m_CaptionBounds = m_TickerTapeStyle.CalcSize(new GUIContent(m_Caption));
				m_CaptionLoaded = true;
			}
			else
				gameObject.SetActive(false);
		}
		catch (Exception)
        {
			
		}
	}

	private string TranslatePlace(int index)
	{
		switch (index)
		{
			case 0:
				return "1st";
			case 1:
				return "2nd";
			case 2:
				return "3rd";
			default:
				return string.Empty;

		}
	}
#endregion
}
