using UnityEngine;

/// <summary>
/// A quad showing one named sprite of a texture atlas: ApplyMesh points the material's texture at
/// that sprite's rectangle (in UV units, listed in the inspector).
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class AtlasSprite : MonoBehaviour
{
	public string[] m_SpriteNames;
	public Rect[] m_SpriteRects;
	
	[HideInInspector]
	public string m_SpriteName = string.Empty;
	
	public void ApplyMesh(string spriteName)
	{
		m_SpriteName = spriteName;
		if(m_SpriteNames == null)
		{
			return;
		}
		for(int i = 0; i < m_SpriteNames.Length && i < m_SpriteRects.Length; i++)
		{
			if(m_SpriteNames[i] == spriteName)
			{
				renderer.material.mainTextureOffset = new Vector2(m_SpriteRects[i].x, m_SpriteRects[i].y);
				renderer.material.mainTextureScale = new Vector2(m_SpriteRects[i].width, m_SpriteRects[i].height);
				return;
			}
		}
	}
}
