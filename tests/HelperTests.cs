/*
 * Checks the helpers the game leans on: message lookup, lap time formatting, the logger, the mouse
 * filter, the navigation state machine and the immediate-mode GUI functions. The GUI tests cover
 * layout, buttons, sliders and toggles. They build a BaseGUIFunctions on a bare object after
 * Game.Reset and drive it by setting the mouse and touches through Input, so each call reads the
 * input as it stands within the current frame.
 */
using System;
using System.IO;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class HelperTests
{
	[Fact]
	public void MessagesComeFromTheMessageFileAndAnUnknownKeyShowsInBrackets()
	{
		// Messages are looked up by key in the message file. A key the file lacks comes back
		// wrapped in square brackets.
		Assert.Equal("TAPJOY-APP-ID", MessageManager.GetMessage("TapJoyAppID"));
		Assert.Equal("[NoSuchKey]", MessageManager.GetMessage("NoSuchKey"));
	}

	[Fact]
	public void TimeStringsShowMinutesSecondsAndHundredths()
	{
		// Times are in hundredths of a second, so 6530 is 1 min 5 s 30. The time 61 min 0 s 7
		// shows as 01:00:07, so the minute field wraps at 60. A negative time shows dashes.
		Assert.Equal("01:05:30", LevelData.GetTimeString("{0:00}:{1:00}:{2:00}", 6530));
		Assert.Equal("01:00:07", LevelData.GetTimeString("{0:00}:{1:00}:{2:00}", 61 * 6000 + 7));
		Assert.Equal("--:--:--", LevelData.GetTimeString("{0:00}:{1:00}:{2:00}", -1));
	}

	[Fact]
	public void LoggerLinesReachTheLog()
	{
		StringWriter log = new StringWriter();
		// Debug.Log writes to standard error, so the test captures it there and restores it in
		// finally for the tests that follow.
		TextWriter standardError = Console.Error;
		Console.SetError(log);
		try
		{
			AssemblyCSharp.Logger.DEBUG("Tag", "one");
			AssemblyCSharp.Logger.INFO("Tag", "two");
			AssemblyCSharp.Logger.ERROR("Tag", "three");
		}
		finally
		{
			Console.SetError(standardError);
		}
		// Each line is the level, then the tag in square brackets, then the text.
		Assert.Equal(new[] { "DEBUG [Tag] one", "INFO [Tag] two", "ERROR [Tag] three" }, log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void TheMouseIsIgnoredWhileOverAnNGUIObject()
	{
		Game.Reset();
		Input.SetMouseButton(0, true);
		Assert.True(InputManagetBehaviour.GetMouseButton(0));
		// A held button reads as held until an NGUI object is hovered. From then on the game's
		// mouse check reports it as not held.
		UICamera.hoveredObject = new GameObject("Button");
		Assert.False(InputManagetBehaviour.GetMouseButton(0));
	}

	[Fact]
	public void NavigationAllowsOnlyTheListedMovesAndGoesBackToThePreviousState()
	{
		Game.Fresh();
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.CurrentState);
		// The game cannot jump from the main menu straight to INGAME, and the refused move leaves
		// the state as it was.
		Assert.False(GameNavigation.SetGameState(GAME_STATE.INGAME));
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.CurrentState);

		// An allowed move records the state it left as both the last and the previous state. The
		// new state's list of next states includes the tutorial.
		Assert.True(GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR));
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.LastState);
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.PervState);
		Assert.Contains(GAME_STATE.INGAME_TUTORIAL, GameNavigation.NextStates);
		Assert.False(GameNavigation.IsInGameMode());

		Assert.True(GameNavigation.SetGameState(GAME_STATE.INGAME));
		Assert.True(GameNavigation.IsInGameMode());
		// From a race, a direct move back to the main menu is refused.
		Assert.False(GameNavigation.SetGameState(GAME_STATE.MAINMENU));
		Assert.Equal(GAME_STATE.NONE, GameNavigation.PervState);
	}

	[Fact]
	public void SettingTheStateOnlyKeepsTheLastState()
	{
		Game.Fresh();
		GameNavigation.SetGameState(GAME_STATE.OPTIONS);
		// SetGameStateOnly changes the current state but keeps MAINMENU, which the move to OPTIONS
		// recorded, as the last state. A move from the coin shop to PAUSE is refused.
		Assert.True(GameNavigation.SetGameStateOnly(GAME_STATE.COINSHOP));
		Assert.Equal(GAME_STATE.COINSHOP, GameNavigation.CurrentState);
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.LastState);
		Assert.False(GameNavigation.SetGameStateOnly(GAME_STATE.PAUSE));
	}
}

public class GuiHelperTests
{
	/// <summary>
	/// Loads the layout tables and fills every skin and font slot the functions read. Each size
	/// gets three fonts, so the pick by screen height has a font for each choice.
	/// </summary>
	static BaseGUIFunctions Gui()
	{
		Game.Reset();
		GUIDataManager.LoadGUIDataFromXML();
		BaseGUIFunctions gui = new GameObject("GUI").AddComponent<BaseGUIFunctions>();
		gui.FontSkin_10 = new GUISkin();
		gui.FontSkin_20 = new GUISkin();
		gui.FontSkin_30 = new GUISkin();
		gui.FontSkin_40 = new GUISkin();
		gui.GUIFont_10 = new[] { new Font(), new Font(), new Font() };
		gui.GUIFont_20 = new[] { new Font(), new Font(), new Font() };
		gui.GUIFont_30 = new[] { new Font(), new Font(), new Font() };
		gui.GUIFont_40 = new[] { new Font(), new Font(), new Font() };
		gui.ButtonSound = gui.gameObject.AddComponent<AudioSource>();
		return gui;
	}

	[Fact]
	public void LayoutCellsComeFromTheTablesAndAButtonAnswersAClickWithItsSound()
	{
		BaseGUIFunctions gui = Gui();
		// Rects come from the loaded tables by cell name, and an unknown cell gives an empty rect.
		Assert.Equal(new Rect(0, 100, 300, 20), GUIDataManager.GetSrGuiItemRect("slider_track"));
		Assert.Equal(new Rect(60, 200, 60, 60), GUIDataManager.GetSrGuiItemRect("toggle_off"));
		Assert.Equal(new Rect(0, 0, 0, 0), GUIDataManager.GetSrGuiItemRect("no_such_cell"));
		// An entry written into srGUI2 does not change what button_play returns, which stays 240
		// by 80 from the tables.
		GUIDataManager.srGUI2["button_play"] = new GUIBounds { Left = 9, Top = 9, Width = 9, Height = 9 };
		Assert.Equal(new Rect(0, 0, 240, 80), GUIDataManager.GetSrGuiItemRect("button_play"));
		// At the design size of 1024 by 768 the rect comes back unscaled.
		Assert.Equal(new Rect(100, 50, 240, 80), gui.CalcGuiRect(100, 50, 240, 80));

		// The point (150, 80) lies inside button_play placed at (100, 50), which spans x 100 to
		// 340 and y 50 to 130. The press alone returns false; the click is answered on release,
		// and only by the button under the pointer. The up flag lasts until the frame ends, so
		// both calls after the release see it.
		Input.SetMousePosition(new Vector2(150, 80));
		Input.SetMouseButton(0, true);
		Assert.False(gui.ShowGUIButton("button_play", new GUIStyle(), 100, 50));
		Input.SetMouseButton(0, false);
		Assert.False(gui.ShowGUIButton("button_back", new GUIStyle(), 500, 50));
		Assert.True(gui.ShowGUIButton("button_play", new GUIStyle(), 100, 50));
		Assert.Equal(1, gui.ButtonSound.plays);
	}

	[Fact]
	public void AScreenOfAnotherShapeScalesByTheSmallerRatioAndPicksFontsByHeight()
	{
		BaseGUIFunctions gui = Gui();
		Screen.width = 1280;
		Screen.height = 720;
		// 1280 by 720 scales by the smaller ratio, 720/768 = 0.9375 rather than 1280/1024 = 1.25.
		// So 1024 by 768 becomes 960 by 720, centred with (1280 - 960) / 2 = 160 on the left.
		Assert.Equal(new Rect(160, 0, 960, 720), gui.CalcGuiRect(new Rect(0, 0, 1024, 768)));
		Assert.Same(gui.GUIFont_10[2], gui.FontSkin_10.font);
		Screen.width = 800;
		Screen.height = 480;
		// At 800 by 480 the ratios are 0.78125 and 0.625, so the aspect is 0.625, and that height
		// picks the second 40-point font.
		gui.CalculateScreenScaleAspect();
		Assert.Equal(0.625f, gui.aspect);
		Assert.Same(gui.GUIFont_40[1], gui.FontSkin_40.label.font);
	}

	[Fact]
	public void PressButtonsAnswerWhileHeldOrTouched()
	{
		BaseGUIFunctions gui = Gui();
		// A press button answers while the mouse is held over it. It stops once the pointer is at
		// x 400, past its right edge at 340.
		Input.SetMousePosition(new Vector2(150, 80));
		Input.SetMouseButton(0, true);
		Assert.True(gui.ShowGUIPressButton("button_play", new GUIStyle(), 100, 50));
		Input.SetMousePosition(new Vector2(400, 80));
		Assert.False(gui.ShowGUIPressButton("button_play", new GUIStyle(), 100, 50));

		// Touch positions count from the bottom, so 768 - 80 is GUI row 80. A touch at x 95, just
		// left of the button, still counts; at x 85 it does not.
		Input.SetTouches(new Vector2(95, 768 - 80));
		Assert.True(gui.ShowGUIActionPressButton("button_play", new GUIStyle(), new GUIStyle(), 100, 50, 20, 20));
		Input.SetTouches(new Vector2(85, 768 - 80));
		Assert.False(gui.ShowGUIActionPressButton("button_play", new GUIStyle(), new GUIStyle(), 100, 50, 20, 20));
	}

	[Fact]
	public void ASliderFollowsTheDragAtAnyScaleAndStopsAt0And100()
	{
		BaseGUIFunctions gui = Gui();
		bool dragging = false;
		// The press on the track starts the drag and returns the value it was given, 50. Dragging
		// far right or far left clamps the value at 100 and at 0, and releasing the button ends
		// the drag.
		Input.SetMousePosition(new Vector2(240, 290));
		Input.SetMouseButton(0, true);
		Assert.Equal(50f, gui.ShowGUISlider(50, ref dragging, "slider_track", "slider_knob", new GUIStyle(), 100, 300));
		Assert.True(dragging);
		Input.SetMousePosition(new Vector2(900, 290));
		Assert.Equal(100f, gui.ShowGUISlider(50, ref dragging, "slider_track", "slider_knob", new GUIStyle(), 100, 300));
		Input.SetMousePosition(new Vector2(-500, 290));
		Assert.Equal(0f, gui.ShowGUISlider(100, ref dragging, "slider_track", "slider_knob", new GUIStyle(), 100, 300));
		Input.SetMouseButton(0, false);
		gui.ShowGUISlider(0, ref dragging, "slider_track", "slider_knob", new GUIStyle(), 100, 300);
		Assert.False(dragging);

		// At twice the design size the knob follows the pointer: 52 pixels are 26 units, 10 %.
		Screen.width = 2048;
		Screen.height = 1536;
		Input.SetMousePosition(new Vector2(470, 600));
		Input.SetMouseButton(0, true);
		gui.ShowGUISlider(50, ref dragging, "slider_track", "slider_knob", new GUIStyle(), 100, 300);
		Input.SetMousePosition(new Vector2(522, 600));
		Assert.Equal(60f, gui.ShowGUISlider(50, ref dragging, "slider_track", "slider_knob", new GUIStyle(), 100, 300), 3);
	}

	[Fact]
	public void AToggleFlipsOnceAPress()
	{
		BaseGUIFunctions gui = Gui();
		// The point (110, 110) is inside the toggle's 200 by 60 rect at (100, 100). The press
		// flips the toggle once. A second call in the same frame, and a call in the next frame
		// with the button still held, both leave it on.
		Input.SetMousePosition(new Vector2(110, 110));
		Input.SetMouseButton(0, true);
		bool on = Toggle(gui, false);
		Assert.True(on);
		Assert.True(Toggle(gui, on));
		Game.Frames(1);
		Assert.True(Toggle(gui, on));
		// Releasing and pressing within one frame sets both the up and the down flags, and the new
		// press flips the toggle back. Each flip plays the sound, two in all.
		Input.SetMouseButton(0, false);
		Input.SetMouseButton(0, true);
		Assert.False(Toggle(gui, on));
		Assert.Equal(2, gui.ButtonSound.plays);
	}

	static bool Toggle(BaseGUIFunctions gui, bool on)
	{
		return gui.ShowTogleButton(on, "toggle_on", "toggle_off", new GUIStyle(), 100, 100, 200, 60, "Sound", new GUISkin(), new Color32(0, 0, 0, 255), 70);
	}
}
