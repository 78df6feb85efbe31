/*
 * Plain data for one vertex of a custom line: position, color and width.
 */
using System.Xml.Serialization;
using UnityEngine;

public class CustomLineVertex
{
	public Vector3 position = Vector3.zero;
	public Color color = Color.white;
	public float width = 1;
}
