/*
 * Runs the on-screen UI of a race level, using the shared GlobalMain object (gM) for game state
 * and GameNavigation for the current screen state. Awake sets up the track, turning start and
 * finish around on a reverse track. It then picks the tutorial or ingame state and syncs the
 * camera mode with its toggle. Button handlers change the navigation state and call
 * UpdateUILayout, which shows only the panel that matches the new state. Touch input and pause
 * messages go to tagged car-control objects through Unity's SendMessage. LateUpdate refreshes the
 * lap time and coin labels while racing, fills the race-finish panel once and then counts its
 * coins up, and builds the upgrade offer panel once each time it is entered.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;


/// <summary>
/// Helps to control ingame gui events and data.
/// Works with custom gui engine NGUI.
/// </summary>
public class LevelGui : MonoBehaviour
{
    /// <summary>
    /// Shared game state read and written by almost every method here; Awake sets it to the
    /// GlobalMain component of the scene object named "GlobalMain" when that object exists.
    /// </summary>
    public GlobalMain gM;

    // Game objects descibes race track, placed on scene manually.
    private GameObject mCheckPointStart;

    /// <summary>
    /// Found by name in Awake; on a reverse track it trades local positions with the start
    /// checkpoint, and both are turned 180 degrees.
    /// </summary>
    private GameObject mCheckPointFinish;
    /// <summary>
    /// Scene object named "TractorCube", used only in Awake to turn it round on a reverse track.
    /// </summary>
    private GameObject mPlayerObject;

    //Used to control soundFx volume.
    public AudioSource coinRingSound;

    /// <summary>
    /// UpdateUILayout activates at most one of these panels, the one whose state equals
    /// GameNavigation.CurrentState.
    /// </summary>
    [Header("NGUI UI Panels")]
    public GameObject nguiIngamePanel;
    public GameObject nguiPausePanel;
    public GameObject nguiTutorialPanel;
    public GameObject nguiOfferGuyPanel;
    public GameObject nguiRaceFinishPanel;
    public GameObject nguiOptionsPanel;
    public GameObject nguiCoinShopPanel;

    /* __________  Ingame Panel Object _________*/

    [Header("Ingame Panel Items")]

    //Ingame labels: best play time at current level
    public UILabel bestTimeLabel;

    //Ingame label: current lap time
    public UILabel lapTimeLabel;

    //Ingame label: current collected coins
    public UILabel collectedCoinsLabel;

    //Toggle for camera mode change.
    public UIToggle cameraRCToggle;

    //Turn buttons for manual steering.
    public GameObject nguiTurnLeftButton;

    /// <summary>
    /// Both turn buttons are hidden by UpdateUILayout while tilt steering is on.
    /// </summary>
    public GameObject nguiTurnRightButton;

    // _____________ End of INGAME Panel ____________ 

    /* _________ OPTIONS Panel settings ________ */

    [Header("Options Panel Items")]

    //Control displaig of tiltsteering slider
    public GameObject nguiTiltSteeringContainer;

    //Controls of options panel.
    public UISlider soundFxVolumeSlider;

    /// <summary>
    /// These controls are seeded from gM and get change callbacks only while the options panel is
    /// open, see AttachOptionsEventListener.
    /// </summary>
    public UISlider musicVolumeSlider;
    public UISlider tiltSteeringSlider;
    public UIToggle hqTerrainToggle;
    public UIToggle tiltSteeringTogle;

    /* _________ End of OPTIONS setting ________ */

    /* _________ RACE FINISH PANEL ____________ */

    [Header("RaceFinish Panel Items")]

    //Sprites showing race results
    public GameObject[] levelStarSpriteList;

    //Result lapetime
    public UILabel rfLapTimeLabel;

    //Result playtime
    public UILabel rfPlayTimeLabel;

    //Result fallen cargo number and time penalaty
    public UILabel rfFallenCargoPenatlyLabel;

    //Current track
    public UILabel rfCurrentTrackLabel;

    //All time best lap time
    public UILabel rfAllTimeBestLabel;

    //Race collected coins
    public UILabel rfCollectedCoinsLabel;

    //Race bonus coins
    public UILabel rfBonusCoinsLabel;

    //All race coins
    public UILabel rfCoinSummaryLabel;

    //Shows next track hint.
    public GameObject rfNectTrackAvailableLabel;

    /* _____________ End OF RFINISH PANEL ________*/

    /*__________________OFFERGUY PANEL SETTING___________*/

    [Header("OfferGUY Panel Items")]

    //Sprites showed tractor shop levels.
    public GameObject[] OfferTractorSprites;

    //Tractor upgrade price text
    public UILabel OfferTractorPriceLabel;

    //DealerGuy offerlabel
    public UILabel OfferGuyOfferMessageLabel;

    //Player coin amout
    public UILabel OfferYourCoinsLabel;

    /*_____________ End OF OFFERGUY SETTING__________*/

    // Sets texts for current game language.
    [Space(10)]
    private string PlayerCoinFormatText;

    /// <summary>
    /// Both format strings are localized once in Awake and reused every frame by LateUpdate.
    /// </summary>
    private string CurrentTimeFormatText;

    //Used to save current time scale before pausing, when game is restarted.
    private float mSavedTimeScae;

    /// <summary>
    /// Copy of gM.CurrentLapTime taken each LateUpdate while the level runs; it keeps its last
    /// value once the level is completed.
    /// </summary>
    private long ElapsedMapTime;

    // Game objects with attached control scripts with handling methods.
    private GameObject[] CarControlObject;

    /// <summary>
    /// Coin counters shown on the race-finish panel; Awake zeroes them, UpdateRaceFinishCoinsStat
    /// steps them towards the real totals, and RaceFinishUserClickOnPanel sets them to the totals
    /// at once.
    /// </summary>
    private int mGUICollectedCoinCount;
    private int mGUIBonusCoinCount;
    private int mGUISummaryCoinCount;

    /// <summary>
    /// Makes the coin sound play a single time, once the counters have reached their totals.
    /// </summary>
    private bool IsCollectedCoinIsPlayed;
    /// <summary>
    /// True when the player chose restart rather than track selection, so the upgrade offer's Yes
    /// and Later handlers reload this level instead of loading the level selector.
    /// </summary>
    private bool IsRestartSelected;

    /* NGUI settings changes flags */
    private bool bIsSettingsChanged;

    /* NGUI RaceFinishPanel initialization flag.*/
    private bool bIsRaceFinisInitialized;

    /* NGUI OfferGuyPanel initialization flag.*/
    private bool bIsOfferGuyInitialized;

    /// <summary>
    /// UNITY Main method, called at game startup.
    /// </summary>
    private void Awake()
    {
        GameObject gmobj = GameObject.Find("GlobalMain");

        if (gmobj)
        {
            gM = gmobj.GetComponent<GlobalMain>();
        }

        // SetSoundFxVolume reads gM.SoundFxValue, so the GlobalMain lookup above has to come
        // first.
        SetMusicVolume();
        SetSoundFxVolume();

        // These objects are looked up by name, and the reverse-track block below uses them without
        // checking that they were found.
        mCheckPointStart = GameObject.Find("checkpoint_start_Prefab");
        mCheckPointFinish = GameObject.Find("checkpoint_finish_Prefab");
        mPlayerObject = GameObject.Find("TractorCube");

        if (gM.IsReverseTrackSelected)
        {
            // Changes start and finish point positions and view.
            Vector3 temp = mCheckPointStart.transform.localPosition;
            // The start position is held in temp first, so the two checkpoints trade places rather
            // than both ending at the finish position.
            mCheckPointStart.transform.localPosition = mCheckPointFinish.transform.localPosition;
            mCheckPointFinish.transform.localPosition = temp;

            // A half turn about world up makes both checkpoints and the player face the reversed
            // direction of travel.
            mCheckPointStart.transform.Rotate(Vector3.up, 180, Space.World);
            mCheckPointFinish.transform.Rotate(Vector3.up, 180, Space.World);

            mPlayerObject.transform.Rotate(Vector3.up, 180, Space.World);
        }

        // Sets start tracking time.
        long bestTime = 0;
        if (gM != null)
            bestTime = gM.PlayerCurLevelBestTime;

        // A best time of zero or less hides the record label; the tutorial check below also treats
        // zero as no previous run.
        if (bestTime > 0)
        {
            bestTimeLabel.text = LevelData.GetTimeString(Localization.Localize("GUI_TOP_RECORD_TEXT"), bestTime);
            bestTimeLabel.Update();
        }
        else
        {
            bestTimeLabel.gameObject.SetActive(false);
        }

        // Set translated texts
        PlayerCoinFormatText = Localization.Localize("COINS_TEXT");
        CurrentTimeFormatText = Localization.Localize("GUI_CURRENT_TIME_TEXT");

        //Activates tutorial window, if it is first race.
        if (gM.SelectedLevelNr == 0 && bestTime == 0 && gM.IsReverseTrackSelected == false)
        {
            // Example: level 0 raced forward with no best time shows the tutorial; the same level
            // reversed, or with any recorded time, starts straight in INGAME.
            GameNavigation.SetGameState(GAME_STATE.INGAME_TUTORIAL);
        }
        else
        {
            GameNavigation.SetGameState(GAME_STATE.INGAME);
        }

        /* For pause of car controling script methods.*/
        CarControlObject = GameObject.FindGameObjectsWithTag("CarControlObject");

        // The chained assignment zeroes all three counters, so the finish panel counts up from
        // zero.
        mGUIBonusCoinCount = mGUICollectedCoinCount = mGUISummaryCoinCount = 0;
        IsCollectedCoinIsPlayed = false;

        bIsOfferGuyInitialized = false;

        RegisterEventHandlers();

        /* Set starting cammera type.*/
        OnRCCameraToggleChanged();
        // Until this call, each panel keeps the active state it had in the scene.
        UpdateUILayout();
    }

    /* _________INGAME screen_____________*/

    public void OnPauseClicked()
    {
        SendControlMessageToControlObject("OnPauseGame");
        Pause();
    }

    public void OnRCCameraToggleChanged()
    {
        // A checked toggle stands for LEFT mode; the mode flips only when toggle and mode
        // disagree, so a callback carrying the current value does nothing.
        bool current = (gM.mCurrentPlayCameraMode == CAMERA_MODE.LEFT);
        bool target = cameraRCToggle.value;

        if (current != target)
        {
            if (gM.mCurrentPlayCameraMode == CAMERA_MODE.LEFT)
            {
                gM.mCurrentPlayCameraMode = CAMERA_MODE.TOP_BACK;
            }
            else
            {
                gM.mCurrentPlayCameraMode = CAMERA_MODE.LEFT;
            }

            // Both camera components are looked up on every switch. LEFT mode enables
            // CameraAttacher and disables CarSmoothFollow, TOP_BACK does the reverse. If the
            // toggle already matches at Awake, neither component is touched.
            CameraAttacher cam = (CameraAttacher)FindObjectOfType(typeof(CameraAttacher));
            CarSmoothFollow camMover = (CarSmoothFollow)FindObjectOfType(typeof(CarSmoothFollow));

            if (gM.mCurrentPlayCameraMode == CAMERA_MODE.LEFT)
            {
                cam.enabled = true;
                camMover.enabled = false;
            }
            else
            {
                cam.enabled = false;
                camMover.enabled = true;
            }
        }
    }
    /* ___________ Touch up buttons ________*/

    //Controls guide pressing
    public void OnAccelerationPressed()
    {
        // Each press sends true and each release sends false to every active control object, so a
        // held button stays on until its release handler runs.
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

    // Ingame screen tutorial handler.
    public void OnTutorialWindowClicked()
    {
        // Leaving the tutorial moves to INGAME, and the layout refresh swaps the tutorial panel
        // for the ingame panel.
        GameNavigation.SetGameState(GAME_STATE.INGAME);
        UpdateUILayout();
    }

    // Ingame Pause panel events handling
    public void OnRestartClicked()
    {
        // Restores the time scale saved by Pause before any scene change.
        Resume();

        // Coins from this run are added to the player's total and the run counter is cleared, so
        // the reloaded level counts from zero. Example: 500 total and 120 collected become 620
        // total and 0 collected.
        gM.PlayerCoins += gM.PlayerCollectedCoinInGame;
        gM.PlayerCollectedCoinInGame = 0;

        // With two or more upgrades bought the level reloads at once; otherwise the upgrade offer
        // comes first, and IsRestartSelected makes its buttons reload the level afterwards.
        if (gM.PlayerBoughtTractorNum >= 2)
        {
            GameNavigation.SetGameState(GAME_STATE.INGAME);
            RestartLevel();
        }
        else
        {
            IsRestartSelected = true;
            GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_OFFERGUY);
        }


        UpdateUILayout();
    }
    public void OnResumeClicked()
    {
        // Game and time resume only if the navigation accepts INGAME; otherwise the pause panel
        // stays and time stays stopped.
        if (GameNavigation.SetGameState(GAME_STATE.INGAME))
        {
            SendControlMessageToControlObject("OnResumeGame");
            Resume();
            UpdateUILayout();
        }
    }
    public void OnSelectRaceClicked()
    {
        // Time scale is restored before the "Main" scene loads, because Time.timeScale carries
        // over between scenes.
        Resume();
        GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);
        Application.LoadLevelAsync("Main");
    }

    // In ingame options menu event handling.
    public void OnOptionsClicked()
    {
        // Listeners are attached only on entering options, and each control is first set to its
        // stored value.
        if (GameNavigation.SetGameState(GAME_STATE.INGAME_OPTIONS))
        {
            AttachOptionsEventListener();
            UpdateUILayout();
        }
    }
    public void OnBackButtonClicked()
    {
        // Leaving options detaches the listeners and saves game data, but only if a handler marked
        // a real change.
        if (GameNavigation.CurrentState == GAME_STATE.INGAME_OPTIONS)
        {
            DetachOptionsEventListener();
            //Save changes to settings.
            if (bIsSettingsChanged)
            {
                gM.mGameData.SaveGameData();
                bIsSettingsChanged = false;
            }
        }

        // Goes back to GameNavigation.LastState, and the layout refreshes only if the navigation
        // accepts it.
        if (GameNavigation.SetGameState(GameNavigation.LastState))
        {
            UpdateUILayout();
        }

    }

    public void OnToggleHQChange()
    {
        // The comparison with the stored value turns a callback with an unchanged value into a
        // no-op, so bIsSettingsChanged marks only real edits; the other option handlers follow the
        // same pattern.
        if (hqTerrainToggle != null && hqTerrainToggle.value != gM.bHqTerrain)
        {
            gM.bHqTerrain = hqTerrainToggle.value;
            bIsSettingsChanged = true;

            //Change of terrain quality
            if (!gM.bHqTerrain)
            {
                // Quality index 0 is used with HQ terrain off and index 3 with it on; the second
                // argument lets Unity apply expensive changes at once.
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
        if (tiltSteeringTogle != null && tiltSteeringTogle.value != gM.bUseTiltSteering)
        {
            gM.bUseTiltSteering = tiltSteeringTogle.value;
            bIsSettingsChanged = true;

            if (nguiTiltSteeringContainer != null)
            {
                //Show or hide tilt sensitivity slider.
                nguiTiltSteeringContainer.SetActive(gM.bUseTiltSteering);
            }
        }
    }

    public void OnMusicVolumeChange()
    {
        if (musicVolumeSlider != null && musicVolumeSlider.value != gM.MusicValue)
        {
            gM.MusicValue = musicVolumeSlider.value;
            bIsSettingsChanged = true;
            // The new music level reaches listeners through the SetSoundVolume message.
            SetMusicVolume();
        }
    }


    public void OnSoundFxVolumeChange()
    {
        if (soundFxVolumeSlider != null && soundFxVolumeSlider.value != gM.SoundFxValue)
        {
            gM.SoundFxValue = soundFxVolumeSlider.value;
            bIsSettingsChanged = true;
            // Also sets NGUI's UI sound volume to the new value, through SetSoundFxVolume.
            SetSoundFxVolume();
        }
    }

    public void OnTiltSensitivityChange()
    {
        if (tiltSteeringSlider != null && tiltSteeringSlider.value != gM.TiltSensitivity)
        {
            gM.TiltSensitivity = tiltSteeringSlider.value;
            bIsSettingsChanged = true;
        }
    }

    /* __________RaceFinish Panel Actions_________*/
    public void RaceFinishUserClickOnPanel()
    {
        // Clicking the finish panel skips the count-up: the counters jump to their totals, so on
        // the next frame UpdateRaceFinishCoinsStat has nothing left to add and plays the coin
        // sound.
        mGUICollectedCoinCount = gM.PlayerCollectedCoinInGame;
        mGUIBonusCoinCount = gM.PlayerLevelBonusCoinCount;
        mGUISummaryCoinCount = mGUICollectedCoinCount + mGUIBonusCoinCount;
    }

    public void RacefinishRestartLevel()
    {
        IsRestartSelected = true;

        // With fewer than two upgrades the upgrade offer is shown first, and its handlers reload
        // the level because IsRestartSelected is set above; with two or more the level reloads at
        // once.
        if (gM.PlayerBoughtTractorNum < 2)
        {
            if (gM.PlayerBoughtTractorNum < 2)
            {
                GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_OFFERGUY);
                UpdateUILayout();
            }
            else
            {
                GameNavigation.SetGameState(GAME_STATE.INGAME);
                RestartLevel();
            }

        }
        else
        {
            GameNavigation.SetGameState(GAME_STATE.INGAME);
            RestartLevel();
        }
    }

    public void RaceFinisFadeInFinished()
    {
    }

    // Onimation finish event
    public void OfferGuyAnimationFinished()
    {
    }

    // Onimation finish event
    public void TutorialAnimationFinished()
    {
    }

    public void RacefinishSelectTrace()
    {
        // Clearing the flag makes the offer handlers load the level selector instead of reloading
        // this level.
        IsRestartSelected = false;
        if (gM.PlayerBoughtTractorNum < 2)
        {
            if (gM.PlayerBoughtTractorNum < 2)
            {
                GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_OFFERGUY);
                UpdateUILayout();
            }
            else
            {
                if (gM.IsNextLevelAvailable)
                    gM.SelectedLevelNr++;

                GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);

                Application.LoadLevelAsync("Main");
            }

        }
        else
        {
            // With two or more upgrades the level selector loads at once, with no offer.
            GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);
            Application.LoadLevelAsync("Main");
        }
    }
    public void OnOfferGuyOfferYesClick()
    {
        // The first upgrade costs Tractor1Price, and Tractor2Price applies once at least one is
        // bought. Example: with one bought, 800 coins against a Tractor2Price of 1000 leads to the
        // coin shop.
        int nextUpgradePrice = gM.Tractor1Price;

        if (gM.PlayerBoughtTractorNum > 0)
            nextUpgradePrice = gM.Tractor2Price;

        // Clearing bIsOfferGuyInitialized makes LateUpdate rebuild the offer panel, with the new
        // coin total, when the state returns to the offer.
        if (gM.PlayerCoins < nextUpgradePrice)
        {
            GameNavigation.SetGameState(GAME_STATE.RACE_FINISH_COINSHOP);
            UpdateUILayout();
            bIsOfferGuyInitialized = false;
        }
        else
        {
            gM.PlayerBoughtTractorNum ++;
            gM.PlayerCoins -= nextUpgradePrice;

            // The purchase is saved before any scene load starts.
            gM.mGameData.SaveGameData();

            if (IsRestartSelected)
            {
                GameNavigation.SetGameState(GAME_STATE.INGAME);
                RestartLevel();
            }
            else
            {
                GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);

                Application.LoadLevelAsync("Main");
            }
        }
    }
    public void OnOfferGuyOfferLaterClick()
    {
        // Declining leads to the same place the player first chose: a reload after restart, or the
        // level selector after track selection.
        if (IsRestartSelected)
        {
            GameNavigation.SetGameState(GAME_STATE.INGAME);
            RestartLevel();
        }
        else
        {
            GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR);
            Application.LoadLevelAsync("Main");
        }
    }

    public void OnClick_CoinshopCoin01()
    {
        // Each coin pack button passes its own command id to gM.HandleCommand with no argument; gM
        // carries out the purchase.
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
    /* ___________ Properties and local methods.____________ */

    void RestartLevel()
    {
        // Clears the finish flag and resets the level state in gM, then reloads the selected
        // level's scene by its name.
        bIsRaceFinisInitialized = false;
        gM.SetOrResetSelectedLevel();
        Application.LoadLevelAsync(gM.SelectedLevelData.LevelName);
    }    
    void LateUpdate()
    {
        // While racing, the labels are refreshed every frame. At the finish, the first frame fills
        // the panel and later frames count its coins up. The offer panel is built once on entry.
        if (gM != null)
        {
            if (gM.IsLevelCompletted == false)
            {
                /* Ingame time update method */
                if (gM != null)
                {
                    ElapsedMapTime = gM.CurrentLapTime;
                }

                /* PLay time and collected coins update.*/
                lapTimeLabel.text = LevelData.GetTimeString(CurrentTimeFormatText, ElapsedMapTime);
                lapTimeLabel.Update();

                collectedCoinsLabel.text = String.Format(PlayerCoinFormatText, (gM != null) ? gM.PlayerCollectedCoinInGame : 0);
                collectedCoinsLabel.Update();
            }

            if (gM.IsLevelCompletted == true && GameNavigation.CurrentState == GAME_STATE.RACE_FINISH)
            {
                if (!bIsRaceFinisInitialized)
                {
                    // Prepare RaceFinish panel data
                    PrepareLevelFinishedUIData();
                    UpdateUILayout();
                    bIsRaceFinisInitialized = true;
                }
                else
                {
                    // Runs every later frame in RACE_FINISH, one counting step per frame.
                    UpdateRaceFinishCoinsStat();
                }
            }

            if (GameNavigation.CurrentState == GAME_STATE.RACE_FINISH_OFFERGUY && !bIsOfferGuyInitialized)
            {
                //Prepare OfferGuy data
                PrepareOfferGuyUI();
                // OnOfferGuyOfferYesClick clears this flag when it opens the coin shop, so the
                // panel is filled again when the offer returns.
                bIsOfferGuyInitialized = true;
                UpdateUILayout();
            }
        }
    }

    private void RegisterEventHandlers()
    {
        // NGUI's EventDelegate.Set puts OnRCCameraToggleChanged on the toggle's change list.
        EventDelegate.Set(cameraRCToggle.onChange, new EventDelegate.Callback(OnRCCameraToggleChanged));

    }

    /* Helper method, which sends message to game classed which tagged with "CarControlObject".*/
    void SendControlMessageToControlObject(string message, bool value)
    {
        // FindGameObjectsWithTag returns only objects active at search time, so an empty cache is
        // searched again on every send.
        if (CarControlObject == null || CarControlObject.Length <= 0)
        {
            CarControlObject = GameObject.FindGameObjectsWithTag("CarControlObject");
        }

        if (CarControlObject != null)
        {
            foreach (GameObject control in CarControlObject)
            {
                // Objects deactivated since the search are skipped; DontRequireReceiver lets
                // objects without a matching method ignore the message.
                if (control.activeInHierarchy)
                {
                    control.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Same lookup and filter as the overload above, for messages without an argument such as
    /// pause, resume and volume changes.
    /// </summary>
    void SendControlMessageToControlObject(string message)
    {
        if (CarControlObject == null || CarControlObject.Length <= 0)
        {
            CarControlObject = GameObject.FindGameObjectsWithTag("CarControlObject");
        }

        if (CarControlObject != null)
        {
            foreach (GameObject control in CarControlObject)
            {
                if(control.activeInHierarchy)
                {
                    control.SendMessage(message, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /* Ingame pause method, should be used instead of simple Time.timeScale instructions.
		 * We need to save current time scale because we have more then one way to pause game.
		 */
    void Pause()
    {
        GameNavigation.SetGameState(GAME_STATE.PAUSE);
        // The current scale is saved before it is zeroed, so Resume restores whatever scale was in
        // effect.
        mSavedTimeScae = Time.timeScale;
        Time.timeScale = 0.0f;
        UpdateUILayout();
    }

    /* Ingame resume method, should be used instead of simple Time.timeScale instructions.*/
    void Resume()
    {
        // Puts back the scale saved by Pause, then zeroes the saved copy.
        Time.timeScale = mSavedTimeScae;
        mSavedTimeScae = 0.0f;
    }

    /* Helper method to change sound volume*/
    void SetMusicVolume()
    {
        GameObject cameraObj = GameObject.FindWithTag("MainCamera");
        if (cameraObj != null)
        {
            // The message carries no value, so receivers have to read the new level themselves.
            cameraObj.SendMessage("SetSoundVolume");
        }

        SendControlMessageToControlObject("SetSoundVolume");
    }

    /* Helper method to change soundFX volume*/

    void SetSoundFxVolume()
    {
        GameObject cameraObj = GameObject.FindWithTag("MainCamera");
        if (cameraObj != null)
        {
            cameraObj.SendMessage("SetSoundVolume");
        }

        // NGUI's global UI sound volume follows the effects setting.
        NGUITools.soundVolume = gM.SoundFxValue;

        SendControlMessageToControlObject("SetSoundVolume");
    }

    // Changes states of several panels.
    public void UpdateUILayout()
    {
        // Each panel is active only for its own state, so a state with no panel here, such as
        // LEVEL_SELECTOR, hides all of them.
        nguiIngamePanel.SetActive(GameNavigation.CurrentState == GAME_STATE.INGAME);
        nguiTutorialPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.INGAME_TUTORIAL);
        nguiPausePanel.SetActive(GameNavigation.CurrentState == GAME_STATE.PAUSE);
        nguiRaceFinishPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.RACE_FINISH);
        nguiOfferGuyPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.RACE_FINISH_OFFERGUY);
        nguiOptionsPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.INGAME_OPTIONS);
        nguiCoinShopPanel.SetActive(GameNavigation.CurrentState == GAME_STATE.RACE_FINISH_COINSHOP);

        // The manual turn buttons are shown only while tilt steering is off.
        nguiTurnLeftButton.SetActive(gM.bUseTiltSteering == false);
        nguiTurnRightButton.SetActive(gM.bUseTiltSteering == false);
    }

    void AttachOptionsEventListener()
    {
        if (null != hqTerrainToggle)
        {
            // Each control is set from gM before its callback is attached, and the handlers' value
            // checks then ignore a callback that carries the stored value.
            hqTerrainToggle.value = gM.bHqTerrain;
            EventDelegate.Set(hqTerrainToggle.onChange, new EventDelegate.Callback(OnToggleHQChange));
        }

        if (null != tiltSteeringTogle)
        {
            tiltSteeringTogle.value = gM.bUseTiltSteering;
            EventDelegate.Set(tiltSteeringTogle.onChange, new EventDelegate.Callback(OnToggleSteeringChange));
        }

        if (null != musicVolumeSlider)
        {
            musicVolumeSlider.value = gM.MusicValue;
            EventDelegate.Set(musicVolumeSlider.onChange, new EventDelegate.Callback(OnMusicVolumeChange));
        }

        if (null != soundFxVolumeSlider)
        {
            soundFxVolumeSlider.value = gM.SoundFxValue;
            EventDelegate.Set(soundFxVolumeSlider.onChange, new EventDelegate.Callback(OnSoundFxVolumeChange));
        }

        if (null != tiltSteeringSlider)
        {
            tiltSteeringSlider.value = gM.TiltSensitivity;
            EventDelegate.Set(tiltSteeringSlider.onChange, new EventDelegate.Callback(OnTiltSensitivityChange));
        }

        if (nguiTiltSteeringContainer != null)
        {
            //Show or hide tilt sensitivity slider.
            nguiTiltSteeringContainer.SetActive(gM.bUseTiltSteering);
        }
    }

    //Removing all event listeners
    void DetachOptionsEventListener()
    {
        // Mirrors AttachOptionsEventListener, so control changes stop reaching gM once the options
        // panel is closed.
        if (null != hqTerrainToggle)
        {
            EventDelegate.Remove(hqTerrainToggle.onChange, new EventDelegate.Callback(OnToggleHQChange));
        }

        if (null != tiltSteeringTogle)
        {
            EventDelegate.Remove(tiltSteeringTogle.onChange,
                                                               new EventDelegate.Callback(OnToggleSteeringChange));
        }

        if (null != musicVolumeSlider)
        {
            EventDelegate.Remove(musicVolumeSlider.onChange, new EventDelegate.Callback(OnMusicVolumeChange));
        }

        if (null != soundFxVolumeSlider)
        {
            EventDelegate.Remove(soundFxVolumeSlider.onChange,
                                                               new EventDelegate.Callback(OnSoundFxVolumeChange));
        }

        if (null != tiltSteeringSlider)
        {
            EventDelegate.Remove(tiltSteeringSlider.onChange, new EventDelegate.Callback(OnTiltSensitivityChange));
        }

    }

    //Fills data at RaceFinish Panel

    private void PrepareLevelFinishedUIData()
    {
        //Show level completion stars.

        if (levelStarSpriteList != null)
        {
            // Only the sprite whose index equals the star count (0 to 3) is shown, and any other
            // count hides all four; the array needs at least four elements.
            levelStarSpriteList[0].SetActive(gM.PlayerCurLevelStarCount == 0);
            levelStarSpriteList[1].SetActive(gM.PlayerCurLevelStarCount == 1);
            levelStarSpriteList[2].SetActive(gM.PlayerCurLevelStarCount == 2);
            levelStarSpriteList[3].SetActive(gM.PlayerCurLevelStarCount == 3);
        }

        // Show all needed data
        rfLapTimeLabel.text = LevelData.GetTimeString(CurrentTimeFormatText, gM.CurrentFullLapTime);
        rfLapTimeLabel.Update();

        // The lap label shows CurrentFullLapTime, while the play-time label shows CurrentLapTime.
        rfPlayTimeLabel.text = LevelData.GetTimeString(Localization.Localize("PLAYTIME_TEXT"), gM.CurrentLapTime);
        rfPlayTimeLabel.Update();

        rfFallenCargoPenatlyLabel.text = string.Format(Localization.Localize("FALLEN_CARGO_TEXT"),
                                                                                            gM.PlayerLostCargoCount,
            gM.penaltyScore[gM.PlayerBoughtTractorNum]);
        // The penalty shown is penaltyScore at the index of the number of bought upgrades, so the
        // array needs an entry for each possible count.
        rfFallenCargoPenatlyLabel.Update();

        // The track number is shown one-based: SelectedLevelNr 0 is shown as 1.
        rfCurrentTrackLabel.text = string.Format(Localization.Localize("TRACK_TEXT"), gM.SelectedLevelNr + 1);
        rfCurrentTrackLabel.Update();

        rfAllTimeBestLabel.text = LevelData.GetTimeString(Localization.Localize("ALLTIME_BEST_TEXT"),
                                                                            gM.PlayerCurLevelBestTime);
        rfAllTimeBestLabel.Update();

        // The coin labels show the counters, which are zero on first display unless the panel was
        // clicked; UpdateRaceFinishCoinsStat then counts them up.
        rfCollectedCoinsLabel.text = string.Format(Localization.Localize("COLLECTED_COINS"), mGUICollectedCoinCount);
        rfCollectedCoinsLabel.Update();

        rfBonusCoinsLabel.text = string.Format(Localization.Localize("BONUS_COINS"), mGUIBonusCoinCount);
        rfBonusCoinsLabel.Update();

        // The custom "###,###" format groups thousands, so 12345 is shown as "12,345" with the
        // culture's separator; zero is shown as an empty string.
        rfCoinSummaryLabel.text = string.Format("{0:###,###}", mGUISummaryCoinCount);
        rfCoinSummaryLabel.Update();

        // The next-track hint is shown only if the next level is available.
        rfNectTrackAvailableLabel.SetActive(gM.IsNextLevelAvailable);
    }    
    /// <summary>
    /// Rewrites only the three coin labels; it is called on each counting step and once more when
    /// the sound plays.
    /// </summary>
    private void UpdateRFCoinsUI()
    {
        rfCollectedCoinsLabel.text = string.Format(Localization.Localize("COLLECTED_COINS"), mGUICollectedCoinCount);
        rfCollectedCoinsLabel.Update();

        rfBonusCoinsLabel.text = string.Format(Localization.Localize("BONUS_COINS"), mGUIBonusCoinCount);
        rfBonusCoinsLabel.Update();

        rfCoinSummaryLabel.text = string.Format("{0:###,###}", mGUISummaryCoinCount);
        rfCoinSummaryLabel.Update();
    }

    //Called during race finish state in update method, calculate the picking up coins animation and
    //fills the RaceFinishPanel coin Labels.
    private void UpdateRaceFinishCoinsStat()
    {
        // Increases coin numbers each game update with speed 100 coins per update
        if (mGUISummaryCoinCount < (gM.PlayerCollectedCoinInGame + gM.PlayerLevelBonusCoinCount))
        {
            // Collected coins count up first, then bonus coins, 100 per frame. Example: 250
            // collected and 120 bonus give sums of 100, 200, 250, 350 and 370, and the frame after
            // that plays the sound.
            if (mGUICollectedCoinCount < gM.PlayerCollectedCoinInGame)
            {
                mGUICollectedCoinCount += 100;
            }
            else if (mGUIBonusCoinCount < gM.PlayerLevelBonusCoinCount)
            {
                mGUIBonusCoinCount += 100;
            }

            //Checks if this value increased more then actual one.
            if (mGUICollectedCoinCount > (gM.PlayerCollectedCoinInGame))
            {
                // Clamping keeps a 100-coin step from passing the real total, for example 300
                // becomes 250.
                mGUICollectedCoinCount = gM.PlayerCollectedCoinInGame;
            }

            if (mGUIBonusCoinCount > gM.PlayerLevelBonusCoinCount)
            {
                mGUIBonusCoinCount = gM.PlayerLevelBonusCoinCount;
            }

            //Displays counters values
            mGUISummaryCoinCount = mGUICollectedCoinCount + mGUIBonusCoinCount;
            UpdateRFCoinsUI();
        }
        else if (!IsCollectedCoinIsPlayed)
        {
            // After the totals are reached the sound plays once, and later frames change nothing.
            IsCollectedCoinIsPlayed = true;
            coinRingSound.Play();
            UpdateRFCoinsUI();
        }
    }

    /*__________ Prepare DealerGuy UI data ___________*/
    public void PrepareOfferGuyUI()
    {
        // A completion time above zero selects the text with a time; otherwise the no-time text is
        // used, still given the same value.
        if (gM.PlayerComplettedLevelTime > 0)
        {
            OfferGuyOfferMessageLabel.text = LevelData.GetTimeString(Localization.Localize("DEALER_TEXT"),
                                                                                                gM.PlayerComplettedLevelTime);
        }
        else
        {
            OfferGuyOfferMessageLabel.text = LevelData.GetTimeString(Localization.Localize("DEALER_TEXT_NOTIME"),
                                                                                                gM.PlayerComplettedLevelTime);
        }
        OfferGuyOfferMessageLabel.Update();

        OfferYourCoinsLabel.text = string.Format(Localization.Localize("YOUR_COINS"), gM.PlayerCoins);
        OfferYourCoinsLabel.Update();

        if (OfferTractorSprites != null)
        {
            // One sprite per upgrade count from 0 to 2 is shown; any other count hides all three,
            // and the array needs three elements.
            OfferTractorSprites[0].SetActive(gM.PlayerBoughtTractorNum == 0);
            OfferTractorSprites[1].SetActive(gM.PlayerBoughtTractorNum == 1);
            OfferTractorSprites[2].SetActive(gM.PlayerBoughtTractorNum == 2);
        }

        // Same price rule as OnOfferGuyOfferYesClick, so the price shown matches the price
        // charged.
        int tractorPrice = gM.Tractor1Price;
        if (gM.PlayerBoughtTractorNum > 0)
            tractorPrice = gM.Tractor2Price;

        OfferTractorPriceLabel.text = string.Format(Localization.Localize("PRICE_FORMAT_TEXT"), tractorPrice);
        OfferTractorPriceLabel.Update();
    }
}
