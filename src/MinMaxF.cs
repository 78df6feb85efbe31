using UnityEngine;
using System;

/// <summary>
/// A float range with a random pick.
/// </summary>
[Serializable]
public class MinMaxF
{
	public float m_Min;
	public float m_Max;
	
	public float RandomF
	{
		get
		{
			return UnityEngine.Random.Range(m_Min, m_Max);
		}
	}
}
