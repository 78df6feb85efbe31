using UnityEngine;
using System;

/// <summary>
/// A Vector3 range with a random pick per axis.
/// </summary>
[Serializable]
public class MinMaxVector3
{
	public Vector3 m_Min;
	public Vector3 m_Max;
	
	public Vector3 RandomVector3
	{
		get
		{
			return new Vector3(UnityEngine.Random.Range(m_Min.x, m_Max.x), UnityEngine.Random.Range(m_Min.y, m_Max.y), UnityEngine.Random.Range(m_Min.z, m_Max.z));
		}
	}
}
