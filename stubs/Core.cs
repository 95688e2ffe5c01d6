// Stand-in for the Unity engine's value types and small services: vectors, colour, maths, random numbers, the
// log, time, input, screen, application facts, yield instructions and the plain components (Camera, Canvas,
// AudioSource) and assets (Sprite, Font, Texture, TextAsset) the game names.
using System;
using System.Globalization;
using UnityEngine.Hosting;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	public sealed class MultilineAttribute : PropertyAttribute
	{
		public MultilineAttribute(int lines) { }
	}

	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		/// <summary>min inclusive, max exclusive; returns min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to Engine.log, the host's writer, instead of Unity's console, and a warning
		/// is marked only by its text prefix.
		/// </summary>
		public static void Log(object message) { Engine.Write(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
		public static void LogFormat(string format, params object[] args) { Engine.Write(string.Format(format, args)); }
		public static void LogException(Exception exception) { Engine.Write("Exception: " + exception); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 640 in this stub, unlike Unity, where it is the real screen or window width.
		/// </summary>
		public static int width { get { return 640; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
		/// <summary>The host delivers no mouse buttons.</summary>
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, Android = 11 }

	public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, Unknown = 42 }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static string dataPath { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "Assets"); } }
		/// <summary>
		/// Fixed at Android and "1.0" here, whereas Unity reports the platform actually running and
		/// the version set for the build.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0"; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only Korean, Japanese and English are read from the host's UI culture, and every
				// other language gives Unknown, whereas Unity names many more.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			// Only sets quitRequested, whereas in Unity the player shuts down.
			Engine.quitRequested = true;
		}

		/// <summary>No renderer here: the request is only logged.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Debug.Log("CaptureScreenshot: " + filename);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Camera : Behaviour { }

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	/// <summary>No sound device: playing only records that the source is playing.</summary>
	public sealed class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object { }

	public sealed class Sprite : Object { }

	public sealed class Font : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
