/*
 * Keeps a fixed pool of scrolling text objects made once in Awake, which callers borrow, count or
 * hide by caption, plus a color-to-material lookup. Pool and instance are static, so Awake must
 * run before any static call.
 */
using UnityEngine;

public class ScrollingTextManager : MonoBehaviour {
	
	public enum MaterialColor {
		White,
		Red,
		Green,
		Yellow,
		Cyan
	}
	
	public static ScrollingTextManager mSelf;
	
	public ScrollingText m_ScrollingTextPrefab;
	
	private static ScrollingText[] m_ScrollingText;
	
	public Material[] m_ColorMaterials;
	
	public int m_MaxScrollingText = 15;
	
	public static Material GetMaterialForColor(MaterialColor color)
	{
		// The enum value indexes the array, so m_ColorMaterials must follow enum order.
		return mSelf.m_ColorMaterials[(int)color];
	}
	
	void Awake()
	{
		mSelf = this; /// singleton
		
		// Pool size is fixed here; with m_MaxScrollingText at 15, at most 15 texts show at once.
		m_ScrollingText = new ScrollingText[m_MaxScrollingText];
		for (int i = 0;	i < m_ScrollingText.Length; i++)
		{
			m_ScrollingText[i] = Instantiate(m_ScrollingTextPrefab) as ScrollingText;
		}
	}
    
    /// <summary>
    /// Shows and returns the first inactive entry; returns false with null when all are active,
    /// since the pool never grows.
    /// </summary>
    public static bool GetAvailableScrollingText(out ScrollingText scrollingText)
    {
        scrollingText = null;

        for (int i = 0; i < m_ScrollingText.Length; i++)
        {
            if (!m_ScrollingText[i].IsActive)
            {
                scrollingText = m_ScrollingText[i];
                scrollingText.Show();
                return true;
            }
        }

        return false;
    }

	void Update () {
	
	}
	
	public static int CountActiveScrollingTextForCaption(string caption)
	{
		int total = 0;
		
		for (int i=0; i < m_ScrollingText.Length; i++)
		{
			if (m_ScrollingText[i].IsActive &&
				m_ScrollingText[i].Caption == caption)
				total++;
		}
		
		return total;
	}
	
	public static void HideActiveScrollingText()
	{
		for (int i=0; i < m_ScrollingText.Length; i++)
		{
			if (m_ScrollingText[i].IsActive)
				m_ScrollingText[i].Hide();
		}
	}
	
	public static void HideActiveScrollingTextForCaption(string caption)
	{
		for (int i=0; i < m_ScrollingText.Length; i++)
		{
			if (m_ScrollingText[i].IsActive &&
			    m_ScrollingText[i].Caption == caption)
				m_ScrollingText[i].Hide();
		}
	}
}
