// Stand-in for the engine (UnityEngine): the enums the game names (engine values), and the attributes.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only the members the game names are defined, with Unity's values.
	/// </summary>
	public enum KeyCode { Escape = 27, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2 }
	public enum Space { World = 0 }
	public enum SendMessageOptions { DontRequireReceiver = 1 }
	public enum RuntimePlatform { WindowsPlayer = 2, Android = 11 }
	public enum QualityLevel { Fastest = 0, Simple = 2, Fantastic = 5 }
	public enum WrapMode { ClampForever = 8 }
	public enum TouchScreenKeyboardType { ASCIICapable = 1 }
	public enum CollisionFlags { CollidedBelow = 4 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type;
		public RequireComponent(Type type) { m_Type = type; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
