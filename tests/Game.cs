using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AssemblyCSharp;
using Example;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game for each test: its own save folder, the engine's objects gone, GlobalMain's
/// one-instance guard and the navigation state back to their start; then the host's scenes.
/// </summary>
static class Game
{
	public static void Reset()
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tractor-racing-tests", Guid.NewGuid().ToString("N"));
		SetStatic(typeof(GlobalMain), "_instance", null);
		SetStatic(typeof(GameSettings), "_instance", null);
		SetStatic(typeof(GameNavigation), "mCurrentGameState", GAME_STATE.NONE);
		SetStatic(typeof(GameNavigation), "mLastGameSate", GAME_STATE.NONE);
	}

	/// <summary>Starts the game as the host does, on the current save folder.</summary>
	public static void Start()
	{
		Scenes.Start();
		Engine.Frame(Host.FrameSeconds);
	}

	public static void Fresh()
	{
		Reset();
		Start();
	}

	/// <summary>Runs host commands, one frame after each.</summary>
	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Assert.DoesNotContain("error", Host.Run(command));
	}

	public static void Frames(int count) { Run("frames " + count); }

	public static GlobalMain Global { get { return GameObject.Find("GlobalMain").GetComponent<GlobalMain>(); } }

	/// <summary>An object by path, active or not.</summary>
	public static GameObject Object(string path) { return Engine.Live.First(g => g.HasPath(path)); }

	public static T Get<T>(string path) where T : class { return Object(path).GetComponent<T>(); }

	public static string Text(string path) { return Get<UILabel>(path).text; }

	public static bool Active(string path) { return Object(path).activeInHierarchy; }

	public static object Private(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}
}
