/*
 * Runs the in-race user interface. At scene start it places the checkpoints, picks the first game
 * state and syncs the camera mode. Button handlers pass car input on as Unity messages to the
 * objects tagged CarControlObject. Most menu handlers change the state through GameNavigation and
 * then call UpdateUILayout, which keeps only the panel for that state active. Coins, tractor
 * count, settings and lap times live on the GlobalMain component, which this class reads and
 * writes directly. LateUpdate polls that state each frame: it refreshes the race labels, builds
 * the race-finish and offer panels once on entry, and then animates the coin totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using AssemblyCSharp;

/// <summary>
/// Awake looks up objects named GlobalMain, checkpoint_start_Prefab, checkpoint_finish_Prefab and
/// TractorCube by name and uses the results directly, so a level scene using this component needs
/// all four.
/// </summary>
public class LevelGUI : MonoBehaviour
{
    /// <summary>
    /// Public, but Awake replaces it with the GlobalMain component whenever a GameObject named
    /// GlobalMain exists; otherwise the value set in the inspector stays.
    /// </summary>
    public GlobalMain gM;
    private GameObject mCheckPointStart;
    private GameObject mCheckPointFinish;
    private GameObject mPlayerObject;

    /// <summary>
    /// Played once per race finish, on the first frame after the animated coin counters reach their
    /// targets.
    /// </summary>
    public AudioSource coinRingSound;

    //Selectable NGUI UI Panels
	[Header("NGUI UI Panels")]
	public GameObject nguiIngamePanel;
    public GameObject nguiPausePanel;
    public GameObject nguiTutorialPanel;
    public GameObject nguiOfferGuyPanel;
    public GameObject nguiRaceFinishPanel;
    public GameObject nguiOptionsPanel;
    public GameObject nguiCoinShopPanel;

    //In Game Panel Items
    [Header("Ingame Panel Items")]
    public UILabel bestTimeLabel;
    public UILabel lapTimeLabel;
    public UILabel collectedCoinsLabel;
    public UIToggle cameraRCToggle;
    public GameObject nguiTurnLeftButton;
    public GameObject nguiTurnRightButton;

    //Options Panel Items
    [Header("Options Panel Items")]
    public GameObject nguiTiltSteeringContainer;
    public UISlider soundFxVolumeSlider;
    public UISlider musicVolumeSlider;
    public UISlider tiltSteeringSlider;
    public UIToggle hqTerrainToggle;
    public UIToggle tiltSteeringTogle;

    //Select RaceFinish Panel Items
    [Header("RaceFinish Panel Items")]
    public GameObject[] levelStarSpriteList;
    public UILabel rfLapTimeLabel;
    public UILabel rfPlayTimeLabel;
    public UILabel rfFallenCargoPenatlyLabel;
    public UILabel rfCurrentTrackLabel;
    public UILabel rfAllTimeBestLabel; 
    public UILabel rfCollectedCoinsLabel;
    public UILabel rfBonusCoinsLabel;
    public UILabel rfCoinSummaryLabel; 
    /// <summary>
    /// Shown only when gM.IsNextLevelAvailable is true at the moment the race-finish panel is
    /// built.
    /// </summary>
    public GameObject rfNectTrackAvailableLabel;

    //Select OfferGUY Panel Items
    [Header("OfferGUY Panel Items")]
    public GameObject[] OfferTractorSprites;
    public UILabel OfferTractorPriceLabel;
    public UILabel OfferGuyOfferMessageLabel;
    public UILabel OfferYourCoinsLabel;
    

    [Space(10)]

    //Locolized Strings
    private string PlayerCoinFormatText;
    private string CurrentTimeFormatText;
    //current time scale
    private float mSavedTimeScae;    
    //Current elapesd map level time
    private long ElapsedMapTime;
    //Car Control Object
    private GameObject[] CarControlObject = null;
    //Lerped Coins values for stats animation
    private int mGUICollectedCoinCount;
    private int mGUIBonusCoinCount;
    /// <summary>
    /// After every animation step this is set to the sum of the other two counters.
    /// UpdateRaceFinishCoinsStat compares it against the real total to decide whether to keep
    /// counting.
    /// </summary>
    private int mGUISummaryCoinCount;
    //collected coin sound is played
    private bool IsCollectedCoinIsPlayed;
    //Current level should be restarted after offer
    private bool IsRestartSelected;
    //is option settings changed
    private bool bIsSettingsChanged;
    //is RaceFinish Initialized
    private bool bIsRaceFinisInitialized;
    //is OfferGuy initialized with counts
    private bool bIsOfferGuyInitialized;


    // Use this for initialization
    void Awake()
    {
        // Runs before the other lookups because the volume setters and the reverse-track check
        // below read settings from gM.
        GameObject globalMain = GameObject.Find("GlobalMain");
        if (null != globalMain)
        {
            gM = globalMain.GetComponent<GlobalMain>();
        }

        SetMusicVolume();
        SetSoundFxVolume();

        mCheckPointStart = GameObject.Find("checkpoint_start_Prefab");
        mCheckPointFinish = GameObject.Find("checkpoint_finish_Prefab");
        mPlayerObject = GameObject.Find("TractorCube");

        // On a reversed track the start and finish checkpoints swap local positions, so the race
        // runs the other way over the same geometry.
        if (gM.IsReverseTrackSelected)
        {
            //exchange checkpoints
            Vector3 temp = mCheckPointStart.transform.localPosition;
            mCheckPointStart.transform.localPosition = mCheckPointFinish.transform.localPosition;
            mCheckPointFinish.transform.localPosition = temp;

            // Both checkpoints and the tractor turn half a turn about their own up axis, so they
            // face the new direction of travel after the swap.
            mCheckPointStart.transform.Rotate(Vector3.up, 180.0f, Space.Self);
            mCheckPointFinish.transform.Rotate(Vector3.up, 180.0f, Space.Self);
            mPlayerObject.transform.Rotate(Vector3.up, 180.0f, Space.Self);
        }

        long bestTime = 0;

        if (gM != null)
        {
            bestTime = gM.PlayerCurLevelBestTime;
        }

        //Display best time if any
        if (bestTime > 0)
        {
            // The best time comes from gM.PlayerCurLevelBestTime, and a value of 0 means no record
            // yet. For example, a stored 0 hides the label below, while any positive time is
            // formatted with the localized record text.
            bestTimeLabel.text = LevelData.GetTimeString(Localization.Localize("GUI_TOP_RECORD_TEXT"), bestTime);
            bestTimeLabel.Update();
        }
        else
        {
            bestTimeLabel.gameObject.SetActive(false);
        }

        //Get Locoliz formats
        PlayerCoinFormatText = Localization.Localize("COINS_TEXT");
        CurrentTimeFormatText = Localization.Localize("GUI_CURRENT_TIME_TEXT");


        //Start with Tutorial view (in ingame state) for the first and only first round
        if(gM.SelectedLevelNr == 0 && bestTime == 0 && !gM.IsReverseTrackSelected)
        { 
            // The tutorial state is chosen only for level 0, with no recorded best time, on the
            // forward track. Every other start goes straight to INGAME.
            GameNavigation.SetGameState(GAME_STATE.INGAME_TUTORIAL);
        }
        else
        { 
            GameNavigation.SetGameState(GAME_STATE.INGAME);
        }

        //Find objects and components;
        CarControlObject = GameObject.FindGameObjectsWithTag("CarControlObject");

        // These counters start at zero so that the race-finish coin labels count up from nothing.
        // Awake runs again each time the scene reloads, which resets them for every race.
        mGUIBonusCoinCount = mGUICollectedCoinCount = mGUISummaryCoinCount = 0;
        IsCollectedCoinIsPlayed = false;
        bIsOfferGuyInitialized = false;


        //Register event handlers
        RegisterEventHandlers();

        //Update Camera Toggle
        OnRCCameraToggleChanged();

        // Makes the initial panel match the state chosen above, either the tutorial panel or the
        // ingame panel.
        UpdateUILayout();

    }
    
    public void OnPauseClicked()
    {
        // The car objects are told to pause before Pause sets Time.timeScale to zero.
        SendControlMessageToControlObject("OnPauseGame");

        if (null != gM)
        {
            // Unblocks interstitials while the pause menu is open. Resume, restart and tutorial
            // dismissal block them again.
            gM.BlockIntersitial(false);
        }

        Pause();
    }

    public void OnRCCameraToggleChanged()
    {
        // The toggle's true value means the LEFT camera mode. Work is done only when the toggle
        // and gM disagree, so the call from Awake changes nothing if they already match.
        bool current = gM.mCurrentPlayCameraMode == CAMERA_MODE.LEFT;
        bool target = cameraRCToggle.value;

        if (current != target)
        {
            //Change Camera mode
            if (gM.mCurrentPlayCameraMode == CAMERA_MODE.LEFT)
            {
                gM.mCurrentPlayCameraMode = CAMERA_MODE.TOP_BACK;
            }
            else
            {
                gM.mCurrentPlayCameraMode = CAMERA_MODE.LEFT;
            }

            // The two camera scripts are found fresh each time, and exactly one is enabled:
            // CameraAttacher for LEFT, CarSmoothFollow for TOP_BACK.
            CameraAttacher cameraAttacher = (CameraAttacher)FindObjectOfType(typeof(CameraAttacher));
            CarSmoothFollow smoothFollow = (CarSmoothFollow)FindObjectOfType(typeof(CarSmoothFollow));

            if (gM.mCurrentPlayCameraMode == CAMERA_MODE.LEFT)
            {
                cameraAttacher.enabled = true;
                smoothFollow.enabled = false;
            }
            else
            {
                cameraAttacher.enabled = false;
                smoothFollow.enabled = true;
            }
        }
    }

    public void OnAccelerationPressed()
    {
        // Each control uses a pressed/released pair that sends the same message with true or
        // false. The receiver therefore sees a held state rather than single clicks.
        SendControlMessageToControlObject("OnGasPressed", true);
    }

    public void OnAccelerationReleased()
    {
        SendControlMessageToControlObject("OnGasPressed", false);
    }

    public void OnBrakePressed()
    {
        SendControlMessageToControlObject("OnBrakePressed", true);
    }

    public void OnBrakeReleased()
    {
        SendControlMessageToControlObject("OnBrakePressed", false);
    }


    public void OnTurnLeftPressed()
    {
        SendControlMessageToControlObject("OnTurnLeftPressed", true);
    }

    public void OnTurnLeftReleased()
    {
        SendControlMessageToControlObject("OnTurnLeftPressed", false);
    }

    public void OnTurnRightPressed()
    {
        SendControlMessageToControlObject("OnTurnRightPressed", true);
    }

    public void OnTurnRightReleased()
    {
        SendControlMessageToControlObject("OnTurnRightPressed", false);
    }

    public void OnTutorialWindowClicked()
    {
        if (null != gM)
        {
            // Dismissing the tutorial blocks interstitials again and switches to the normal ingame
            // panel.
            gM.BlockIntersitial(true);
        }

        GameNavigation.SetGameState(GAME_STATE.INGAME);

        UpdateUILayout();
    }

    public void OnRestartClicked()
    {
        // Restart is reached from the pause menu, so the time scale saved by Pause must be
        // restored before the level reloads.
        Resume();

        // Coins collected in this race are banked into the player's total and the in-race count is
        // cleared. The counter then starts at zero in the reloaded level.
        gM.PlayerCoins += gM.PlayerCollectedCoinInGame;
        gM.PlayerCollectedCoinInGame = 0;

        //If there is no coin, offerGUI will not continue: Back to level selector
        if (gM.PlayerBoughtTractorNum < 2)
        {
            // With fewer than two tractors bought, the offer panel appears first.
            // IsRestartSelected tells the offer handlers to reload this level afterwards instead
            // of leaving to the level selector.
            IsRestartSelected = true;
            GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_OFFERGUY);
        }
        else
        {
            GameNavigation.SetGameState(GAME_STATE.INGAME);

            //restart level
            if (null != gM)
            {
                gM.BlockIntersitial(true);
            }
            // The alternative is to reload the current level at once, with interstitials blocked.
            RestartLevel();
        }

        UpdateUILayout();
    }

    public void OnResumeClicked()
    {
        // SetGameState returns whether the change was accepted. The car objects are resumed and
        // time restarts only when it was accepted.
        if (GameNavigation.SetGameState(GAME_STATE.INGAME))
        {
            if (null != gM)
            {
                gM.BlockIntersitial(true);
            }

            SendControlMessageToControlObject("OnResumeGame");

            Resume();

            UpdateUILayout();
        }
    }


    public void OnSelectRaceClicked()
    {
        // Time is restored before the menu scene loads, because Time.timeScale is global and would
        // otherwise stay at zero.
        Resume();

        if (null != gM)
        {
            gM.ShowInterstitial();
        }
        
        GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);

        // Loads the "Main" scene asynchronously. The LEVEL_SELECTOR state set just before tells
        // that scene which view to show.
        Application.LoadLevelAsync("Main");
    }


    public void OnOptionsClicked()
    {
        //Ingame state
        if (GameNavigation.SetGameState(GAME_STATE.INGAME_OPTIONS))
        {
            //Attach event listeners
            AttachOptionsEventListener();
            // The options widgets were loaded from gM and their handlers attached just before, so
            // the panel opens showing the current settings.
            UpdateUILayout();
        }
    }

    
    public void OnBackButtonClicked()
    {
        //Detach event listener
        if (GameNavigation.CurrentState == GAME_STATE.INGAME_OPTIONS)
        {
            // Handlers are removed only when leaving the options state. Other panels that use the
            // back button do not touch the options widgets.
            DetachOptionsEventListener();

            //Save data only if settings changed
            if (bIsSettingsChanged)
            {
                // Saving is batched: any number of slider or toggle changes lead to one save on
                // leaving options, and none if nothing changed.
                gM.mGameData.SaveGameData();
                bIsSettingsChanged = false;
            }
        }

        // Returns to whichever state was active before, such as PAUSE, and refreshes the panels
        // only if GameNavigation accepts the change.
        if(GameNavigation.SetGameState(GameNavigation.LastState))
        {
            UpdateUILayout();
        }
    }

	public void OnToggleHQChange()
	{
		// Acts only when the toggle differs from the stored setting, so writing gM's value back
		// into the widget does not mark the settings as changed.
		if (null != hqTerrainToggle && hqTerrainToggle.value != gM.bHqTerrain) 
		{
			gM.bHqTerrain = hqTerrainToggle.value;
			bIsSettingsChanged = true;

			if (gM.bHqTerrain == false) 
			{
				// Off selects quality level 0 and on selects level 3. The second argument also
				// applies the expensive changes, such as anti-aliasing, immediately.
				QualitySettings.SetQualityLevel(0, true);
			} 
			else 
			{
				QualitySettings.SetQualityLevel(3, true);  
			}
		}
	}

    public void OnToggleSteeringChange()
    {
        if (null != tiltSteeringTogle && tiltSteeringTogle.value != gM.bUseTiltSteering)
        {
            // The tilt sensitivity slider container appears only while tilt steering is on.
            // UpdateUILayout hides the on-screen turn buttons in the same case.
            gM.bUseTiltSteering = tiltSteeringTogle.value;
            bIsSettingsChanged = true;
            
            if (nguiTiltSteeringContainer != null)
            {
                nguiTiltSteeringContainer.SetActive(gM.bUseTiltSteering);
            }
       }
    }

    public void OnMusicVolumeChange()
    {
        if (null != musicVolumeSlider && musicVolumeSlider.value != gM.MusicValue)
        {
            // The new value is stored on gM first, because SetMusicVolume only sends a message and
            // the receivers read the volume from shared state.
            gM.MusicValue = musicVolumeSlider.value;
            bIsSettingsChanged = true;
            SetMusicVolume();
        }
    }

    public void OnSoundFxVolumeChange()
    {
        if (null != soundFxVolumeSlider && soundFxVolumeSlider.value != gM.SoundFxValue)
        {
            gM.SoundFxValue = soundFxVolumeSlider.value;
            bIsSettingsChanged = true;
            SetSoundFxVolume();
        }
    }

    public void OnTiltSensitivityChange()
    {
        if (null != tiltSteeringSlider && tiltSteeringSlider.value != gM.TiltSensitivity)
        {
            // Sensitivity is only stored here. Nothing is pushed to the car objects, so readers of
            // gM.TiltSensitivity pick up the new value.
            gM.TiltSensitivity = tiltSteeringSlider.value;
            bIsSettingsChanged = true;
        }
    }

    //called when panel is clicked for the second times
    //currently display totals if
    public void RaceFinishUserClickOnPanel()
    {        
        // Jumps the animated counters to their final values. On the next LateUpdate the totals
        // already match, so UpdateRaceFinishCoinsStat plays the coin sound and shows the final
        // numbers.
        mGUICollectedCoinCount = gM.PlayerCollectedCoinInGame;
        mGUIBonusCoinCount = gM.PlayerLevelBonusCoinCount;
        mGUISummaryCoinCount = mGUICollectedCoinCount + mGUIBonusCoinCount;
    }

    //Restart Button Clicked
    public void RacefinishRestartLevel()
    {
        // Set before the branch, so the offer handlers reload this level if the offer panel is
        // shown.
        IsRestartSelected = true;

        //If there is no coin, offerGUI will not continue: Back to level selector
        if (gM.PlayerBoughtTractorNum < 2)
        {
            //If there is no tractor left, offerGUI will not continue: Back to level selector
            if (gM.PlayerBoughtTractorNum < 2)
            {            
                // Fewer than two bought tractors shows the tractor offer before any restart.
                GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_OFFERGUY);

                //update UI panel
                UpdateUILayout();
            }
            else
            {            
                GameNavigation.SetGameState(GAME_STATE.INGAME);

                //restart level
                if (null != gM)
                {
                    gM.BlockIntersitial(true);
                }
                RestartLevel();
            }
        }
        else
        {
            // Otherwise the level restarts directly, with interstitials blocked during play.
            GameNavigation.SetGameState(GAME_STATE.INGAME);
            
            //restart level
            if (null != gM)
            {
                gM.BlockIntersitial(true);
            }
            RestartLevel();
        }
    }

    public void RaceFinisFadeInFinished()
    {
        if (null != gM)
        {
            // Each of these animation-finished callbacks unblocks interstitials once its panel
            // animation ends.
            gM.BlockIntersitial(false);
        }
    }

    public void OfferGuyAnimationFinished()
    {
        if (null != gM)
        {
            gM.BlockIntersitial(false);
        }
    }


    public void TutorialAnimationFinished()
    {
        if (null != gM)
        {
            gM.BlockIntersitial(false);
        }
    }


    //Select Track Button clicked
    public void RacefinishSelectTrace()
    {
        // Cleared before the branch, so the offer handlers lead to the level selector instead of
        // restarting.
        IsRestartSelected = false;

        //Check UI Mode
        if (gM.PlayerBoughtTractorNum < 2)
        {
            //If there is no tractor left, offerGUI will not continue: Back to level selector
            if (gM.PlayerBoughtTractorNum < 2)
            {
                //Show OFFER GUY UI with abort, restart, exchange next optoins
                GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_OFFERGUY);

                //update UI panel
                UpdateUILayout();
            }
            else
            {
                //Increment next free level nr only when it's availbable and tractors are left          
                if (gM.IsNextLevelAvailable)
                {
                    gM.SelectedLevelNr++;
                }

                if (null != gM)
                {
                    gM.ShowInterstitial();
                }

                GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);
                Application.LoadLevelAsync("Main");
            }
        }
        else
        {
            //Ad
            if (null != gM)
            {
                // With two or more tractors no offer is made: an interstitial is requested and the
                // level selector loads.
                gM.ShowInterstitial();
            }

            GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);
            Application.LoadLevelAsync("Main");
        }
    }

    //Offer tractor final yeas
    public void OnOfferGuyOfferYesClick()
    {
        // The first tractor costs Tractor1Price and every later one Tractor2Price. For example,
        // PlayerBoughtTractorNum 0 uses Tractor1Price, while 1 or 2 use Tractor2Price.
        int futurePrice = gM.Tractor1Price;

        //change price, update tractor, save data, restart level
        if (gM.PlayerBoughtTractorNum > 0)
        {
            futurePrice = gM.Tractor2Price;
        }

        //check if player has enough coins
        if (gM.PlayerCoins < futurePrice)
        {
           //Go to coinshop
           GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_COINSHOP);
           // Too few coins, say 300 against a price of 500, opens the coin shop and charges
           // nothing.
           UpdateUILayout();
           // Clearing this flag makes LateUpdate rebuild the offer panel, with the new coin
           // balance, whenever the state returns to RACE_FINISH_OFFERGUY.
           bIsOfferGuyInitialized = false;
        }        
        else
        {
            // The purchase increments the tractor count, deducts the price and saves immediately,
            // before any scene load.
            gM.PlayerBoughtTractorNum++;
            gM.PlayerCoins -= futurePrice;
            gM.mGameData.SaveGameData();

            // After buying, IsRestartSelected decides between reloading this level and returning
            // to the level selector, so the player continues from the point where they opened the
            // offer.
            if (IsRestartSelected)
            {
                GameNavigation.SetGameState(GAME_STATE.INGAME);

                //restart level
                if (null != gM)
                {
                    gM.BlockIntersitial(true);
                }
                RestartLevel();
            }
            else
            {
                if (null != gM)
                {
                    gM.ShowInterstitial();
                }
         
                GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);
                Application.LoadLevelAsync("Main");
            }
        }
    }

    //offer tractor offer laster button clicked
    public void OnOfferGuyOfferLaterClick()
    {
        //Restart level, back to tractor selection
        if(IsRestartSelected)
        {
            // Declining keeps coins and tractors unchanged. This path loads a scene without the
            // interstitial calls made by the other exits.
            GameNavigation.SetGameState(GAME_STATE.INGAME);

            //restart level
            RestartLevel();
        }
        else 
        {
            // Declining after choosing a new track goes back to the "Main" scene in LEVEL_SELECTOR
            // state.
            GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);
            Application.LoadLevelAsync("Main");
        }
    }



    public void OnClick_CoinshopCoin01()
    {
        // The coin pack buttons pass only a command id to GlobalMain, with no argument. Any
        // purchase and coin crediting happen there.
        gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_1, null);
    }


    public void OnClick_CoinshopCoin02()
    {
        gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_2, null);
    }


    public void OnClick_CoinshopCoin03()
    {
        gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_3, null);
    }


    public void OnClick_CoinshopCoin04()
    {
        gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_4, null);
    }


    public void OnClick_CoinshopCoin05()
    {
        gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_5, null);
    }


    public void OnClick_CoinshopCoin06()
    {
        gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_6, null);
    }

    /*** Private Sector ***/

    //reset active currerent selected level and restart same level
    private void RestartLevel()
    {
        // Cleared so a later race finish builds its panel again. The reloaded scene creates a new
        // instance in any case.
        bIsRaceFinisInitialized = false;

        // Resets the selected level on gM before loading. SelectedLevelNr is unchanged, so the
        // same level's scene is loaded by name.
        gM.SetOrResetSelectedLevel();

        if (null != gM)
        {
            // Interstitials stay blocked while the level reloads and play resumes.
            gM.BlockIntersitial(true);
        }

        //Same gM.SelectedLevelNr: RESET AND RESTART
        Application.LoadLevelAsync(gM.SelectedLevelData.LevelName); //reload same level again


    }

    // Update is called once per frame
    void LateUpdate()
    {
        //Update current ingame time
        if (null != gM)
        { 
            // The lap time and coin labels update every frame only while the race runs. After
            // completion they keep their last values.
            if (gM.IsLevelCompletted == false)
            {
                if (null != gM)
                {
                    // The lap time is copied from gM each frame. Pause sets Time.timeScale to
                    // zero, but this method still runs, so the label stays current.
                    ElapsedMapTime = gM.CurrentLapTime;
                }
                lapTimeLabel.text = LevelData.GetTimeString(CurrentTimeFormatText, ElapsedMapTime);
                lapTimeLabel.Update();

                // PlayerCoinFormatText is the localized "COINS_TEXT" pattern. The in-race coin
                // count fills its {0} slot.
                collectedCoinsLabel.text = String.Format(PlayerCoinFormatText, null != gM ? gM.PlayerCollectedCoinInGame : 0);
                collectedCoinsLabel.Update();
            }

            // The race-finish panel is handled only once the level is completed and GameNavigation
            // is in RACE_FINISH.
            if (gM.IsLevelCompletted && GameNavigation.CurrentState == GAME_STATE.RACE_FINISH)
            {
               if(!bIsRaceFinisInitialized)
               {
                    // The first frame fills every label and shows the panel. Every later frame
                    // advances the coin count-up animation.
                    PrepareLevelFinishedUIData();
                    UpdateUILayout();

                    bIsRaceFinisInitialized = true;
               }
               else
               {
                    UpdateRaceFinishCoinsStat();
               }                
            }

            // Built once on entering the offer state, so the labels show the coins and tractor
            // count at that moment. bIsOfferGuyInitialized is reset only by the coin shop path.
            if (GameNavigation.CurrentState == GAME_STATE.RACE_FINISH_OFFERGUY && !bIsOfferGuyInitialized)
            {
                PrepareOfferGuyUI();

                bIsOfferGuyInitialized = true;

                UpdateUILayout();
            }

            //block intersitial after gavemenue and back to ingame for a while
            if (GameNavigation.CurrentState == GAME_STATE.INGAME)
            {
                // During normal play interstitials are kept blocked. This re-blocks them after any
                // menu or animation callback unblocked them.
                if (!gM.IsIntersitialBlocked)
                {
                    if (null != gM)
                    {
                        gM.BlockIntersitial(true);
                    }
                }
            }
        }
    }

    private void RegisterEventHandlers()
    {
        // The camera toggle is the only widget bound here. The options widgets are bound only
        // while that panel is open.
        EventDelegate.Set(cameraRCToggle.onChange, OnRCCameraToggleChanged);
    }

    private void SendControlMessageToControlObject(string message, bool value)
    {
        // An empty cached list is looked up again by tag. FindGameObjectsWithTag returns an empty
        // array when nothing matches, so the lookup repeats on each call until a car object
        // exists.
        if (CarControlObject == null || CarControlObject.Length <= 0)
        {
            CarControlObject = GameObject.FindGameObjectsWithTag("CarControlObject");
        }

        if (CarControlObject != null)
        {
            foreach (GameObject controlObject in CarControlObject)
            {
                // Only active objects get the message. DontRequireReceiver means an object without
                // a matching method is skipped without an error.
                if (controlObject.activeInHierarchy)
                {
                    controlObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// The same as the overload above, for messages that carry no argument, such as pause, resume
    /// and volume updates.
    /// </summary>
    private void SendControlMessageToControlObject(string message)
    {
        if (CarControlObject == null || CarControlObject.Length <= 0)
        {
            CarControlObject = GameObject.FindGameObjectsWithTag("CarControlObject");
        }

        if (CarControlObject != null)
        {
            foreach (GameObject controlObject in CarControlObject)
            {
                if (controlObject.activeInHierarchy)
                {
                    controlObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }


    private void Pause()
    {
        GameNavigation.SetGameState(GAME_STATE.PAUSE);

        // The current scale is saved so Resume can restore it. Resume sets the saved value to zero
        // afterwards, so each Resume expects a Pause before it.
        mSavedTimeScae = Time.timeScale;
        Time.timeScale = 0.0f;
        UpdateUILayout();
    }

    
    private void Resume()
    {
        // Restores the scale saved by Pause and clears the saved value.
        Time.timeScale = mSavedTimeScae;
        mSavedTimeScae = 0.0f;

    }

    private void SetMusicVolume()
    {
        // The main camera and the car objects are asked to reread the volume with SetSoundVolume.
        // The music and effects setters send the same message.
        GameObject camera = GameObject.FindWithTag("MainCamera");

        if (camera != null)
        {
            camera.SendMessage("SetSoundVolume");
        }

        SendControlMessageToControlObject("SetSoundVolume");
    }

    private void SetSoundFxVolume()
    {
        GameObject camera = GameObject.FindWithTag("MainCamera");

        if (camera != null)
        {
            camera.SendMessage("SetSoundVolume");
        }

		//Set Soundfx volume to NGUI lib
		NGUITools.soundVolume = gM.SoundFxValue;

        // NGUI's own UI sounds use NGUITools.soundVolume, set from SoundFxValue just above. The
        // car objects are updated in the same way as for music.
        SendControlMessageToControlObject("SetSoundVolume");
    }

	public void UpdateUILayout()
    {
       
        // Each panel is active only when its state is current. For states with no panel here, such
        // as LEVEL_SELECTOR, every panel is inactive.
        nguiIngamePanel.SetActive(GameNavigation.CurrentState==GAME_STATE.INGAME);
		
        nguiTutorialPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.INGAME_TUTORIAL);

        nguiPausePanel.SetActive(GameNavigation.CurrentState==GAME_STATE.PAUSE);

        nguiRaceFinishPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.RACE_FINISH);

        nguiOfferGuyPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.RACE_FINISH_OFFERGUY);

        nguiOptionsPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.INGAME_OPTIONS);

        nguiCoinShopPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.RACE_FINISH_COINSHOP);
                
        // The on-screen turn buttons are shown only when tilt steering is off, and they are
        // refreshed on every layout change.
        nguiTurnLeftButton.SetActive(!gM.bUseTiltSteering);
        nguiTurnRightButton.SetActive(!gM.bUseTiltSteering);
    }

    private void AttachOptionsEventListener()
    {
        if (null != hqTerrainToggle)
        {
            // Each widget gets the stored value before its handler is bound. The handlers compare
            // against gM, so these loaded values never count as changes.
            hqTerrainToggle.value = gM.bHqTerrain;
            EventDelegate.Set(hqTerrainToggle.onChange, OnToggleHQChange);
        }

        if (null != tiltSteeringTogle)
        {
            tiltSteeringTogle.value = gM.bUseTiltSteering;
            EventDelegate.Set(tiltSteeringTogle.onChange, OnToggleSteeringChange);
        }

        if (null != musicVolumeSlider)
        {
            musicVolumeSlider.value = gM.MusicValue;
            EventDelegate.Set(musicVolumeSlider.onChange, OnMusicVolumeChange);
        }

        if (null != soundFxVolumeSlider)
        {
            soundFxVolumeSlider.value = gM.SoundFxValue;
            EventDelegate.Set(soundFxVolumeSlider.onChange, OnSoundFxVolumeChange);
        }

        if (null != tiltSteeringSlider)
        {
            tiltSteeringSlider.value = gM.TiltSensitivity;
            EventDelegate.Set(tiltSteeringSlider.onChange, OnTiltSensitivityChange);
        }

        if (nguiTiltSteeringContainer != null)
        {
            nguiTiltSteeringContainer.SetActive(gM.bUseTiltSteering);
        }

     }


	private void DetachOptionsEventListener()
	{
		if (null != hqTerrainToggle)
		{
			EventDelegate.Remove(hqTerrainToggle.onChange, OnToggleHQChange);
		}

        if (null != tiltSteeringTogle)
        {
            EventDelegate.Remove(tiltSteeringTogle.onChange, OnToggleSteeringChange);
        }

		if (null != musicVolumeSlider)
		{
			EventDelegate.Remove(musicVolumeSlider.onChange, OnMusicVolumeChange);
		}

		if (null != soundFxVolumeSlider)
		{
			EventDelegate.Remove(soundFxVolumeSlider.onChange, OnSoundFxVolumeChange);
		}

        if (null != tiltSteeringSlider)
        {
            EventDelegate.Remove(tiltSteeringSlider.onChange, OnTiltSensitivityChange);
        }
	}


    private void PrepareLevelFinishedUIData()
    {
       if(levelStarSpriteList != null)
       {
            // Exactly one of the four star sprites is active, chosen by a star count of 0 to 3.
            // For example, a count of 2 shows only element 2.
            levelStarSpriteList[0].SetActive(gM.PlayerCurLevelStarCount == 0);
            levelStarSpriteList[1].SetActive(gM.PlayerCurLevelStarCount == 1);
            levelStarSpriteList[2].SetActive(gM.PlayerCurLevelStarCount == 2);
            levelStarSpriteList[3].SetActive(gM.PlayerCurLevelStarCount == 3);
       }

       // The lap label uses CurrentFullLapTime and the play time label uses CurrentLapTime, so the
       // two can differ.
       rfLapTimeLabel.text = LevelData.GetTimeString(CurrentTimeFormatText, gM.CurrentFullLapTime);
       rfLapTimeLabel.Update();
       
       rfPlayTimeLabel.text = LevelData.GetTimeString(Localization.Localize("PLAYTIME_TEXT"), gM.CurrentLapTime);
       rfPlayTimeLabel.Update();

       // The penalty value is read from gM.penaltyScore at the index given by the number of
       // tractors bought. For example, with one tractor bought it reads penaltyScore[1].
       rfFallenCargoPenatlyLabel.text = string.Format(Localization.Localize("FALLEN_CARGO_TEXT"), gM.PlayerLostCargoCount, gM.penaltyScore[gM.PlayerBoughtTractorNum]);
       rfFallenCargoPenatlyLabel.Update();

       // Level numbers start at 0, so SelectedLevelNr 0 is shown as track 1.
       rfCurrentTrackLabel.text = string.Format(Localization.Localize("TRACK_TEXT"), gM.SelectedLevelNr + 1);
       rfCurrentTrackLabel.Update();
       
       rfAllTimeBestLabel.text = LevelData.GetTimeString(Localization.Localize("ALLTIME_BEST_TEXT"), gM.PlayerCurLevelBestTime);
       rfAllTimeBestLabel.Update();

       // The coin labels start from the animated counters, which are still zero here. LateUpdate
       // then counts them up.
       rfCollectedCoinsLabel.text = string.Format(Localization.Localize("COLLECTED_COINS"), mGUICollectedCoinCount);
       rfCollectedCoinsLabel.Update();

       rfBonusCoinsLabel.text = string.Format(Localization.Localize("BONUS_COINS"), mGUIBonusCoinCount);
       rfBonusCoinsLabel.Update();

       // The pattern groups thousands, so 12345 is shown as 12,345.
       rfCoinSummaryLabel.text = string.Format("{0:###,###}", mGUISummaryCoinCount);
       rfCoinSummaryLabel.Update();
       
       rfNectTrackAvailableLabel.SetActive(gM.IsNextLevelAvailable);


    }


    private void UpdateRFCoinsUI()
    {
        // Only the three coin labels are rewritten on each animation step. The other race-finish
        // labels keep the values set when the panel was built.
        rfCollectedCoinsLabel.text = string.Format(Localization.Localize("COLLECTED_COINS"), mGUICollectedCoinCount);
        rfCollectedCoinsLabel.Update();

        rfBonusCoinsLabel.text = string.Format(Localization.Localize("BONUS_COINS"), mGUIBonusCoinCount);
        rfBonusCoinsLabel.Update();

        rfCoinSummaryLabel.text = string.Format("{0:###,###}", mGUISummaryCoinCount);
        rfCoinSummaryLabel.Update();
    }


    private void UpdateRaceFinishCoinsStat()
    {
       // Counts up by 100 per frame, collected coins first and then bonus coins, with each counter
       // capped at its target. For example, with 250 collected and 150 bonus, the total shows 100,
       // 200, 250, 350, 400, and the next frame plays the sound.
       if(mGUISummaryCoinCount < gM.PlayerCollectedCoinInGame + gM.PlayerLevelBonusCoinCount)
       {
            
            if(mGUICollectedCoinCount < gM.PlayerCollectedCoinInGame)
            {
                mGUICollectedCoinCount += 100;
            }
            else if(mGUIBonusCoinCount < gM.PlayerLevelBonusCoinCount)
            {
                mGUIBonusCoinCount += 100;
            }

            // The cap keeps the last step of 100 from passing the real amount. For example, 300 is
            // pulled back to 250.
            if (mGUICollectedCoinCount > gM.PlayerCollectedCoinInGame)
            {
                mGUICollectedCoinCount = gM.PlayerCollectedCoinInGame;
            }

            if (mGUIBonusCoinCount > gM.PlayerLevelBonusCoinCount)
            {
                mGUIBonusCoinCount = gM.PlayerLevelBonusCoinCount;
            }

            mGUISummaryCoinCount = mGUICollectedCoinCount + mGUIBonusCoinCount;
            UpdateRFCoinsUI();
       }
       else if(!IsCollectedCoinIsPlayed)
       {
            // The flag makes the ring play once. Later frames fall through both branches and
            // change nothing.
            IsCollectedCoinIsPlayed = true;
            coinRingSound.Play();

            UpdateRFCoinsUI();
       }
    }

     //Prepare OfferGUY Panel items (Header and tractor bild)
    public void PrepareOfferGuyUI()
    {
        //Header Label
        if (gM.PlayerComplettedLevelTime > 0)
        {
            // The completed time appears in the localized dealer message when it is positive.
            // Otherwise the variant without a time is used.
            OfferGuyOfferMessageLabel.text = LevelData.GetTimeString( Localization.Localize("DEALER_TEXT"), gM.PlayerComplettedLevelTime);
        }
        else
        {
            OfferGuyOfferMessageLabel.text = LevelData.GetTimeString(Localization.Localize("DEALER_TEXT_NOTIME"), gM.PlayerComplettedLevelTime);
        }

        OfferGuyOfferMessageLabel.Update();

        //Player Current Coins
        OfferYourCoinsLabel.text = string.Format(Localization.Localize("YOUR_COINS"), gM.PlayerCoins);
        OfferYourCoinsLabel.Update();
        
        //Tractor image and price
        if (OfferTractorSprites != null)
        {
            // One of three tractor pictures is shown, chosen by how many tractors were bought (0,
            // 1 or 2).
            OfferTractorSprites[0].SetActive(gM.PlayerBoughtTractorNum == 0);
            OfferTractorSprites[1].SetActive(gM.PlayerBoughtTractorNum == 1);
            OfferTractorSprites[2].SetActive(gM.PlayerBoughtTractorNum == 2);
        }

        // The price uses the same rule as OnOfferGuyOfferYesClick, so the displayed price is the
        // one charged.
        int futurePrice = gM.Tractor1Price;

        //change price, update tractor, save data, restart level
        if (gM.PlayerBoughtTractorNum > 0)
        {
            futurePrice = gM.Tractor2Price;
        }

        // Rebuilt together with the coin balance each time the offer panel is prepared.
        OfferTractorPriceLabel.text = String.Format(Localization.Localize("PRICE_FORMAT_TEXT"), futurePrice);
        OfferTractorPriceLabel.Update();
    }
}
