using UnityEngine;
using System;

/// <summary>
/// An inclusive int range, e.g. the waypoint indexes a controller cycles through.
/// </summary>
[Serializable]
public class MinMax
{
	public int m_Min;
	public int m_Max;
	
	public MinMax()
	{
	}
	
	public MinMax(MinMax other)
	{
		Set(other);
	}
	
	public void Set(int min, int max)
	{
		m_Min = min;
		m_Max = max;
	}
	
	public void Set(MinMax other)
	{
		Set(other.m_Min, other.m_Max);
	}
	
	/// <summary>
	/// Max minus min; 0 means no range is set.
	/// </summary>
	public int Distance
	{
		get
		{
			return m_Max - m_Min;
		}
	}
}
