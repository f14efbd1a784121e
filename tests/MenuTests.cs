/*
 * Drives the main scene's menus through host commands and checks the shown panels, labels and
 * navigation state. It also covers track prices and unlocks, the options and what reaches the
 * save. Each test starts with Game.Fresh. Game.Saved reads the save file back the way the game
 * loads it, so its checks cover what was written to disk and not only what is held in memory.
 */
using System.IO;
using System.Linq;
using AssemblyCSharp;
using Prime31;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartUpReadsTheDataCreatesTheSaveAndShowsTheMainMenu()
	{
		Game.Fresh();
		GlobalMain global = Game.Global;
		// Start-up writes the save and loads eight normal and eight reverse tracks, with only the
		// first one open. The three level times are in hundredths of a second.
		Assert.True(File.Exists(Game.SavePath));
		Assert.Equal(8, global.mGameData.MapsLevelData.Count);
		Assert.Equal(8, global.mGameData.MapsReverseLevelData.Count);
		Assert.False(global.mGameData.MapsLevelData[0].IsLocked);
		Assert.True(global.mGameData.MapsLevelData[1].IsLocked);
		Assert.Equal(new long[] { 8500, 7000, 5500 }, global.mGameData.MapsLevelData[0].LevelTime);
		Assert.Equal(20000, global.UnlockAllPrice);
		Assert.Equal(new[] { 5, 4, 3 }, global.penaltyScore);
		// Start-up also sets quality level 3 and the ad app id, and queries the inventory for all
		// six coin packs.
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal("ADTAPSY-ANDROID-APP-ID", AdTapsy.appId);
		Assert.Contains("queryInventory coins_pack_1 coins_pack_2 coins_pack_3 coins_pack_4 coins_pack_5 coins_pack_6", GoogleIAB.Calls);
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.CurrentState);
		Assert.True(Game.Active("MainMenuPanel"));
		Assert.False(Game.Active("OptionsPanel"));
		Assert.Equal("0", Game.Text("MainMenuPanel/CoinsLabel"));
	}

	[Fact]
	public void MenuButtonsOpenTheirPanelsAndBackReturns()
	{
		Game.Fresh();
		// Each menu button shows its panel and hides the main menu, and both Back and Escape
		// return to it.
		Game.Run("send MainMenu OnOptionsButtonClick");
		Assert.True(Game.Active("OptionsPanel"));
		Assert.False(Game.Active("MainMenuPanel"));
		Game.Run("send MainMenu OnBackButtonCLick", "send MainMenu OnCreditsButtonClick");
		Assert.True(Game.Active("CreditsPanel"));
		Game.Run("key Escape");
		Assert.True(Game.Active("MainMenuPanel"));
		Game.Run("send MainMenu OnCoinshopButtonClick");
		Assert.True(Game.Active("CoinShopPanel"));
		Game.Run("send MainMenu OnBackButtonCLick");
		Assert.Equal(GAME_STATE.MAINMENU, GameNavigation.CurrentState);
		// The link buttons open their addresses through Application.OpenURL, which records the
		// last address opened.
		Game.Run("send MainMenu OnFacebookButtonClick");
		Assert.Equal("https://example.com/tractor-racing/facebook", Application.openedURL);
		Game.Run("send MainMenu OnMoreGamesButtonClick");
		Assert.Equal("https://example.com/tractor-racing/more-games", Application.openedURL);
	}

	[Fact]
	public void EscapeDoesWhatBackDoes()
	{
		Game.Fresh();
		// Escape leaves the options just as Back does and saves the music value. The 0.1 set after
		// leaving reaches neither the save nor the music source.
		Game.Run("send MainMenu OnOptionsButtonClick", "set MusicSlider value 0.3", "key Escape", "set MusicSlider value 0.1");
		Assert.Equal(0.3f, Game.Saved().MusicValue, 3);
		Assert.Equal(0.3f, Game.Get<AudioSource>("MainMusic").volume, 3);
		// Escape from the coin shop returns to the state the shop was opened from, here track
		// selection rather than the main menu.
		Game.Run("send MainMenu OnPlayButtonClick", "send MainMenu OnCoinshopButtonClick", "key Escape");
		Assert.Equal(GAME_STATE.LEVEL_SELECTOR, GameNavigation.CurrentState);
	}

	[Fact]
	public void EscapeOnTheMainMenuQuitsAndQuittingSaves()
	{
		Game.Fresh();
		// The coins are set only in memory, so the saved 700 shows that quitting from the main
		// menu writes the save. Application.Quit raises OnApplicationQuit before it sets
		// QuitRequested.
		Game.Global.PlayerCoins = 700;
		Game.Run("key Escape");
		Assert.True(Engine.QuitRequested);
		Assert.Equal(700, Game.Saved().PlayerCoins);
	}

	[Fact]
	public void OptionsReachTheSoundsAndTheQualityAndAreSavedOnBack()
	{
		Game.Fresh();
		// The effects slider drives both the button sound and NGUI's volume. Turning high-quality
		// terrain off sets quality level 0, and turning tilt steering on shows its sensitivity
		// slider. Everything is written on Back.
		Game.Run("send MainMenu OnOptionsButtonClick", "set MusicSlider value 0.3", "set SoundFxSlider value 0.2",
			"set HQTerrainToggle value false", "set TiltSteeringToggle value true", "set TiltSlider value 0.9");
		Assert.Equal(0.3f, Game.Get<AudioSource>("MainMusic").volume, 3);
		Assert.Equal(0.2f, Game.Get<AudioSource>("ButtonSound").volume, 3);
		Assert.Equal(0.2f, NGUITools.soundVolume, 3);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.True(Game.Active("TiltContainer"));
		Game.Run("send MainMenu OnBackButtonCLick");
		GameData saved = Game.Saved();
		Assert.Equal(0.3f, saved.MusicValue, 3);
		Assert.Equal(0.2f, saved.SoundFxValue, 3);
		Assert.Equal(0.9f, saved.TiltSensitivity, 3);
		Assert.True(saved.bUseTiltSteering);
	}

	[Fact]
	public void OptionsLeftUnchangedAreNotSavedAndStopListeningOnBack()
	{
		Game.Fresh();
		// With the save file deleted, leaving the options untouched must not write a new one. The
		// slider no longer moves the music afterwards, so the volume keeps 0.8.
		File.Delete(Game.SavePath);
		Game.Run("send MainMenu OnOptionsButtonClick", "send MainMenu OnBackButtonCLick", "set MusicSlider value 0.1");
		Assert.False(File.Exists(Game.SavePath));
		Assert.Equal(0.8f, Game.Get<AudioSource>("MainMusic").volume, 3);
	}

	[Fact]
	public void TrackSelectionListsTheTracksAndOffersPlayOrUnlock()
	{
		Game.Fresh();
		Game.Run("send MainMenu OnPlayButtonClick");
		// Each item gets its own label, lock and track image. Only the first track is open, and no
		// normal item shows the reverse logo.
		Assert.Equal("Track 3", Game.Text("NormalGrid/03_level_item/TrackLabel"));
		Assert.False(Game.Active("NormalGrid/01_level_item/Lock"));
		Assert.True(Game.Active("NormalGrid/03_level_item/Lock"));
		Assert.True(Game.Active("NormalGrid/03_level_item/track_image_03"));
		Assert.False(Game.Active("NormalGrid/03_level_item/track_image_01"));
		Assert.True(Game.Active("NormalGrid/03_level_item/Stars0"));
		Assert.False(Game.Active("NormalGrid/03_level_item/ReverseLogo"));
		Assert.True(Game.Active("PlayButton"));
		Assert.Equal("00:00:00", Game.Text("InfoLabel"));

		// At first the open first track is centred and has no best time, so the info shows a zero
		// time. Centring the third track selects index 2 and dims the others to 0.2; because that
		// track is locked, it offers an unlock for 3000.
		Game.Run("center NormalGrid 03_level_item");
		Assert.Equal(2, Game.Global.SelectedLevelNr);
		Assert.Equal(1f, Game.Get<UILabel>("NormalGrid/03_level_item/TrackLabel").alpha);
		Assert.Equal(0.2f, Game.Get<UILabel>("NormalGrid/01_level_item/TrackLabel").alpha);
		Assert.False(Game.Active("PlayButton"));
		Assert.True(Game.Active("UnlockButton"));
		Assert.Equal("Price 3000", Game.Text("InfoLabel"));

		// With the reverse list shown, a locked reverse track offers only Unlock all, at its 20000
		// price.
		Game.Run("set ReverseToggle value true");
		Assert.True(Game.Active("ReverseList"));
		Assert.False(Game.Active("NormalList"));
		Assert.True(Game.Active("ReverseGrid/03_level_item/ReverseLogo"));
		Assert.False(Game.Active("UnlockButton"));
		Assert.True(Game.Active("UnlockAllButton"));
		Assert.Equal("Price 20000", Game.Text("InfoLabel"));

		Game.Run("send MainMenu OnBackButtonCLick");
		Assert.True(Game.Active("MainMenuPanel"));
	}

	[Fact]
	public void UnlockingATrackPaysItsPriceOnce()
	{
		Game.Fresh();
		// 2500 coins less the second track's 2000 leaves 500. The item, the buttons and the save
		// all show the track open.
		Game.Global.PlayerCoins = 2500;
		Game.Run("send MainMenu OnPlayButtonClick", "center NormalGrid 02_level_item", "send MainMenu OnUnlockSelectedMap");
		Assert.Equal(500, Game.Global.PlayerCoins);
		Assert.Equal("500", Game.Text("TrackSelectionPanel/CoinsLabel"));
		Assert.False(Game.Active("NormalGrid/02_level_item/Lock"));
		Assert.True(Game.Active("PlayButton"));
		Assert.False(Game.Active("UnlockButton"));
		Assert.False(Game.Saved().MapsLevelData[1].IsLocked);
	}

	[Fact]
	public void TooFewCoinsToUnlockOpenTheCoinShopWhichGoesBackToTrackSelection()
	{
		Game.Fresh();
		// With 0 coins the unlock opens the coin shop and the track stays locked. Back then goes
		// to track selection, where the shop was opened from.
		Game.Run("send MainMenu OnPlayButtonClick", "center NormalGrid 02_level_item", "send MainMenu OnUnlockSelectedMap");
		Assert.True(Game.Active("CoinShopPanel"));
		Assert.True(Game.Global.SelectedLevelData.IsLocked);
		Game.Run("send MainMenu OnBackButtonCLick");
		Assert.Equal(GAME_STATE.LEVEL_SELECTOR, GameNavigation.CurrentState);
		Assert.True(Game.Active("TrackSelectionPanel"));
	}

	[Fact]
	public void UnlockAllPaysItsPriceAndOpensEveryTrack()
	{
		Game.Fresh();
		Game.Global.PlayerCoins = 25000;
		// Unlock all asks first. Yes takes 20000 of the 25000 coins, leaving 5000, opens every
		// normal and reverse track and gives both tractors, so PlayerBoughtTractorNum is 2.
		Game.Run("send MainMenu OnPlayButtonClick", "send MainMenu OnUnlockAllMap");
		Assert.True(Game.Active("MessagePanel"));
		Assert.Equal("Unlock every track and get all tractors for 20000 coins?", Game.Text("MessageLabel"));
		Game.Run("send MainMenu OnUnlockAllMap_YES");
		Assert.False(Game.Active("MessagePanel"));
		Assert.Equal(5000, Game.Global.PlayerCoins);
		Assert.False(Game.Active("UnlockAllSmallButton"));
		// activeSelf is checked because the reverse list is hidden, so activeInHierarchy would be
		// false either way.
		Assert.False(Game.Object("ReverseGrid/05_level_item/Lock").activeSelf);
		GameData saved = Game.Saved();
		Assert.Equal(2, saved.PlayerBoughtTractorNum);
		Assert.True(saved.IsAllMapUnlocked);
		Assert.All(saved.MapsLevelData.Concat(saved.MapsReverseLevelData), level => Assert.False(level.IsLocked));
	}

	[Fact]
	public void UnlockAllIsDeclinedWithNoAndSendsToTheCoinShopWithoutTheCoins()
	{
		Game.Fresh();
		// No closes the question and stays on track selection. Yes with too few coins opens the
		// coin shop and leaves the tracks locked.
		Game.Run("send MainMenu OnPlayButtonClick", "send MainMenu OnUnlockAllMap", "send MainMenu OnUnlockAllMap_NO");
		Assert.False(Game.Active("MessagePanel"));
		Assert.Equal(GAME_STATE.LEVEL_SELECTOR, GameNavigation.CurrentState);
		Game.Run("send MainMenu OnUnlockAllMap", "send MainMenu OnUnlockAllMap_YES");
		Assert.True(Game.Active("CoinShopPanel"));
		Assert.True(Game.Global.mGameData.MapsLevelData[7].IsLocked);
	}

	[Fact]
	public void PlayShowsTheLoadingPanelResetsTheLevelAndLoadsTheTrack()
	{
		Game.Fresh();
		Game.Run("send MainMenu OnPlayButtonClick");
		Game.Global.CurrentLapTime = 1234;
		// SendMessage steps no frame, unlike Game.Run. So the loading panel and the reset lap time
		// can be checked before the scene changes in the frame that follows.
		Game.Object("MainMenu").SendMessage("OnPlaySelectedMap");
		Assert.True(Game.Active("LoadingPanel"));
		Assert.False(Game.Active("TrackSelectionPanel"));
		Assert.Equal("Loading track 1...", Game.Text("LoadingLabel"));
		Assert.Equal(0, Game.Global.CurrentLapTime);
		Game.Frames(1);
		Assert.Equal("Track01", Engine.SceneName);
	}

	[Fact]
	public void AClickOnTheCentredUnlockedTrackPlaysIt()
	{
		Game.Fresh();
		// A click on a locked centred track, or on a track that is not centred, starts nothing.
		// Only the centred open track plays.
		Game.Run("send MainMenu OnPlayButtonClick", "center NormalGrid 02_level_item", "send NormalGrid/02_level_item OnClick",
			"send NormalGrid/01_level_item OnClick");
		Assert.Equal("Main", Engine.SceneName);
		Game.Run("center NormalGrid 01_level_item", "send NormalGrid/01_level_item OnClick");
		Assert.Equal("Track01", Engine.SceneName);
	}
}
