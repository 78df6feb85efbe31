// Stand-in for the Vectrosity 1.x line drawing library (global namespace: the static Vector facade,
// VectorLine, LineType, Joins), as MissionMap and LineTest1 call it. It renders nothing: a line keeps
// its name, the points array it was made from (shared, as the callers rewrite it in place), the line
// parameters set before it was made, and how often it was drawn.
using UnityEngine;

public enum LineType { Continuous, Discrete }

public enum Joins { Weld }

public class VectorLine
{
	public Vector3[] points3;
	internal string name;
	internal Color color;
	internal Material material;
	internal float width, capLength, textureScale = 1f;
	internal int depth, drawCount;
	internal LineType lineType;
	internal Joins joins;
	internal Camera camera;
}

public static class Vector
{
	internal static Camera camera;
	static Color color = Color.white;
	static Material material;
	static float width = 1f, capLength;
	static int depth;
	static LineType lineType;
	static Joins joins;

	public static void SetCamera(Camera cam) { camera = cam; }

	public static void SetLineParameters(Color lineColor, Material lineMaterial, float lineWidth, float cap, int lineDepth, LineType type, Joins joinType)
	{
		color = lineColor; material = lineMaterial; width = lineWidth; capLength = cap;
		depth = lineDepth; lineType = type; joins = joinType;
	}

	public static VectorLine MakeLine(string name, Vector3[] points)
	{
		return new VectorLine { name = name, points3 = points, color = color, material = material, width = width,
			capLength = capLength, depth = depth, lineType = lineType, joins = joins, camera = camera };
	}

	public static void DrawLine3D(VectorLine line) { line.drawCount++; }

	public static void SetTextureScale(VectorLine line, float scale) { line.textureScale = scale; }
}
