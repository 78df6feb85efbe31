/*
 * Shows an online leaderboard: it downloads statistics as XML, keeps them in a shared static
 * document and draws one row per child element each GUI pass, with the signed-in user's row in
 * yellow. Start subscribes to the sign-in dialog and the download event, then calls Initialize,
 * which clears the text fields, caches the column screen positions and starts the download. The
 * download handler parses the reply into the document, which OnGUI then reads. The scroll bar only
 * moves the first row index used by OnGUI. The sign-in button reads its own label to decide
 * whether to sign out or open the dialog.
 */
using System;
using System.Xml;
using UnityEngine;

public class ScreenLeaderboard : MonoBehaviour
{
	/// <summary>
	/// Static and reset to null in Awake, so rows from an earlier visit are not drawn before a new
	/// download arrives; each child of the root element is one leaderboard row.
	/// </summary>
	public static XmlDocument mDocStatistics;
    public Clickable3DObject m_Button_SignIn;
    public Clickable3DObject m_Button_Join;
    public Clickable3DObject m_Button_Back;
    public TextMesh m_SignInStatusText;
    public TextMesh m_DownloadStatusText;
	public TextMesh m_Value_Rank;
	public TextMesh m_Value_Name;
	public TextMesh m_Value_Kills;
	public TextMesh m_Value_Score;
	public TextMesh m_Value_Stars;
	public ScrollBar m_ScrollBar;
	public MeshRenderer m_TopBorder;
	public MeshRenderer m_BottomBorder;
	private float m_TextHeight;
	public Transform m_ValuesRoot;
	Vector3 m_ValuesRootInitialPos;
	public MeshRenderer m_ValueAreaGuide;
	
	/// <summary>
	/// Screen positions of the rank, name, kills, score and stars text meshes in that order; OnGUI
	/// uses their x values as column positions and the rank's y as the first row.
	/// </summary>
	Vector3[] m_ValueScreenPositions = new Vector3[5];
    public GUIStyle m_StatStyle;
    Rect m_ValueAreaBounds;

    public static ScreenLeaderboard mSelf = null;
	
    public LeaderBoardSignIn m_SignInDialogPrefab;
	
    int m_userID;
    string m_userName;
	
	/// <summary>
	/// Stays zero until OnGUI first draws rows, then holds the number of rows that fit and is never
	/// recomputed.
	/// </summary>
	int m_MaxRowsPerPage = 0;
	int m_startingIndex = 0;
	
	/// <summary>
	/// Sums the character codes of data, then walks the decimal digits of that sum from last to
	/// first, appending each digit's character code followed by the digit. For "AB": 65 + 66 = 131,
	/// giving "49" "1", "51" "3", "49" "1" = "491513491"; an empty string gives a sum of 0 and
	/// "480".
	/// </summary>
	public static string CreateSerial(string data)
	{
		string result = string.Empty;
		char[]	chars = data.ToCharArray();
		int num = 0;
		foreach(char c in chars)	num += (int)c;
		
		char[]	numStr = num.ToString().ToCharArray();
		for(int i = numStr.Length-1; i >= 0; i--)
		{
			result += (int)numStr[i];
			result += numStr[i];
		}
		return result;
	}

    void OnDestroy()
    {
        mSelf = null;

        WebInterface.mSelf.OnDownloadLeaderBoard -= new WebInterface.OnDownloadLeaderBoardComplete_EventHandler(mSelf_OnDownloadLeaderBoard);
    }
	
    void Awake()
    {
        mSelf = this;
        mDocStatistics = null;
		
        if (m_SignInDialogPrefab != null)
        {
            // Replaces the prefab reference with the spawned instance, so later Show calls and the
            // event subscription in Start act on the copy in the scene.
            m_SignInDialogPrefab = (LeaderBoardSignIn)GameObject.Instantiate(m_SignInDialogPrefab);
        }
		
        m_Button_SignIn.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_SignIn_OnMouseUp);
        m_Button_Join.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Join_OnMouseUp);
        m_Button_Back.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Back_OnMouseUp);
        m_ScrollBar.OnScroll += new ScrollBar.OnScroll_EventHandler(m_ScrollBar_OnScroll);
		
		m_ValuesRootInitialPos = m_ValuesRoot.position;
		
		m_ScrollBar.Initialize();
    }

    private void UpdateSignedInUser()
    {
        Profiles.GetUserIDs(out m_userID, out m_userName);
    }
	
	private void m_ScrollBar_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage)
	{
		if(mDocStatistics != null && mDocStatistics.DocumentElement.ChildNodes.Count > 0)
		{
			// Maps the scroll fraction onto the rows that lie past one page: with 50 rows, 10 per
			// page and 0.5 scroll, the first row is 0.5 * 40 = 20. Before m_MaxRowsPerPage is
			// known it is 0, so the whole count is used; the clamp catches the negative result
			// when there are fewer rows than a page.
			m_startingIndex = (int) (scrollPercentage * (mDocStatistics.DocumentElement.ChildNodes.Count - m_MaxRowsPerPage));
			if(m_startingIndex < 0) m_startingIndex = 0;
		}
	}

    public void UpdateHeading()
    {
        if (!string.IsNullOrEmpty(m_userName))
        {
            m_SignInStatusText.text = "Signed in as " + m_userName + " ";
            m_SignInStatusText.renderer.material.color = Color.yellow;
            m_Button_SignIn.m_Text.text = "Sign Out";
        }
        else
        {
            m_SignInStatusText.text = "(not signed in)";
            m_SignInStatusText.renderer.material.color = Color.red;
            m_Button_SignIn.m_Text.text = "Sign In";
        }
    }

    void m_Button_Back_OnMouseUp(object sender, int TouchID)
    {
        mSelf.enabled = false;
        ScreenFade.mSelf.StartFadeOut("MissionMap", 3.0f);
    }

    void m_Button_Join_OnMouseUp(object sender, int TouchID)
    {
        Application.OpenURL("https://www.game-portal.example/Registration.aspx");
    }

    void m_Button_SignIn_OnMouseUp(object sender, int TouchID)
    {
        // The button label, set by UpdateHeading, doubles as the signed-in flag, so the user must
        // be refreshed before the heading each time.
        if (m_Button_SignIn.m_Text.text == "Sign Out")
        {
            Profiles.SignOutUser();
            UpdateSignedInUser();
            UpdateHeading();
        }
        else
        {
            m_SignInDialogPrefab.Show(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        UpdateSignedInUser();
        UpdateHeading();
		
		Vector3 vMin = Camera.mainCamera.WorldToScreenPoint(m_ValueAreaGuide.bounds.min);
		Vector3 vMax = Camera.mainCamera.WorldToScreenPoint(m_ValueAreaGuide.bounds.max);
		// GUI coordinates start at the top-left while screen points start at the bottom-left, so
		// the top edge is Screen.height minus the guide's upper screen y.
		m_ValueAreaBounds = new Rect(vMin.x, Screen.height - vMax.y, vMax.x - vMin.x, vMax.y - vMin.y);
		
        m_SignInDialogPrefab.OnSignInComplete += new LeaderBoardSignIn.OnSignInComplete_EventHandler(mSelf_OnSignInComplete);
        // Subscribed before Initialize starts the download, so the response reaches
        // LoadLeaderBoardResult.
        WebInterface.mSelf.OnDownloadLeaderBoard += new WebInterface.OnDownloadLeaderBoardComplete_EventHandler(mSelf_OnDownloadLeaderBoard);

		Initialize();
    }

    void mSelf_OnDownloadLeaderBoard(string response)
    {
        LoadLeaderBoardResult(response);
    }

    void mSelf_OnSignInComplete(LeaderBoardSignIn sender, bool complete)
    {
        UpdateSignedInUser();
        UpdateHeading();
    }

    // Update is called once per frame
    void Update()
    {

    }
	
	public void Initialize()
	{
		m_Value_Rank.text = string.Empty;
		m_Value_Name.text = string.Empty;
		m_Value_Kills.text = string.Empty;
		m_Value_Score.text = string.Empty;
		m_Value_Stars.text = string.Empty;
		
		m_ValueScreenPositions[0] = Camera.mainCamera.WorldToScreenPoint(m_Value_Rank.transform.position);
		m_ValueScreenPositions[1] = Camera.mainCamera.WorldToScreenPoint(m_Value_Name.transform.position);
		m_ValueScreenPositions[2] = Camera.mainCamera.WorldToScreenPoint(m_Value_Kills.transform.position);
		m_ValueScreenPositions[3] = Camera.mainCamera.WorldToScreenPoint(m_Value_Score.transform.position);
		m_ValueScreenPositions[4] = Camera.mainCamera.WorldToScreenPoint(m_Value_Stars.transform.position);

        m_DownloadStatusText.text = string.Empty;
		LoadLeaderBoard();
	}

	public void LoadLeaderBoard()
    {
        m_DownloadStatusText.text = "Downloading leaderboard statistics...";
        WebInterface.mSelf.StartDownloadLeaderBoard(0);
    }
	
	void LoadLeaderBoardResult(string xml)
	{
		try
		{
			mDocStatistics = new XmlDocument();
			// With no resolver, the parser does not fetch external resources named in the
			// downloaded XML.
			mDocStatistics.XmlResolver = null;
			mDocStatistics.LoadXml(xml);
			
			if(mDocStatistics.DocumentElement.ChildNodes.Count > 0)
			{
                m_DownloadStatusText.text = string.Empty;
			}
			else
			{
                m_DownloadStatusText.text = "No leaderboard data available!";
			}
		}
		catch(Exception e)
		{
			m_DownloadStatusText.text = "Failed to download leaderboard statistics.\nMake sure you have an active internet connection!";
		}
	}
	
	void OnGUI()
	{
		try
		{
			if(mDocStatistics != null)
			{
				int		userID = m_userID;
				int		boxWidth = 100;
				Rect    boxRect = new Rect(0.0f, Screen.height - m_ValueScreenPositions[0].y, boxWidth, 20.0f);
				int		rowIndex = 0;
				
				for(int i = m_startingIndex; i < mDocStatistics.DocumentElement.ChildNodes.Count; i++)
				{
					// The colour is set only when a user is signed in; otherwise the style keeps
					// whatever colour it last had.
					if(userID > 0)
					{
						if(mDocStatistics.DocumentElement.ChildNodes[i].Attributes["UserAccountID"].InnerText == userID.ToString())
						{
							m_StatStyle.normal.textColor = Color.yellow;
						}
						else
						{
							m_StatStyle.normal.textColor = Color.white;
						}
					}
					
					// Rows above the guide area still advance the position and count but are not
					// drawn.
					bool	withinArea = boxRect.y > m_ValueAreaBounds.top;
					
					boxRect.x = m_ValueScreenPositions[0].x;
					if(withinArea) GUI.Box(boxRect, (i+1).ToString(("n0")), m_StatStyle);
					
					
					boxRect.x = m_ValueScreenPositions[1].x;
					if(withinArea) GUI.Box(boxRect, mDocStatistics.DocumentElement.ChildNodes[i].Attributes["UserName"].InnerText, m_StatStyle);
					
					boxRect.x = m_ValueScreenPositions[2].x;
					if(withinArea) GUI.Box(boxRect, long.Parse(mDocStatistics.DocumentElement.ChildNodes[i].Attributes["kills"].InnerText).ToString("n0"), m_StatStyle);
					
					boxRect.x = m_ValueScreenPositions[3].x;
					if(withinArea) GUI.Box(boxRect, long.Parse(mDocStatistics.DocumentElement.ChildNodes[i].Attributes["score"].InnerText).ToString("n0"), m_StatStyle);
					
					boxRect.x = m_ValueScreenPositions[4].x;
                    if (withinArea) GUI.Box(boxRect, int.Parse(mDocStatistics.DocumentElement.ChildNodes[i].Attributes["stars"].InnerText).ToString("n0"), m_StatStyle);
					
					// Rows are 20 pixels high with a 2-pixel gap; the loop stops at the first row
					// whose top reaches the bottom of the guide area.
					boxRect.y += 22.0f;
					rowIndex ++;
					
					if(boxRect.y >= m_ValueAreaBounds.bottom)	break;
				}
				
				// The count of rows passed through in the first pass that reached any row becomes
				// the page size used by the scroll mapping.
				if(m_MaxRowsPerPage <= 0 && rowIndex > 0)
				{
					m_MaxRowsPerPage = rowIndex;
				}
			}
		}
		catch(Exception e)
		{
		}
		
	}
	
	string GetAccuracy(string fired, string hit)
	{
		try
		{
			// Hit count as a percentage of fired shots, rounded: 3 of 4 gives "75%"; text that
			// does not parse returns an empty string.
			float	accuracy = (float.Parse(hit) / float.Parse(fired)) * 100.0f;
			return accuracy.ToString("n0") + "%";
		}
		catch(Exception e)
		{
		}
		
		return string.Empty;
	}
}
