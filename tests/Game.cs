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

	/// <summary>Quits and starts again on the same save folder.</summary>
	public static void Restart()
	{
		string saveFolder = Application.persistentDataPath;
		Reset();
		Application.persistentDataPath = saveFolder;
		Start();
	}

	/// <summary>A fresh game on the first race, past the tutorial.</summary>
	public static void Race()
	{
		Fresh();
		Run("send MainMenu OnPlayButtonClick", "send MainMenu OnPlaySelectedMap", "send LevelGUI OnTutorialWindowClicked");
	}

	public static string SavePath { get { return Path.Combine(Application.persistentDataPath, "SmartRacer.dat"); } }

	/// <summary>What the save file holds, read as the game reads it.</summary>
	public static GameData Saved()
	{
		GameData data = new GameData();
		data.LoadGameData();
		return data;
	}

	/// <summary>Runs host commands, one frame after each.</summary>
	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Assert.DoesNotContain("error", Host.Run(command));
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame(Host.FrameSeconds);
	}

	public static GlobalMain Global { get { return GameObject.Find("GlobalMain").GetComponent<GlobalMain>(); } }

	/// <summary>An object by path, active or not.</summary>
	public static GameObject Object(string path) { return Engine.Live.First(g => g.HasPath(path)); }

	public static T Get<T>(string path) where T : class { return Object(path).GetComponent<T>(); }

	public static string Text(string path) { return Get<UILabel>(path).text; }

	public static bool Active(string path) { return Object(path).activeInHierarchy; }

	static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}
}
