using UnityEngine;

public class LineTest1 : MonoBehaviour 
{
	public Transform[] m_EndPoints;
	Vector3[] linePoints;
	VectorLine line;
	public Material m_LineMaterial;
	public Color m_Color;
	public float width = 10.0f;
	public float cap = 2.0f;
	public int depth = 1;
	
	void Start () 
	{
		Vector.SetCamera (Camera.mainCamera);
		// Set before CreateLine runs, because MakeLine takes its colour, material, width, cap and
		// depth from these parameters.
		Vector.SetLineParameters (m_Color, m_LineMaterial, width, cap, depth, LineType.Continuous, Joins.Weld);

		// UpdateLine writes one point per end point every frame, so m_EndPoints must keep its
		// Start length and hold no null entries.
		linePoints = new Vector3[m_EndPoints.Length];
		
		CreateLine();	
	}
	
	void CreateLine()
	{
		for(int index = 0; index < m_EndPoints.Length; index++)
		{
			linePoints[index] = m_EndPoints[index].position;
		}

		line = Vector.MakeLine("test", linePoints);

		Vector.SetTextureScale(line, 0.1f);
	}
	
	void UpdateLine()
	{
		for(int index = 0; index < m_EndPoints.Length; index++)
		{
			line.points3[index] = m_EndPoints[index].position;
		}
		
		Vector.DrawLine3D(line);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	//late update is used so that the other player transform movements don't get stuttered on higher end phones
	void LateUpdate ()
	{
		UpdateLine ();
	}
}
