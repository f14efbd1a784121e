/*
 * Plays the first track through host commands and checks the race from setup to finish. It covers
 * the setup from the saved choices, the controls, gears and brakes, the lap clock, coins and
 * cargo, scoring, pause, restart with its tractor offer, in-race options and the camera. Game.Race
 * starts past the tutorial. Each host command runs one frame, so frame counts and lap times add up
 * across commands, and times are in hundredths of a second. Tests change GlobalMain and the level
 * data in memory beforehand to choose the tractor, the best time or the cargo.
 */
using System.Linq;
using AssemblyCSharp;
using Prime31;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void TheRaceSetsUpTheBoughtTractorItsTrailerCargoAndCamera()
	{
		Game.Fresh();
		// PlayerBoughtTractorNum 1 makes the second tractor drive, so Tractor2 is shown and
		// coupled to Trailer1, which carries Cargo1. The best time of 6000 shows as one minute.
		// With that time set, the race opens in INGAME; the next test leaves it unset and gets the
		// tutorial.
		Game.Global.PlayerBoughtTractorNum = 1;
		Game.Global.mGameData.MapsLevelData[0].BestLevelTime = 6000;
		Game.Run("send MainMenu OnPlayButtonClick", "send MainMenu OnPlaySelectedMap", "frames 1");
		Assert.True(Game.Active("Tractor2"));
		Assert.False(Game.Active("Tractor1"));
		Assert.True(Game.Active("Trailer1/Cargo1"));
		Assert.False(Game.Active("Trailer1/Cargo2"));
		Assert.False(Game.Active("Trailer2"));
		Assert.Same(Game.Get<Rigidbody>("Trailer1"), Game.Get<CharacterJoint>("Tractor2/Joint").connectedBody);
		Assert.Same(Game.Object("Tractor2/CameraTarget").transform, Game.Get<CameraAttacher>("MainCamera").target);
		Assert.True(Game.Get<CameraAttacher>("MainCamera").enabled);
		Assert.False(Game.Get<CarSmoothFollow>("MainCamera").enabled);
		Assert.Equal(GAME_STATE.INGAME, GameNavigation.CurrentState);
		Assert.True(Game.Active("IngamePanel"));
		Assert.False(Game.Active("TutorialPanel"));
		Assert.Equal("Record 01:00:00", Game.Text("BestTimeLabel"));
	}

	[Fact]
	public void TheVeryFirstRaceOpensWithTheTutorial()
	{
		Game.Fresh();
		// With no best time, the first race opens in INGAME_TUTORIAL with the record label hidden,
		// and stays there until the tutorial window is clicked.
		Game.Run("send MainMenu OnPlayButtonClick", "send MainMenu OnPlaySelectedMap");
		Assert.Equal(GAME_STATE.INGAME_TUTORIAL, GameNavigation.CurrentState);
		Assert.True(Game.Active("TutorialPanel"));
		Assert.False(Game.Active("BestTimeLabel"));
		Game.Run("send LevelGUI OnTutorialWindowClicked");
		Assert.True(Game.Active("IngamePanel"));
	}

	[Fact]
	public void RoundCargoTakesTheAllowedCargosInTurnAndRandomCargoStaysAmongThem()
	{
		Game.Fresh();
		// The second level cycles through its allowed cargos in order and wraps back to 0 after
		// the fifth. The third level draws at random, but only from its own list.
		LevelData round = Game.Global.mGameData.MapsLevelData[1];
		Assert.Equal(new[] { 0, 1, 4, 5, 6, 0 }, Enumerable.Range(0, 6).Select(_ => round.GetTractorCargoNr()));
		LevelData random = Game.Global.mGameData.MapsLevelData[2];
		Assert.Equal("random", random.CargoIteration);
		Assert.All(Enumerable.Range(0, 50).Select(_ => random.GetTractorCargoNr()), c => Assert.Contains(c, new[] { 0, 1, 2, 3, 6 }));
	}

	[Fact]
	public void TheCargoDecidesTheTrailer()
	{
		Game.Fresh();
		// Two draws beforehand move level 0's cycle on, so the race gets the third cargo, which
		// rides on Trailer2 coupled to Tractor1.
		Game.Global.mGameData.MapsLevelData[0].GetTractorCargoNr();
		Game.Global.mGameData.MapsLevelData[0].GetTractorCargoNr();
		Game.Run("send MainMenu OnPlayButtonClick", "send MainMenu OnPlaySelectedMap", "frames 1");
		Assert.True(Game.Active("Trailer2/Cargo3"));
		Assert.False(Game.Active("Trailer1"));
		Assert.Same(Game.Get<Rigidbody>("Trailer2"), Game.Get<CharacterJoint>("Tractor1/Joint").connectedBody);
	}

	[Fact]
	public void OnAReverseTrackStartAndFinishSwapAndThereIsNoTutorial()
	{
		Game.Fresh();
		// The reverse track loads the same scene with the start and finish gates swapped along z
		// and the tractor turned 180 degrees. It goes straight to INGAME with no tutorial.
		Game.Global.mGameData.MapsReverseLevelData[0].IsLocked = false;
		Game.Run("send MainMenu OnPlayButtonClick", "set ReverseToggle value true", "send ReverseGrid/01_level_item OnClick");
		Assert.Equal("Track01", Engine.SceneName);
		Assert.Equal(400f, Game.Object("checkpoint_start_Prefab").transform.position.z, 3);
		Assert.Equal(10f, Game.Object("checkpoint_finish_Prefab").transform.position.z, 3);
		Assert.Equal(180f, Game.Object("TractorCube").transform.eulerAngles.y, 2);
		Assert.Equal(GAME_STATE.INGAME, GameNavigation.CurrentState);
	}

	[Fact]
	public void ButtonsAndKeysGiveThrottleSteeringAndBrakes()
	{
		Game.Race();
		CarControll car = Game.Get<CarControll>("Tractor1");
		WheelCollider back = Game.Get<WheelCollider>("Tractor1/WheelBL");
		WheelCollider front = Game.Get<WheelCollider>("Tractor1/WheelFL");
		// Holding the buttons for ten frames ramps the button throttle to 1, which gives 25 motor
		// torque and the full 25 degree steer. At 0 wheel rpm the engine pitch is 1.
		Game.Run("send LevelGUI OnAccelerationPressed", "send LevelGUI OnTurnRightPressed");
		Game.Frames(10);
		Assert.Equal(1f, car.speedButtons, 3);
		Assert.Equal(25f, back.motorTorque, 3);
		Assert.Equal(25f, front.steerAngle, 3);
		Assert.Equal(1f, Game.Get<AudioSource>("Tractor1").pitch, 3);

		// With the back wheels at 100 rpm, braking sets 200 brake torque and the released steer
		// eases back from 25 to 20. The pitch rises with the wheel speed.
		WheelRpm(100);
		Game.Run("send LevelGUI OnAccelerationReleased", "send LevelGUI OnTurnRightReleased", "send LevelGUI OnBrakePressed");
		Assert.Equal(200f, back.brakeTorque);
		Assert.Equal(20f, front.steerAngle, 3);
		Assert.Equal(800f / 1750 + 1, Game.Get<AudioSource>("Tractor1").pitch, 3);

		// The keys take over once the buttons are released. Half left gives half the steer, -12.5,
		// and no throttle holds a light brake of 60. Full throttle for ten frames centres the
		// steer, drops the brake and drives the wheels.
		Game.Run("send LevelGUI OnBrakeReleased", "axis Vertical 0", "axis Horizontal -0.5");
		Assert.Equal(-12.5f, front.steerAngle, 3);
		Assert.Equal(60f, back.brakeTorque);
		Game.Run("axis Vertical 1", "axis Horizontal 0");
		Game.Frames(10);
		Assert.Equal(0f, front.steerAngle, 3);
		Assert.Equal(0f, back.brakeTorque);
		Assert.True(back.motorTorque > 0);
	}

	static void WheelRpm(float rpm)
	{
		Game.Get<WheelCollider>("Tractor1/WheelBL").rpm = rpm;
		Game.Get<WheelCollider>("Tractor1/WheelBR").rpm = rpm;
	}

	[Fact]
	public void TiltSteersWhenTiltSteeringIsOn()
	{
		Game.Race();
		Game.Global.bUseTiltSteering = true;
		// With tilt steering on, a tilt of -0.1 steers a quarter of the 25 degree maximum, -6.25,
		// while a tilt of 0.001 steers not at all.
		Game.Run("tilt -0.1 0 0");
		Assert.Equal(-6.25f, Game.Get<WheelCollider>("Tractor1/WheelFL").steerAngle, 3);
		Game.Run("tilt 0.001 0 0");
		Assert.Equal(0f, Game.Get<WheelCollider>("Tractor1/WheelFL").steerAngle, 3);
	}

	[Fact]
	public void GearsShiftUpAndDownWithTheWheelSpeed()
	{
		Game.Race();
		CarControll car = Game.Get<CarControll>("Tractor1");
		// Up to the lowest gear under the maximum, down to the highest over the minimum; with none
		// that fits the gear stays and the throttle is cut.
		foreach ((float rpm, int gear) in new[] { (300f, 1), (650f, 3), (50f, 1), (1000f, 1) })
		{
			// Each rpm gets one frame. At 1000 rpm gear 1 holds, and the throttle is checked after
			// the loop to be 0.
			WheelRpm(rpm);
			Game.Frames(1);
			Assert.Equal(gear, car.CurrentGear);
		}
		Assert.Equal(0f, car.speedButtons);
	}

	[Fact]
	public void AfterARestartTheBrakesHoldUntilTheTractorStands()
	{
		Game.Race();
		Rigidbody body = Game.Get<Rigidbody>("Tractor1");
		WheelCollider back = Game.Get<WheelCollider>("Tractor1/WheelBL");
		// After Restart the brakes hold at 900000 and the motor gives nothing while the body still
		// moves at 3, even with the throttle pressed. Once the tractor stands, a single frame
		// frees them.
		Game.Object("Tractor1").SendMessage("Restart");
		body.velocity = new Vector3(3, 0, 0);
		Game.Run("send LevelGUI OnAccelerationPressed");
		Assert.Equal(900000f, back.brakeTorque);
		Assert.Equal(0f, back.motorTorque);
		body.velocity = Vector3.zero;
		Game.Frames(1);
		Assert.Equal(0f, back.brakeTorque);
		Assert.True(back.motorTorque > 0);
	}

	[Fact]
	public void TheStartGateRunsTheClockAndCoinsCountInTheRace()
	{
		Game.Race();
		// The start gate starts the clock and rings the gong. The trigger's own frame counts, so
		// 51 frames give 102 hundredths, two a frame, shown as 00:01:02.
		Game.Run("trigger checkpoint_start_Prefab Tractor1/Body");
		Assert.True(Game.Global.InGameTimerEnabled);
		Assert.Equal(1, Game.Get<AudioSource>("GongSound").plays);
		Game.Frames(50);
		Assert.Equal(102, Game.Global.CurrentLapTime);
		Assert.Equal("00:01:02", Game.Text("LapTimeLabel"));

		// A 5-coin gives 50 and a 10-coin gives 100. The second touch of Coin10_1 adds nothing and
		// plays no sound, so the total is 150 with two sounds.
		Game.Run("trigger Coin5_1 Tractor1/Body", "trigger Coin10_1 Tractor1/Body", "trigger Coin10_1 Tractor1/Body");
		Assert.Equal(150, Game.Global.PlayerCollectedCoinInGame);
		Assert.Equal("150", Game.Text("IngamePanel/CoinsLabel"));
		Assert.False(Game.Get<MeshRenderer>("Coin5_1").enabled);
		Assert.False(Game.Get<Collider>("Coin10_1").enabled);
		Assert.Equal(10, Game.Get<ParticleSystem>("Coin5_1").particleCount);
		Assert.Equal(2, Game.Get<AudioSource>("CoinTakenSound").plays);
		// The coins spin, the windmill head turns, and the trailer's centre of mass is lowered to
		// y -0.5.
		Assert.NotEqual(0f, Game.Object("Coin5_2").transform.eulerAngles.y);
		Assert.NotEqual(0f, Game.Object("windpropeller_head").transform.eulerAngles.z);
		Assert.Equal(new Vector3(0, -0.5f, 0), Game.Get<Rigidbody>("Trailer1").centerOfMass);

		// With the tractor at z 100, the attached camera sits 10 to the side of it at the same z.
		Game.Run("set Tractor1 position 0,2,100");
		Vector3 camera = Game.Object("MainCamera").transform.position;
		Assert.Equal(10f, camera.x, 2);
		Assert.Equal(100f, camera.z, 2);
	}

	[Fact]
	public void TheFinishScoresTheRaceAndThePanelCountsTheCoinsUp()
	{
		Game.Race();
		// From the start trigger to the finish trigger 2003 frames pass: the start, coin and box
		// frames plus 2000 more, so the lap is 4006. The box moved 20 back counts as lost cargo
		// and adds 5 s, so the full lap is 4506, under 5500 and worth three stars.
		Game.Run("trigger checkpoint_start_Prefab Tractor1/Body", "trigger Coin10_1 Tractor1/Body", "set Trailer1/Cargo1/Box1 position 0,0,-20");
		Game.Frames(2000);
		Game.Run("trigger checkpoint_finish_Prefab Tractor1/Body");
		GlobalMain global = Game.Global;
		Assert.Equal(4006, global.CurrentLapTime);
		Assert.Equal(1, global.PlayerLostCargoCount);
		Assert.Equal(4506, global.CurrentFullLapTime);
		Assert.Equal(3, global.PlayerCurLevelStarCount);
		// The 1300 coins are the 100 collected plus a 1200 bonus. The best time takes the full
		// lap, and the second track opens.
		Assert.Equal(1300, global.PlayerCoins);
		Assert.Equal(4506, global.mGameData.MapsLevelData[0].BestLevelTime);
		Assert.False(global.mGameData.MapsLevelData[1].IsLocked);
		Assert.Equal(1, Game.Get<AudioSource>("RaceEndSound").plays);

		Assert.Equal(GAME_STATE.RACE_FINISH, GameNavigation.CurrentState);
		Assert.True(Game.Active("RaceFinishPanel/Stars3"));
		Assert.True(Game.Active("NextTrackHint"));
		Assert.Equal("00:45:06", Game.Text("RaceFinishPanel/LapTimeLabel"));
		Assert.Equal("Play time 00:40:06", Game.Text("PlayTimeLabel"));
		Assert.Equal("Fallen cargo 1 (+5 s each)", Game.Text("FallenCargoLabel"));
		Assert.Equal("All-time best 00:45:06", Game.Text("AllTimeBestLabel"));
		// The panel counts the coins up over frames, reaching 100 and 200 after three. A click on
		// the panel jumps to the totals and rings once.
		Game.Frames(3);
		Assert.Equal("Collected coins 100", Game.Text("CollectedCoinsLabel"));
		Assert.Equal("Bonus coins 200", Game.Text("BonusCoinsLabel"));
		Assert.Equal("300", Game.Text("CoinSummaryLabel"));
		Game.Run("send LevelGUI RaceFinishUserClickOnPanel");
		Assert.Equal("Bonus coins 1200", Game.Text("BonusCoinsLabel"));
		Assert.Equal("1,300", Game.Text("CoinSummaryLabel"));
		Assert.Equal(1, Game.Get<AudioSource>("CoinRingSound").plays);
	}

	[Fact]
	public void LostCargoCanCostTheStarThatOpensTheNextTrackButNotTheBestTime()
	{
		Game.Fresh();
		Game.Global.mGameData.MapsLevelData[0].BestLevelTime = 3000;
		Game.Run("send MainMenu OnPlayButtonClick", "send MainMenu OnPlaySelectedMap", "trigger checkpoint_start_Prefab Tractor1/Body",
			"set Trailer1/Cargo1/Box3 position 0,0,20");
		// The timer set to 6598 gains 2 in the one frame, a 6600 lap, and the lost box adds 500
		// for 7100. That is over 7000 and under 8500: one star and 250 bonus coins, where 6600
		// alone would have stayed under 7000. The second track stays locked, and the worse time
		// leaves the best of 3000.
		Game.Global.CurrentTimerValue = 6598;
		Game.Frames(1);
		Game.Run("trigger checkpoint_finish_Prefab Tractor1/Body");
		GlobalMain global = Game.Global;
		Assert.Equal(7100, global.CurrentFullLapTime);
		Assert.Equal(1, global.PlayerCurLevelStarCount);
		Assert.Equal(250, global.PlayerLevelBonusCoinCount);
		Assert.True(global.mGameData.MapsLevelData[1].IsLocked);
		Assert.False(Game.Active("NextTrackHint"));
		Assert.Equal(3000, global.mGameData.MapsLevelData[0].BestLevelTime);
		Assert.Equal("All-time best 00:30:00", Game.Text("AllTimeBestLabel"));
	}

	[Fact]
	public void PauseFreezesTheRaceAndResumeGivesItBack()
	{
		Game.Race();
		Rigidbody body = Game.Get<Rigidbody>("Tractor1");
		// Pause stops time, makes the body kinematic and silences the ambient sound, and the lap
		// clock stands still for 20 frames. The velocity cleared during the pause comes back as
		// (3, 0, 0) on resume.
		Game.Run("trigger checkpoint_start_Prefab Tractor1/Body", "set Tractor1 velocity 3,0,0", "send LevelGUI OnPauseClicked");
		long lapTime = Game.Global.CurrentLapTime;
		Assert.True(Game.Active("PausePanel"));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(body.isKinematic);
		body.velocity = Vector3.zero;
		Game.Frames(20);
		Assert.Equal(lapTime, Game.Global.CurrentLapTime);
		Assert.False(Game.Get<AudioSource>("AmbientSound").isPlaying);

		Game.Run("send LevelGUI OnResumeClicked");
		Assert.True(Game.Active("IngamePanel"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(body.isKinematic);
		Assert.Equal(new Vector3(3, 0, 0), body.velocity);
		Assert.True(Game.Global.CurrentLapTime > lapTime);

		// Leaving for track selection from pause loads Main and puts the time scale back to 1.
		Game.Run("send LevelGUI OnPauseClicked", "send LevelGUI OnSelectRaceClicked");
		Assert.Equal("Main", Engine.SceneName);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Game.Active("TrackSelectionPanel"));
	}

	[Fact]
	public void RestartOffersATractorFirstAndReloadsTheTrackWithTwo()
	{
		Game.Race();
		// With one tractor, Restart from pause first offers the next tractor. The 50 coins taken
		// in the race are already added to the player's coins.
		Game.Run("trigger Coin5_1 Tractor1/Body", "send LevelGUI OnPauseClicked", "send LevelGUI OnRestartClicked");
		Assert.Equal(50, Game.Global.PlayerCoins);
		Assert.True(Game.Active("OfferGuyPanel"));
		Game.Global.PlayerBoughtTractorNum = 2;
		// Declining restarts the race, and with two tractors bought Tractor3 drives. The next
		// Restart goes straight into INGAME: coins from both races are kept, the race count is
		// back to 0, and the coin is shown again.
		Game.Run("send LevelGUI OnOfferGuyOfferLaterClick", "trigger Coin5_1 Tractor3/Body", "send LevelGUI OnPauseClicked", "send LevelGUI OnRestartClicked");
		Assert.Equal(100, Game.Global.PlayerCoins);
		Assert.Equal(0, Game.Global.PlayerCollectedCoinInGame);
		Assert.True(Game.Active("Coin5_1"));
		Assert.True(Game.Get<MeshRenderer>("Coin5_1").enabled);
		Assert.Equal(GAME_STATE.INGAME, GameNavigation.CurrentState);
	}

	[Fact]
	public void InRaceOptionsReachTheRaceSoundsAndAreSavedOnBack()
	{
		Game.Race();
		// Options from pause use the level's own panel. Music reaches the ambient sound; effects
		// reach the gong and the tractor engine. Back returns to pause and saves, and a later
		// slider change is not applied.
		Game.Run("send LevelGUI OnPauseClicked", "send LevelGUI OnOptionsClicked", "set LevelGUI/OptionsPanel/MusicSlider value 0.4",
			"set LevelGUI/OptionsPanel/SoundFxSlider value 0.3");
		Assert.True(Game.Active("LevelGUI/OptionsPanel"));
		Assert.Equal(0.4f, Game.Get<AudioSource>("AmbientSound").volume, 3);
		Assert.Equal(0.3f, Game.Get<AudioSource>("GongSound").volume, 3);
		Assert.Equal(0.3f, Game.Get<AudioSource>("Tractor1").volume, 3);
		Game.Run("send LevelGUI OnBackButtonClicked", "set LevelGUI/OptionsPanel/MusicSlider value 0.9");
		Assert.True(Game.Active("PausePanel"));
		Assert.Equal(0.4f, Game.Saved().MusicValue, 3);
		Assert.Equal(0.4f, Game.Global.MusicValue, 3);
	}

	[Fact]
	public void TheCameraToggleSwitchesToTheSmoothFollowBehindTheTractor()
	{
		Game.Race();
		// Turning the camera toggle off switches to the smooth follow. After 200 frames it sits 10
		// behind and 5 above the tractor at z 100, pitched down by atan(5 / 10), about 26.6
		// degrees.
		Game.Run("set CameraToggle value false", "set Tractor1 position 0,0,100");
		Game.Frames(200);
		Assert.Equal(CAMERA_MODE.TOP_BACK, Game.Global.mCurrentPlayCameraMode);
		Assert.False(Game.Get<CameraAttacher>("MainCamera").enabled);
		Assert.True(Game.Get<CarSmoothFollow>("MainCamera").enabled);
		Transform camera = Game.Object("MainCamera").transform;
		Assert.Equal(0f, camera.position.x, 2);
		Assert.Equal(5f, camera.position.y, 2);
		Assert.Equal(90f, camera.position.z, 1);
		Assert.InRange(camera.eulerAngles.x, 26f, 27f);
	}

	[Fact]
	public void TheTractorOfferSellsTheNextTractorAndRestarts()
	{
		Game.Race();
		Game.Global.PlayerCoins = 5000;
		// The offer shows the second tractor's price of 3000 against 5000 coins. Yes pays it,
		// leaving 2000, saves the purchase and restarts with Tractor2.
		Game.Run("send LevelGUI OnPauseClicked", "send LevelGUI OnRestartClicked");
		Assert.Equal("Price 3000", Game.Text("OfferGuyPanel/PriceLabel"));
		Assert.Equal("Your coins 5000", Game.Text("YourCoinsLabel"));
		Assert.Equal("A stronger tractor would do better!", Game.Text("OfferGuyPanel/MessageLabel"));
		Assert.True(Game.Active("OfferTractor1"));
		Game.Run("send LevelGUI OnOfferGuyOfferYesClick");
		Assert.Equal(2000, Game.Global.PlayerCoins);
		Assert.Equal(1, Game.Saved().PlayerBoughtTractorNum);
		Assert.True(Game.Active("Tractor2"));
		Assert.Equal(GAME_STATE.INGAME, GameNavigation.CurrentState);
	}

	[Fact]
	public void AnOfferTooDearOpensTheRaceCoinShopAndABoughtPackShowsBackOnTheOffer()
	{
		Game.Race();
		// With no coins, Yes opens the race coin shop. A bought 15000 pack shows on the offer
		// after Back, and Yes then leaves 12000.
		Game.Run("send LevelGUI OnPauseClicked", "send LevelGUI OnRestartClicked", "send LevelGUI OnOfferGuyOfferYesClick");
		Assert.Equal(GAME_STATE.RACE_FINISH_COINSHOP, GameNavigation.CurrentState);
		Assert.True(Game.Active("LevelGUI/CoinShopPanel"));
		Game.Run("send LevelGUI OnClick_CoinshopCoin04");
		GoogleIAB.Report(new GooglePurchase { productId = "coins_pack_4", orderId = "order-4" });
		Game.Run("send LevelGUI OnBackButtonClicked");
		Assert.Equal("Your coins 15000", Game.Text("YourCoinsLabel"));
		Game.Run("send LevelGUI OnOfferGuyOfferYesClick");
		Assert.Equal(12000, Game.Global.PlayerCoins);
	}

	[Fact]
	public void BuyingATractorAfterTheRaceStepsToTheNextTrackOnce()
	{
		Game.Race();
		Game.Global.PlayerCoins = 5000;
		// Right after the finish, choosing the next track opens the offer, and buying there goes
		// to track selection on the second track, index 1. The selection moves one track only.
		Game.Run("trigger checkpoint_start_Prefab Tractor1/Body", "trigger checkpoint_finish_Prefab Tractor1/Body", "send LevelGUI RacefinishSelectTrace",
			"send LevelGUI OnOfferGuyOfferYesClick");
		Assert.Equal("Main", Engine.SceneName);
		Assert.Equal(1, Game.Global.SelectedLevelNr);
		Assert.True(Game.Active("PlayButton"));
	}
}
