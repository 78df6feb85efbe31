// Stand-in for the engine (UnityEngine): Renderer and its kinds, Material, Shader, textures, Mesh.
// Nothing is drawn; they keep their state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool m_Enabled = true;
		internal Vector3 m_Size = Vector3.one;
		internal Material[] m_Materials = { new Material() };
		internal bool m_OwnsMaterials;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		// Centred on the object; a unit cube (or the size the player gave) scaled by the object's scale.
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, m_Size)); } }

		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; m_OwnsMaterials = false; } }
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_OwnsMaterials = false; } }

		// The first use gives this renderer its own copies of its materials.
		public Material[] materials
		{
			get
			{
				if (!m_OwnsMaterials)
				{
					for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
					m_OwnsMaterials = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])value.Clone(); m_OwnsMaterials = true; }
		}
		public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } set { materials = new[] { value }; } }

		internal override void OnCloned() { m_Materials = (Material[])m_Materials.Clone(); m_OwnsMaterials = false; }
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] m_Positions = new Vector3[0];
		internal float m_StartWidth = 1, m_EndWidth = 1;
		public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, count); }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Unity's mesh arrays come back as copies; these properties return the stored array
		/// itself, so editing the result changes the mesh without assigning it back.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class Shader : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		// Every texel is opaque white.
		public Color GetPixelBilinear(float u, float v) { return Color.white; }
	}

	public class Material : Object
	{
		internal Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; } = Vector2.zero;
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		internal Material() { m_Name = "Default-Material"; }
		public Material(Material source)
		{
			m_Name = source.m_Name;
			color = source.color; shader = source.shader; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			m_Properties = new Dictionary<string, object>(source.m_Properties);
		}

		internal override Object CloneAsset() { return new Material(this); }

		/// <summary>
		/// _Color and _MainTex count as present for any shader here, even with none set; Unity
		/// answers from the material's shader.
		/// </summary>
		public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || m_Properties.ContainsKey(name); }
		public void SetFloat(string name, float value) { m_Properties[name] = value; }
		public void SetTextureOffset(string name, Vector2 offset) { if (name == "_MainTex") mainTextureOffset = offset; else m_Properties[name + "_ST.offset"] = offset; }
		public void SetTextureScale(string name, Vector2 scale) { if (name == "_MainTex") mainTextureScale = scale; else m_Properties[name + "_ST.scale"] = scale; }
	}
}
