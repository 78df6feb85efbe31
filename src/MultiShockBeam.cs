/*
 * Draws m_TotalBeams copies of a line through every transform in m_Joints and refreshes their
 * points each frame. Each beam's horizontal texture offset is randomized per frame to make it
 * flicker, and when m_EndPointPrefab is set a particle emitter is attached at each joint.
 */
using UnityEngine;

public class MultiShockBeam : MonoBehaviour {

	public int m_TotalBeams = 1;
	public LineRenderer m_BeamPrefab;
	
	public ParticleEmitter m_EndPointPrefab;
	private ParticleEmitter[] m_ParticleEmitters;
	
	private LineRenderer[] m_LineRenderers;
	public Transform[] m_Joints;
	private Vector3 m_zapNoise = Vector3.zero;
	
	public float m_JitterStrength = 0.5f;
	
	public Vector2 m_Tiling = Vector2.one;
	public Vector3 m_Offset = Vector3.zero;
	
	void Awake()
	{
		m_LineRenderers = new LineRenderer[m_TotalBeams];
		for (int i = 0; i < m_LineRenderers.Length; i++)
		{
			m_LineRenderers[i] = (LineRenderer)Instantiate(m_BeamPrefab);
			// One vertex per joint, so Update can write joint i to vertex i.
			m_LineRenderers[i].SetVertexCount(m_Joints.Length);
			
			m_LineRenderers[i].material.mainTextureScale = m_Tiling;
		}
		
		if(m_EndPointPrefab != null)
		{
			m_ParticleEmitters = new ParticleEmitter[m_Joints.Length];
			for (int i = 0; i < m_ParticleEmitters.Length; i++)
			{
				m_ParticleEmitters[i] = (ParticleEmitter)Instantiate(m_EndPointPrefab);
				m_ParticleEmitters[i].transform.parent = m_Joints[i];
				m_ParticleEmitters[i].transform.localPosition = Vector3.zero;
			}
		}
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Fewer than two joints give no line, so nothing is updated.
		if(m_Joints != null && m_Joints.Length > 1)
		{	
			m_zapNoise = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f)) * 0.5f;
			
			for (int j = 0; j < m_LineRenderers.Length; j++)
			{
				for (int i = 0; i < m_Joints.Length; i++)
				{
					m_LineRenderers[j].SetPosition(i, m_Joints[i].position + m_Offset);
				}
			
				Vector2 offset = m_LineRenderers[j].material.mainTextureOffset;
				// Random.value lies in 0..1, so the offset falls between 0 and m_JitterStrength.
				offset.x = Random.value * m_JitterStrength;
				m_LineRenderers[j].material.mainTextureOffset = offset;
			}
		}
	}
}
