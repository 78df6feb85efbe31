/*
 * Builds a ribbon mesh behind the object each LateUpdate from timestamped samples kept newest
 * first. Samples expire after m_Lifetime, a new one is added once the object moves beyond
 * minDistance from the newest, and each sample becomes two vertices, the point and the point
 * raised by its up direction times m_Width, with color and U fading by age.
 */
using UnityEngine;
using System.Collections.Generic;

class TronTrailSection
{
	public Vector3 point;
	public Vector3 upDir;
	public float time;
}

[RequireComponent (typeof(MeshFilter))]
public class TronTrail : MonoBehaviour
{
	public bool m_AlwaysUp = false;
	public float m_Width = 2.0f;
	public float m_Lifetime = 2;
	public float minDistance = 0.1f;
	public Color m_StartColor = Color.white;
	public Color m_EndColor = new Color (1, 1, 1, 0);
	List<TronTrailSection> sections = new List<TronTrailSection> ();



	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	void LateUpdate ()
	{
		Vector3 position = transform.position;
		float time = Time.time;
		// Oldest samples sit at the end of the newest-first list, so expired ones are trimmed from
		// there.
		while (sections.Count > 0 && time > sections[sections.Count-1].time + m_Lifetime)
		{
			sections.RemoveAt (sections.Count - 1);
		}


		// add a new section
		if (sections.Count == 0 || (sections[0].point - position).sqrMagnitude > minDistance * minDistance)
		{
			TronTrailSection section = new TronTrailSection ();
			section.point = position;
			if (m_AlwaysUp)
			{
				section.upDir = Vector3.up;
			}
			else
			{
				section.upDir = transform.TransformDirection (Vector3.up);
			}
			section.time = time;
			sections.Insert (0, section);
		}


		MeshFilter filter = GetComponent<MeshFilter> ();
		Mesh mesh = filter.mesh;
		mesh.Clear ();
		// Fewer than two samples form no quad, so the mesh stays empty.
		if (sections.Count < 2)
		{
			return;
		}	
		Vector3[] vertices = new Vector3[sections.Count * 2];
		Color[] colors = new Color[sections.Count * 2];
		Vector2[] uvs = new Vector2[sections.Count * 2];
		TronTrailSection lastSection = sections[0];
		TronTrailSection thisSection = sections[0];
		Matrix4x4 localSpaceTransform = transform.worldToLocalMatrix;

		for (int i = 0; i < sections.Count; i++)
		{
			lastSection = thisSection;
			thisSection = sections[i];
			

			float lifeRatio = 0;


			if (i != 0)
			{
				// The head sample keeps lifeRatio 0 and so m_StartColor; a sample 1 s old with
				// m_Lifetime 2 gets 0.5.
				lifeRatio = Mathf.Clamp01 ((Time.time - thisSection.time) / m_Lifetime);
			}
			Vector3 upDir = thisSection.upDir;


			vertices[i * 2] = localSpaceTransform.MultiplyPoint(thisSection.point);
			vertices[i * 2 + 1] = localSpaceTransform.MultiplyPoint (thisSection.point + upDir * m_Width);
			uvs[i * 2] = new Vector2 (lifeRatio, 0);
			uvs[i * 2 + 1] = new Vector2 (lifeRatio, 1);



			Color color = Color.Lerp (m_StartColor, m_EndColor, lifeRatio);
			colors[i * 2] = color;
			colors[i * 2 + 1] = color;
		}
		// Each neighbouring sample pair makes a quad of two triangles: 3 samples give 2 quads, 12
		// indices.
		int[] triangles = new int[((sections.Count - 1) * 2) * 3];
		for (int i = 0; i < triangles.Length / 6; i++)
		{
			triangles[i * 6] = i * 2;
			triangles[i * 6 + 1] = i * 2 + 1;
			triangles[i * 6 + 2] = i * 2 + 2;

			triangles[i * 6 + 3] = i * 2 + 2;
			triangles[i * 6 + 4] = i * 2 + 1;
			triangles[i * 6 + 5] = i * 2 + 3;
		}
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uvs;
		mesh.triangles = triangles;
	}
}
