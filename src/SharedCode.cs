using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Shared helpers: angle and velocity maths for the XY play plane (heading = eulerAngles.z in degrees,
/// 0 along +x), XML attribute and PlayerPrefs helpers, and the game server settings. The nested save
/// data classes live in their own SharedCode.*.cs files.
/// </summary>
public static partial class SharedCode
{
	public enum SetAttributeCondition
	{
		/// <summary>A blank value leaves the attribute as it is.</summary>
		None,
		/// <summary>A blank value is written too.</summary>
		None_AllowBlank
	}

	#region Server settings

	/// <summary>
	/// Base address of the game server; GAME_SERVER_URL overrides it at start. The default is the
	/// server stand-in on this machine. The addresses below are plain fields, so they can be set too.
	/// </summary>
	static readonly string mServerUrl = Setting("GAME_SERVER_URL", "http://127.0.0.1:5080").TrimEnd('/');

	public static string TELLEREN_Data = mServerUrl + "/data";
	public static string TELLEREN_Support = mServerUrl + "/support";
	public static string LVG_Data = mServerUrl + "/lvg";
	public static string mGameID = Setting("GAME_ID", "1");

	static string Setting(string name, string defaultValue)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	/// <summary>
	/// Signature of the text: lower-case SHA-256 hex of its UTF-8 bytes; the server computes the same.
	/// </summary>
	public static string CreateSerial(string text)
	{
		using (SHA256 sha = SHA256.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}

	#endregion

	#region Parsing and XML

	/// <summary>
	/// Blank or non-numeric text reads as 0.
	/// </summary>
	public static int ParseInt(this string s)
	{
		int value;
		return int.TryParse(s, out value) ? value : 0;
	}

	/// <summary>
	/// "true" (any case) or "1" read as true, anything else as false.
	/// </summary>
	public static bool ParseBool(this string s)
	{
		if (string.IsNullOrEmpty(s))
			return false;
		s = s.Trim();
		bool value;
		return bool.TryParse(s, out value) ? value : s == "1";
	}

	/// <summary>
	/// A missing attribute reads as an empty string.
	/// </summary>
	public static string GetAttributeValue(this XmlNode node, string name)
	{
		if (node == null || node.Attributes == null)
			return string.Empty;
		XmlAttribute attribute = node.Attributes[name];
		return attribute == null ? string.Empty : attribute.Value;
	}

	public static int GetAttributeValue_Int(this XmlNode node, string name)
	{
		return GetAttributeValue(node, name).ParseInt();
	}

	public static long GetAttributeValue_Long(this XmlNode node, string name)
	{
		long value;
		return long.TryParse(GetAttributeValue(node, name), out value) ? value : 0;
	}

	public static void SetAttributeValue(this XmlNode node, string name, string value)
	{
		SetAttributeValue(node, name, value, SetAttributeCondition.None);
	}

	public static void SetAttributeValue(this XmlNode node, string name, string value, SetAttributeCondition condition)
	{
		if (string.IsNullOrEmpty(value) && condition != SetAttributeCondition.None_AllowBlank)
			return;

		XmlAttribute attribute = node.Attributes[name];
		if (attribute == null)
		{
			attribute = node.OwnerDocument.CreateAttribute(name);
			node.Attributes.Append(attribute);
		}
		attribute.Value = value ?? string.Empty;
	}

	public static string Prefs_ReadXml(string key)
	{
		return Prefs_ReadXml(key, string.Empty, true);
	}

	public static string Prefs_ReadXml(string key, string defaultXml)
	{
		return Prefs_ReadXml(key, defaultXml, true);
	}

	/// <summary>
	/// Reads the XML stored under key, or defaultXml when there is none. With validate, stored text that
	/// does not parse as XML also gives defaultXml.
	/// </summary>
	public static string Prefs_ReadXml(string key, string defaultXml, bool validate)
	{
		string xml = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(xml))
			return defaultXml;

		if (validate)
		{
			try
			{
				new XmlDocument().LoadXml(xml);
			}
			catch (XmlException)
			{
				Debug.LogWarning("Prefs_ReadXml: stored value of " + key + " is not XML, using the default");
				return defaultXml;
			}
		}
		return xml;
	}

	public static void Prefs_WriteString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	#endregion

	#region Angles and velocities

	public static float DegreesToRadians(float degrees)
	{
		return degrees * Mathf.Deg2Rad;
	}

	public static float RadiansToDegrees(float radians)
	{
		return radians * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Wraps to [0, 360).
	/// </summary>
	public static float WrapDegrees(float degrees)
	{
		degrees %= 360f;
		if (degrees < 0)
			degrees += 360f;
		return degrees;
	}

	/// <summary>
	/// Unit velocity (cos, sin, 0) for a heading in radians.
	/// </summary>
	public static Vector3 CalculateVelocity3DFromAngle(float radians)
	{
		return new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0);
	}

	/// <summary>
	/// Heading of a velocity in radians.
	/// </summary>
	public static float CalculateAngleFromVelocity3D(Vector3 velocity)
	{
		return Mathf.Atan2(velocity.y, velocity.x);
	}

	/// <summary>
	/// Velocity from origin towards target at speed.
	/// </summary>
	public static Vector3 CalculateVelocity(Vector3 target, Vector3 origin, float speed)
	{
		return (target - origin).normalized * speed;
	}

	/// <summary>
	/// As CalculateVelocity, on the XY plane (z = 0).
	/// </summary>
	public static Vector3 CalculateVelocity2D(Vector3 target, Vector3 origin, float speed)
	{
		Vector3 direction = target - origin;
		direction.z = 0;
		return direction.normalized * speed;
	}

	public static float CalculateDistance2D(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dy = a.y - b.y;
		return Mathf.Sqrt(dx * dx + dy * dy);
	}

	public static float GetDistanceFromTarget(ref Transform source, ref Transform target)
	{
		return CalculateDistance2D(source.position, target.position);
	}

	public static float GetDistanceFromPosition(ref Transform source, Vector3 position)
	{
		return CalculateDistance2D(source.position, position);
	}

	/// <summary>
	/// Bearing in degrees from position to target on the XY plane.
	/// </summary>
	static float BearingDegrees(Vector3 position, Vector3 target)
	{
		return Mathf.Atan2(target.y - position.y, target.x - position.x) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Moves currentAngle towards the bearing from position to target by at most rotationSpeed * deltaTime
	/// and returns the new angle; desiredAngle is the bearing.
	/// </summary>
	public static float CalculateAngleToTarget(Vector3 position, float currentAngle, Vector3 target, float rotationSpeed, float deltaTime, out float desiredAngle)
	{
		desiredAngle = BearingDegrees(position, target);
		return Mathf.MoveTowardsAngle(currentAngle, desiredAngle, rotationSpeed * deltaTime);
	}

	/// <summary>
	/// Size in degrees (0..180) of the turn between two angles.
	/// </summary>
	public static float CalculateDistanceToAngle(float angleA, float angleB)
	{
		return Mathf.Abs(Mathf.DeltaAngle(angleA, angleB));
	}

	/// <summary>
	/// Turns the transform's z angle towards desiredAngle by at most maxDegrees; returns the signed
	/// degrees still left to turn.
	/// </summary>
	static float RotateZTowardsAngle(Transform transform, float desiredAngle, float maxDegrees)
	{
		Vector3 angles = transform.eulerAngles;
		angles.z = Mathf.MoveTowardsAngle(angles.z, desiredAngle, maxDegrees);
		transform.eulerAngles = angles;
		return Mathf.DeltaAngle(angles.z, desiredAngle);
	}

	public static float RotateZTowardsPosition(Transform transform, Vector3 position, float turnSpeed, float deltaTime)
	{
		return RotateZTowardsAngle(transform, BearingDegrees(transform.position, position), turnSpeed * deltaTime);
	}

	public static float RotateZTowardsObject(Transform transform, Transform target, float turnSpeed)
	{
		return RotateZTowardsObject(transform, target, turnSpeed, Time.deltaTime);
	}

	public static float RotateZTowardsObject(Transform transform, Transform target, float turnSpeed, float deltaTime)
	{
		return RotateZTowardsPosition(transform, target.position, turnSpeed, deltaTime);
	}

	public static float RotateZToDirection(Transform transform, Vector3 direction, float turnSpeed)
	{
		return RotateZToDirection(transform, direction, turnSpeed, Time.deltaTime);
	}

	public static float RotateZToDirection(Transform transform, Vector3 direction, float turnSpeed, float deltaTime)
	{
		return RotateZTowardsAngle(transform, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, turnSpeed * deltaTime);
	}

	public static void SetZToDirection(Transform transform, Vector3 direction)
	{
		Vector3 angles = transform.eulerAngles;
		angles.z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		transform.eulerAngles = angles;
	}

	/// <summary>
	/// Rotates v about z by degrees (counter-clockwise), z becoming 0.
	/// </summary>
	static Vector3 RotateXY(Vector3 v, float degrees)
	{
		float r = degrees * Mathf.Deg2Rad;
		float cos = Mathf.Cos(r);
		float sin = Mathf.Sin(r);
		return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, 0);
	}

	/// <summary>
	/// Fills velocities[0..count-1] with velocity turned evenly across spreadAngleInDegrees, centred on
	/// velocity; a full circle does not repeat its first shot at the end. The array grows if needed.
	/// </summary>
	public static void GetSpreadVelocities(Vector3 velocity, int count, float spreadAngleInDegrees, ref Vector3[] velocities)
	{
		if (velocities == null || velocities.Length < count)
			velocities = new Vector3[count];

		if (count == 1)
		{
			velocities[0] = new Vector3(velocity.x, velocity.y, 0);
			return;
		}

		float step = spreadAngleInDegrees >= 360f ? spreadAngleInDegrees / count : spreadAngleInDegrees / (count - 1);
		float start = spreadAngleInDegrees >= 360f ? 0 : -spreadAngleInDegrees * 0.5f;
		for (int i = 0; i < count; i++)
			velocities[i] = RotateXY(velocity, start + step * i);
	}

	/// <summary>
	/// Point on a circle about center; angle in degrees measured clockwise from +y (0 = above the
	/// center, 90 = right, 270 = left).
	/// </summary>
	public static Vector3 GetCircumferencePoints3(float radius, Vector3 center, float angle)
	{
		float r = angle * Mathf.Deg2Rad;
		return new Vector3(center.x + radius * Mathf.Sin(r), center.y + radius * Mathf.Cos(r), center.z);
	}

	/// <summary>
	/// Unit direction turned from currentDirection towards the target by at most turnSpeed degrees per
	/// second of this frame.
	/// </summary>
	public static Vector3 SeekDirectionForVelocityAndTurnSpeed(Vector3 currentDirection, Vector3 targetPosition, Vector3 position, float turnSpeed)
	{
		float current = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
		float angle = Mathf.MoveTowardsAngle(current, BearingDegrees(position, targetPosition), turnSpeed * Time.deltaTime);
		return CalculateVelocity3DFromAngle(angle * Mathf.Deg2Rad);
	}

	/// <summary>
	/// Forward/back tilt of the device in degrees: 90 lying flat face up, 0 / 180 standing on its long
	/// edges.
	/// </summary>
	public static float GetRollDegreesForInputAcceleration(Vector3 acceleration)
	{
		return Mathf.Atan2(-acceleration.z, -acceleration.x) * Mathf.Rad2Deg;
	}

	public static Vector3 MultiplyVector3(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	/// <summary>
	/// origin + offset turned counter-clockwise by degrees.
	/// </summary>
	public static Vector2 CalculateOffsetDestinationFromOriginByRotation(Vector2 origin, Vector2 offset, float degrees)
	{
		Vector3 turned = RotateXY(new Vector3(offset.x, offset.y, 0), degrees);
		return new Vector2(origin.x + turned.x, origin.y + turned.y);
	}

	#endregion

	#region Debug

	/// <summary>
	/// Draws the XY outline of bounds in the scene view.
	/// </summary>
	public static void DrawDebugBounds2D(Bounds bounds)
	{
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		Vector3 topLeft = new Vector3(min.x, max.y, min.z);
		Vector3 bottomRight = new Vector3(max.x, min.y, min.z);
		Vector3 topRight = new Vector3(max.x, max.y, min.z);
		Debug.DrawLine(min, topLeft, Color.green);
		Debug.DrawLine(topLeft, topRight, Color.green);
		Debug.DrawLine(topRight, bottomRight, Color.green);
		Debug.DrawLine(bottomRight, min, Color.green);
	}

	/// <summary>
	/// Logs how many textures, materials and meshes are loaded.
	/// </summary>
	public static void LogLoadedResources()
	{
		Debug.Log("Loaded resources: textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length
			+ ", materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length
			+ ", meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
	}

	#endregion
}
