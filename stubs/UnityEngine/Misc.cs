// Stand-in for Unity (UnityEngine): plain replacement so the game's code runs without the engine; renders nothing.
// Small parts: Input, Debug, Time, Screen, Application, Color, Vector2, Vector3, attributes, Camera.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public TouchPhase phase;
		public int fingerId;
	}

	/// <summary>Touches and keys; the host sets them, they hold for the next Step only</summary>
	public static class Input
	{
		private static bool f_touching;
		private static Touch f_touch;
		private static readonly HashSet<KeyCode> f_keys = new HashSet<KeyCode>();

		public static int touchCount { get { return f_touching ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) {
				throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds.");
			}
			return f_touch;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return f_keys.Contains(key);
		}

		/// <summary>Host: one finger (id 0) in this phase during the next Step</summary>
		public static void SetTouch(TouchPhase phase)
		{
			f_touch = new Touch { phase = phase, fingerId = 0 };
			f_touching = true;
		}

		/// <summary>Host: the key goes down during the next Step</summary>
		public static void SetKeyDown(KeyCode key)
		{
			f_keys.Add(key);
		}

		internal static void Clear()
		{
			f_touching = false;
			f_keys.Clear();
		}
	}

	/// <summary>The log goes to standard output</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[Log] " + message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
	}

	public static class Time
	{
		/// <summary>One frame at 30 fps</summary>
		public static float deltaTime { get { return 1f / 30f; } }

		/// <summary>Frames stepped so far</summary>
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Application
	{
		/// <summary>UNITY_PERSISTENT_DATA_PATH, else ./save (created)</summary>
		public static string persistentDataPath
		{
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Environment.CurrentDirectory, "save");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[Application] open URL " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[Application] quit");
			PlayerLoop.QuitRequested = true;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1f) {}
		public Color(float r, float g, float b, float a)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y) : this(x, y, 0f) {}
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) {}
	}

	/// <summary>Renders nothing</summary>
	public class Camera : Behaviour
	{
	}
}
