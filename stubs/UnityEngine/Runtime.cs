// Stand-in for the Unity engine's runtime services (UnityEngine): application, resources, quality,
// logging, time, screen and input, with the attributes and enums the scripts use. The host and the
// tests set the input and the screen through the setters marked below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum KeyCode { None = 0, Escape = 27 }

	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}

	public class SerializeField : Attribute { }

	public static class Application
	{
		static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tractor-racing");
		internal static string openedURL;

		/// <summary>The save folder; the host or a test sets it.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

		public static void OpenURL(string url)
		{
			openedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		public static void LoadLevelAsync(string name) { Engine.LoadSceneBeforeNextFrame(name); }

		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit");
			Engine.QuitRequested = true;
		}
	}

	public static class Resources
	{
		/// <summary>The text of Resources/&lt;path&gt;.&lt;any extension&gt; beside the binaries; null when there is
		/// none.</summary>
		public static Object Load(string path, Type type)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }

		public static int GetQualityLevel() { return level; }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }

		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public struct AccelerationEvent
	{
		public Vector3 acceleration { get; set; }
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];

		public static Touch[] touches { get; private set; } = new Touch[0];
		public static AccelerationEvent[] accelerationEvents { get; private set; } = new AccelerationEvent[0];

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static bool anyKey { get { return keysDown.Count > 0 || buttons.Any(b => b); } }

		public static bool GetMouseButton(int button) { return buttons[button]; }

		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }

		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }

		// Set by the host and the tests.

		/// <summary>Holds the axis at the value until it is set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		/// <summary>A key pressed and released: down and held in the next frame.</summary>
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		/// <summary>Presses or releases a mouse button: down or up in the next frame, held until
		/// released.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			if (buttons[button] != pressed)
				(pressed ? buttonsDown : buttonsUp)[button] = true;
			buttons[button] = pressed;
		}

		/// <summary>The pointer in GUI coordinates, from the top left of the screen.</summary>
		public static void SetMousePosition(Vector2 position) { Event.current.mousePosition = position; }

		public static void SetTouches(params Vector2[] positions) { touches = positions.Select(p => new Touch { position = p }).ToArray(); }

		public static void SetAcceleration(Vector3 acceleration) { accelerationEvents = new[] { new AccelerationEvent { acceleration = acceleration } }; }

		internal static void EndFrame()
		{
			keysDown.Clear();
			Array.Clear(buttonsDown);
			Array.Clear(buttonsUp);
		}

		internal static void Reset()
		{
			EndFrame();
			axes.Clear();
			Array.Clear(buttons);
			touches = new Touch[0];
			accelerationEvents = new AccelerationEvent[0];
			Event.current.mousePosition = new Vector2(0, 0);
		}
	}
}
