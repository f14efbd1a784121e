/*
 * Holds the game-wide state in the first instance to wake, which is kept across scene loads, and
 * ties together saved settings, race timing and scoring, coin purchases and interstitial ads.
 * Awake creates and loads GameData, reads prices, applies terrain quality, starts the ad and
 * billing services and moves navigation to the main menu. Most properties simply forward to that
 * GameData object. During a race, Update advances the timer and the finish collider marks the
 * level complete, which triggers OnLevelFinished; that method scores stars and coins, unlocks the
 * next level and switches navigation to RACE_FINISH. Billing listener callbacks adjust coins and
 * turn ads off.
 */
using System;
using System.Linq;
using AssemblyCSharp;
using Prime31;
using UnityEngine;
using Random = UnityEngine.Random;

public class GlobalMain : MonoBehaviour, IABListenerInterface
{

    /// <summary>
    /// Lap time plus the lost-cargo penalty, in the timer's hundredths of a second; computed in
    /// OnLevelFinished.
    /// </summary>
    public long CurrentFullLapTime;
    /// <summary>
    /// Whole hundredths copied from CurrentTimerValue on each frame while the timer runs; stays -1
    /// until SetOrResetSelectedLevel zeroes it.
    /// </summary>
    public long CurrentLapTime = -1;

    public bool InGameTimerEnabled;
    /// <summary>
    /// Elapsed race time in hundredths of a second, because Update adds Time.deltaTime*100; 1.5
    /// seconds gives 150.
    /// </summary>
    public double CurrentTimerValue;

    private bool mIsLevelCompletted = false;

    public bool IsShowDealerWindow = true;

    public event RaceFinished OnRaceFinished;

    public event PlayCoinTakenSound OnPlayCoinTakenSound;

    public event PlayStartEndGong OnPlayStartEndGong;

    public event PlayButtonClick OnPlayButtonClick;

    public event Action OnPlayerCoinsChanged;

    /// <summary>
    /// Created and loaded in Awake; nearly every property below reads and writes through it.
    /// </summary>
    public GameData mGameData;

    public short PlayerCurLevelStarCount = 0;
    public int UnlockAllPrice = 0;
    public int ReverseUnlockPrice = 0;
    public int Tractor1Price = 0;
    public int Tractor2Price = 0;
    /// <summary>
    /// Penalty seconds per lost cargo item, one value per tractor, indexed by
    /// PlayerBoughtTractorNum; filled by LoadGamePlayPrices in Awake.
    /// </summary>
    public int[] penaltyScore = new int[3];

    public bool IsNextLevelAvailable = false;

    public int lastNormalTrackPos;
    public int lastReverseTrackPos;
    public float LevelSelectionButtonOffset;

    /// <summary>
    /// Set by the first instance to run Awake; any later instance skips all setup.
    /// </summary>
    private static object _instance;

    /// <summary>
    /// OnLevelFinished runs only on a false-to-true change and before the field flips, so setting
    /// true twice scores the level once, and resetting to false scores nothing.
    /// </summary>
    public bool IsLevelCompletted   {
        get { return mIsLevelCompletted; }
        set
        {
            if (mIsLevelCompletted == false && value == true)
            {
                OnLevelFinished();
            }
            mIsLevelCompletted = value;
        }
    }

    public bool IsReverseTrackSelected  {
        get { return mGameData.IsReverseTrackSelected; }
        set      
        { 
            mGameData.IsReverseTrackSelected = value; 
        }
    }

    public float SoundFxValue
    {
        get { return mGameData.SoundFxValue; }
        set { mGameData.SoundFxValue = value; }
    }

    public float MusicValue
    {
        get { return mGameData.MusicValue; }
        set { mGameData.MusicValue = value; }
    }

    public float TiltSensitivity
    {
        get { return mGameData.TiltSensitivity; }
        set { mGameData.TiltSensitivity = value; }
    }

    public bool bUseTiltSteering
    {
        get { return mGameData.bUseTiltSteering; }
        set { mGameData.bUseTiltSteering = value; }
    }
    
    public bool bShowNewOptionsMessage
    {
        get { return mGameData.bShowNewOptionsMessage; }
        set { mGameData.bShowNewOptionsMessage = value; }
    }

    /// <summary>
    /// The quality level is applied only when the value changes; SetHQTerrain also writes the flag,
    /// so the last assignment just repeats it.
    /// </summary>
    public bool bHqTerrain
    {
        get { return mGameData.bHqTerrain; }
        set
        {
            if (mGameData.bHqTerrain != value)
            {
                SetHQTerrain(value);
            }

            mGameData.bHqTerrain = value;
        }
    }

    public int PlayerCollectedCoinInGame
    {
        get { return mGameData.PlayerCollectedCoinInGame; }
        set { mGameData.PlayerCollectedCoinInGame = value; }
    }

    public int PlayerLevelBonusCoinCount
    {
        get { return mGameData.PlayerLevelBonusCoinCount; }
        set
        {
            mGameData.PlayerLevelBonusCoinCount = value;
        }
    }

    public long PlayerComplettedLevelTime
    {
        get { return mGameData.PlayerComplettedLevelTime; }
        set { mGameData.PlayerComplettedLevelTime = value; }
    }

    public int CurrentLapNr
    {
        get { return mGameData.CurrentLapNr; }
        set { mGameData.CurrentLapNr = value;}
    }


    public long PlayerCurLevelBestTime
    {
        get { return mGameData.PlayerCurLevelBestTime; }
        set
        {
            mGameData.PlayerCurLevelBestTime = value;
        }
    }

    public short CurLevelComplettedStarCount
    {
        get { return mGameData.CurrentLevelData.LevelComplettedStars; }
        set { mGameData.CurrentLevelData.LevelComplettedStars = value; }
    }

    public int SelectedLevelNr
    {
        get { return mGameData.SelectedLevelNr; }
        set { mGameData.SelectedLevelNr = value; }
    }

    public LevelData SelectedLevelData
    {
        get { return mGameData.CurrentLevelData; }
        set
        {
            mGameData.CurrentLevelData = value;
        }
    }

    /// <summary>
    /// Every assignment, including the += and -= in scoring and purchases, raises
    /// OnPlayerCoinsChanged when it has subscribers.
    /// </summary>
    public int PlayerCoins
    {
        get { return mGameData.PlayerCoins; }
        set
        {
            mGameData.PlayerCoins = value;
            if (OnPlayerCoinsChanged != null)
            {
                OnPlayerCoinsChanged();
            }
        }
    }

    public int PlayerBoughtTractorNum
    {
        get { return mGameData.PlayerBoughtTractorNum; }
        set { mGameData.PlayerBoughtTractorNum = value; }
    }

    public int PlayerLostCargoCount
    {
        get { return mGameData.PlayerLostCargoCount; }
        set { mGameData.PlayerLostCargoCount = value; }
    }

    public bool IsPlayerPayedAtOnce
    {
        get
        {
            return mGameData.IsPlayerPayedAtOnce;
        }
        set
        {            
            mGameData.IsPlayerPayedAtOnce = value;
        }
    }

    public long PlayerBoughtCoins
    {
        get
        {
            return mGameData.PlayerBoughtCoins;
        }
        set
        {
            mGameData.PlayerBoughtCoins = value;
        }
    }

    public CAMERA_MODE mCurrentPlayCameraMode
    {
        get { return mGameData.CurrentPlayCameraMode; }
        set { mGameData.CurrentPlayCameraMode = value; }
    }

    public bool IsAllMapUnlocked
    {
        get { return mGameData.IsAllMapUnlocked; }
        set { mGameData.IsAllMapUnlocked = value; }
    }

    public bool IsNormalMapsLastLevelUnlocked
    {
        get { return mGameData.IsNormalMapsLastLevelUnlocked; }
    }

    /// <summary>
    /// Maps the flag to Unity quality level 0 when off and 3 when on; passing true applies
    /// expensive changes such as anti-aliasing immediately.
    /// </summary>
    private void SetHQTerrain(bool isHQTerrain)
    {
        if (mGameData.bHqTerrain != isHQTerrain)
        {
            mGameData.bHqTerrain = isHQTerrain;
        }

        if (isHQTerrain == false)
        {
            QualitySettings.SetQualityLevel(0, true);
        }
        else
        {
            QualitySettings.SetQualityLevel(3, true);
        }
    }

    /// <summary>
    /// Order matters: GameNavigation.gMain is set before the switch to MAINMENU, because that
    /// switch calls ShowInterstitial on it. GameData is loaded before SetHQTerrain reads
    /// bHqTerrain. At that point elapsedIntersitialTime is still 0, so the ad request made by the
    /// first switch fails the time check whenever the configured minimum is zero or more.
    /// </summary>
    private void Awake ()
    {
        if (_instance == null)
        {
            _instance = this;
            GameObject.DontDestroyOnLoad(this);
            GameNavigation.gMain = this;
            
            //Globally sotres all game settngs
            mGameData = new GameData();
            mGameData.LoadGameData();

            // The prices and the three penalty values are written straight into these fields
            // through ref.
            LevelData.LoadGamePlayPrices(ref UnlockAllPrice, ref ReverseUnlockPrice, ref Tractor1Price, ref Tractor2Price, ref penaltyScore[0], ref penaltyScore[1], ref penaltyScore[2]);

            //Apply terrain quality option
            SetHQTerrain(bHqTerrain);

            // Ad and billing setup runs only when a settings object is assigned on the component.
            if (gameSettings != null)
            {
                ///Ad tapsy setup
                AdTapsy.StartSessionAndroid(gameSettings.AdTapsyAndroidAppID);
                AdTapsy.SetRewardedVideoAmount(gameSettings.AdTapsyRewardedVideoAmount);
                AdTapsy.SetRewardedVideoPostPopupEnabled(gameSettings.AdTapsyRewardedVideoPostPopupEnabled);
                AdTapsy.SetRewardedVideoPrePopupEnabled(gameSettings.AdTapsyRewardedVideoPrePopupEnabled);
                AdTapsy.SetTestMode(gameSettings.AdTapsyTestMode, new string[0]);
                
                ///////////////////////////////
                //// IN APP BILLING Setup ////////
                ///////////////////////////////
                GoogleIAB.init(gameSettings.AndroidMarketKey);
                
                // Each settings pair holds a product id as Key and its coin amount as Value; only
                // the ids are sent to the inventory query.
                var skus = gameSettings.MonetaryAndroidItems.Select(m => m.Key).ToArray();
                GoogleIAB.queryInventory(skus);
            }

            // Going from NONE uses the unchecked setter, so no table entry is needed for this
            // first move.
            if (GameNavigation.CurrentState == GAME_STATE.NONE)
            {
                GameNavigation.CurrentState = GAME_STATE.MAINMENU;
            }

            EnableBannerAndIntersitialAds();

        }
        
    }

    /// <summary>
    /// Only the interstitial flag is set here: off once the player has paid, on otherwise.
    /// </summary>
    public void EnableBannerAndIntersitialAds()
    {
        if (mGameData.IsPlayerPayedAtOnce == true)
        {
            //Disable Ads
            isIntersitialEnabled = false;
        }
        else
        {
            //Enable Ads
            isIntersitialEnabled = true;
        }
    }
    /// <summary>
    /// Saves when the app goes to the background; on return it tries an interstitial, subject to
    /// the same flags and time gap as any other.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            mGameData.SaveGameData();
        }
        else
        {
            ShowInterstitial();
        }
    }

    void OnApplicationQuit()
    {
        mGameData.SaveGameData();
        GoogleIAB.unbindService();
    }

    /// <summary>
    /// Seconds since the last ad was shown; it grows only while ads are enabled and is reset to 0
    /// when an ad is shown.
    /// </summary>
    private float elapsedIntersitialTime = 0;
    void Update ()
    {

        if (isIntersitialEnabled)
        {
            elapsedIntersitialTime += Time.deltaTime;
        }

        // The timer is frozen only in PAUSE; other states such as INGAME_OPTIONS or RACE_FINISH
        // keep it running while InGameTimerEnabled is true.
        if (InGameTimerEnabled == true && GameNavigation.CurrentState != GAME_STATE.PAUSE)
        {
            CurrentTimerValue += Time.deltaTime*100;
            // The cast truncates toward zero, so 1234.7 becomes 1234.
            CurrentLapTime = (long) CurrentTimerValue;
        }

        // On Android, Unity reports the back button as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AdTapsy.CloseAd();
        }

    }

    //LOGIC////////////////////////////////////////////////////////////
    //EVENTS///////////////////////////////////////////////////////////
    public void PlayCoinTakenSound()
    {
        if (OnPlayCoinTakenSound != null)
        {
            OnPlayCoinTakenSound();
        }
    }

    public void PlayGongSound()
    {
        if (OnPlayStartEndGong != null)
        {
            OnPlayStartEndGong();
        }
    }

    public void PlayButtonClick()
    {
        if (OnPlayButtonClick != null)
        {
            OnPlayButtonClick();
        } 
    }

    public void CheckPointStartColliderFired()
    {

    }

    /// <summary>
    /// Setting IsLevelCompletted first runs OnLevelFinished while the timer values are still
    /// current, then the timer stops. The stored completion time is the raw lap time, without the
    /// cargo penalty.
    /// </summary>
    public void CheckPointFinishColliderFired()
    {
        IsLevelCompletted = true;
        InGameTimerEnabled = false;
        PlayerComplettedLevelTime = CurrentLapTime;

        mGameData.CurrentLevelData.LevelIsFinished = true;
    }

    /// <summary>
    /// Must run before a race starts. It zeroes the timers, the lap and the per-race counters, and
    /// clears the completed flag without scoring, since true-to-false does not call
    /// OnLevelFinished. It then loads the stored best time for the selected level.
    /// </summary>
    public void SetOrResetSelectedLevel()
    {
        InGameTimerEnabled = false;
        CurrentTimerValue = 0.00;
        CurrentLapNr = 1;
        PlayerComplettedLevelTime = 0L;
        CurrentLapTime = 0;
        CurrentFullLapTime = 0;

        IsLevelCompletted = false;
        PlayerCollectedCoinInGame = 0;
        PlayerLevelBonusCoinCount = 0;
        PlayerLostCargoCount = 0;

        IsNextLevelAvailable = false;

        PlayerCurLevelBestTime = mGameData.CurrentLevelData.BestLevelTime;
    }
    
    /// <summary>
    /// Checks exactly three cargo items on the Player object's GameMain and counts those whose
    /// distance exceeds 3.5 in absolute value.
    /// </summary>
    private int GetLostCargoCount()
    {
        int count = 0;
        GameMain gm = GameObject.Find("Player").GetComponent<GameMain>();
        if (gm != null)
        {

            for (int i = 0; i < 3; i++)
            {
                float distance = gm.GetCargoDistance(i);
                if (Math.Abs(distance) > 3.5f)
                {
                    count++;
                }
            }

        }

        return count;
    }

    //Invokes when player completes level
    private void OnLevelFinished()
    {
        //Calculate Lost Cargo penalty score
        PlayerLostCargoCount = GetLostCargoCount();

        //Get Final Time for this level with penalty seconds added to it
        CurrentFullLapTime = CurrentLapTime + (PlayerLostCargoCount*penaltyScore[PlayerBoughtTractorNum])*100;

        //Save Best Time
        if (PlayerCurLevelBestTime > CurrentFullLapTime || PlayerCurLevelBestTime <= 0)
        {
            // The best time is replaced when the new penalised time is lower or when no best
            // exists yet (zero or less). Example: a lap of 4520 with 2 lost cargo at penalty 3
            // gives 4520 + 2*3*100 = 5120 hundredths, which is stored if the old best was 5300 or
            // 0.
            mGameData.CurrentLevelData.BestLevelTime = CurrentFullLapTime;
            PlayerCurLevelBestTime = CurrentFullLapTime;
        }

        //Calculate Stars
        PlayerCurLevelStarCount = 0;
        // The bonus is rebuilt from zero on each finish, just like the star count above it.
        PlayerLevelBonusCoinCount = 0;

        // Thresholds are in hundredths, and the first one allows 500 extra, i.e. five seconds over
        // LevelTime[0]. Each threshold passed adds a star and overwrites the bonus with that
        // tier's coins, so the bonus is the amount of the last tier passed, not a sum. Example:
        // LevelTime {6000, 5000, 4000} with a time of 5200 passes only the first check (5200 <
        // 6500), giving 1 star and LevelTimeCoins[0]. A time of zero or less earns nothing.
        if (CurrentFullLapTime < (mGameData.CurrentLevelData.LevelTime[0] + 500) && CurrentFullLapTime > 0)
        {
            PlayerCurLevelStarCount++;
            PlayerLevelBonusCoinCount = mGameData.CurrentLevelData.LevelTimeCoins[0];
        }

        if (CurrentFullLapTime < (mGameData.CurrentLevelData.LevelTime[1]) && CurrentFullLapTime > 0)
        {
            PlayerCurLevelStarCount++;
            PlayerLevelBonusCoinCount = mGameData.CurrentLevelData.LevelTimeCoins[1];
        }

        if (CurrentFullLapTime < (mGameData.CurrentLevelData.LevelTime[2]) && CurrentFullLapTime > 0)
        {
            PlayerCurLevelStarCount++;
            PlayerLevelBonusCoinCount = mGameData.CurrentLevelData.LevelTimeCoins[2];
        }

        //Notify Race finish to initiate animations on gameUI screen
        if (OnRaceFinished != null)
        {
            // Listeners run before coins are added and the next level is unlocked, so they see the
            // new stars and bonus but the old PlayerCoins.
            OnRaceFinished();
        }

        //Add Earned coins to base
        PlayerCoins += (PlayerLevelBonusCoinCount + PlayerCollectedCoinInGame);

        // The level's saved star count only rises, never falls.
        if (CurLevelComplettedStarCount < PlayerCurLevelStarCount)
        {
            CurLevelComplettedStarCount = PlayerCurLevelStarCount;
        }

        //Unlock next level if possible
        if ((mGameData.CurrentLevelDataList.Count > (SelectedLevelNr + 1)) &&
            mGameData.CurrentLevelDataList[SelectedLevelNr + 1].IsLocked &&
            CurLevelComplettedStarCount > 1)
        {
            // Unlocking needs a next level in the list that is still locked, and at least two
            // stars on record for this level, counting the best result ever and not only this run.
            IsNextLevelAvailable = true;
            mGameData.CurrentLevelDataList[SelectedLevelNr + 1].IsLocked = false;
        }

        // This goes through the transition table, where only INGAME lists RACE_FINISH; from any
        // other state the call returns false, which is ignored here, and navigation stays where it
        // is.
        GameNavigation.SetGameState(GAME_STATE.RACE_FINISH);
    }

    #region IAP HANDLER

    /// <summary>
    /// Maps coin-pack commands 1 to 6 to the configured products at index 0 to 5 and starts a
    /// purchase. A pack with no configured product, or any other command id, does nothing. Coins
    /// are granted later in the purchase callback, not here.
    /// </summary>
    public void HandleCommand(int commandID, object[] args)
    {
        switch (commandID)
        {
            case (int)CONTROL_CMD_ID.COINPACK_1:
            {
                if (gameSettings.MonetaryAndroidItems.Count >= 1)
                {
                    var item = gameSettings.MonetaryAndroidItems[0];
                    
                    GoogleIAB.purchaseProduct(item.Key);
                }
            }
                break;
            case (int)CONTROL_CMD_ID.COINPACK_2:
            {
                if (gameSettings.MonetaryAndroidItems.Count >= 2)
                {
                    var item = gameSettings.MonetaryAndroidItems[1];
                    
                    GoogleIAB.purchaseProduct(item.Key);
                }
            }
                break;
            case (int)CONTROL_CMD_ID.COINPACK_3:
            {
                if (gameSettings.MonetaryAndroidItems.Count >= 3)
                {
                    var item = gameSettings.MonetaryAndroidItems[2];
                    
                    GoogleIAB.purchaseProduct(item.Key);
                }
            }
                break;
            case (int)CONTROL_CMD_ID.COINPACK_4:
            {
                if (gameSettings.MonetaryAndroidItems.Count >= 4)
                {
                    var item = gameSettings.MonetaryAndroidItems[3];
                    
                    GoogleIAB.purchaseProduct(item.Key);
                }
            }
                break;
            case (int)CONTROL_CMD_ID.COINPACK_5:
            {
                if (gameSettings.MonetaryAndroidItems.Count >= 5)
                {
                    var item = gameSettings.MonetaryAndroidItems[4];
                    GoogleIAB.purchaseProduct(item.Key);
                }
            }
                break;
            case (int)CONTROL_CMD_ID.COINPACK_6:
            {
                if (gameSettings.MonetaryAndroidItems.Count >= 6)
                {
                    var item = gameSettings.MonetaryAndroidItems[5];
                    GoogleIAB.purchaseProduct(item.Key);
                }
            }
                break;
        }
    }
    
    /// <summary>
    /// Takes the coins of the first product whose key matches; an unknown id, or an amount of zero
    /// or less, changes nothing and returns false. On success it adds to both the bought and the
    /// spendable totals, marks the player as paid and stops interstitials. It saves at once instead
    /// of waiting for pause or quit.
    /// </summary>
    private bool IAB_purchaseSucceededEvent (string productId)
    {
        Debug.Log("purchase: " + productId);

        int coins = -1;
        string userKey = String.Empty;
        foreach (var val in gameSettings.MonetaryAndroidItems)
        {
            if (val.Key.CompareTo(productId) == 0)
            {
                coins = val.Value;
                break;
            }
        }

        Debug.Log("purchaseSucceeded. Coins: " + coins);
        if (coins > 0)
        {
            Debug.Log("purchaseSucceeded. call tapjoy AwardTapPoints(" + coins + ")");
            mGameData.PlayerBoughtCoins += coins;
            PlayerCoins += coins;
            mGameData.IsPlayerPayedAtOnce = true;
            mGameData.SaveGameData();
            isIntersitialEnabled = false;
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Removes the product's coins from both totals with no lower bound, so the balance goes
    /// negative if those coins were already spent.
    /// </summary>
    private bool IAB_purchaseRefundEvent(string productId)
    {
        Debug.Log("purchase refund: " + productId);
        
        int coins = -1;
        string userKey = String.Empty;
        foreach (var val in gameSettings.MonetaryAndroidItems)
        {
            if (val.Key.CompareTo(productId) == 0)
            {
                coins = val.Value;
                break;
            }
        }

        if (coins > 0)
        {
            Debug.Log("purchase refund success. Coins: " + coins);
            mGameData.PlayerBoughtCoins -= coins;
            PlayerCoins -= coins;
            mGameData.IsPlayerPayedAtOnce = true;
            mGameData.SaveGameData();
            
            isIntersitialEnabled = false;
            return true;
        }

        Debug.Log("purchase refund failed. Coins: " + coins);
        return false;
    }

    #endregion

    #region AD HANDLER


    /// <summary>
    /// While true, both ShowInterstitial and ShowRewardedVideo do nothing, whatever the elapsed
    /// time.
    /// </summary>
    private bool isIntersitialBlocked = false;
    public void BlockIntersitial(bool isBlock)
    {
        isIntersitialBlocked = isBlock;
    }

    public bool IsIntersitialBlocked
    {
        get { return isIntersitialBlocked; }
    }

    /// <summary>
    /// Read by HandleCommand, the purchase callbacks and both ad methods.
    /// </summary>
    [SerializeField] public GameSettings gameSettings = null;

    /// <summary>
    /// Needs ads enabled and not blocked, strictly more than the configured seconds since the last
    /// ad, and an ad ready in the SDK. Only an ad that is shown resets the timer, so a not-ready ad
    /// is tried again on the next call. Example: with a 60-second minimum, calls at 40 and 60
    /// seconds do nothing and a call at 61 shows the ad.
    /// </summary>
    public void ShowInterstitial()
    {
        if (isIntersitialEnabled && !isIntersitialBlocked && elapsedIntersitialTime > gameSettings.AdTapsyMinElapsedTimeBetweenAdsInSeconds)
        {
            if (AdTapsy.IsInterstitialReadyToShow())
            {
                Debug.Log("Ad is ready to be shown");
                elapsedIntersitialTime = 0;
                AdTapsy.ShowInterstitial();
            }
            else
            {
                Debug.Log("Ad is not ready to be shown");
            }
        }
    }
    
    /// <summary>
    /// Shares the flags and the timer with interstitials, so a rewarded video also delays the next
    /// interstitial.
    /// </summary>
    public void ShowRewardedVideo()
    {
        if (isIntersitialEnabled && !isIntersitialBlocked && elapsedIntersitialTime > gameSettings.AdTapsyMinElapsedTimeBetweenAdsInSeconds)
        {
            if (AdTapsy.IsRewardedVideoReadyToShow())
            {
                Debug.Log("Ad is ready to be shown");
                elapsedIntersitialTime = 0;
                AdTapsy.ShowRewardedVideo();
            }
            else
            {
                Debug.Log("Ad is not ready to be shown");
            }
            
        }
    }
    #endregion
    
    public void InAppBillingSupportEent(bool support)
    {
    }

    /// <summary>
    /// The receipt argument is unused; the grant depends only on the product id.
    /// </summary>
    public bool InAppProductPurchase(string id, string recipe)
    {
        return IAB_purchaseSucceededEvent(id);
    }

    public bool InAppProductRefund(string id, string recipe)
    {
        return IAB_purchaseRefundEvent(id);
    }

    public void InAppQueryInventoryFailedEvent()
    {
    }

    public void InAppPurchaseFailedEvent()
    {
    }

    public void InAppProductCancelled()
    {
    }

    /// <summary>
    /// Purchases reported when billing starts are credited through the same path as new ones.
    /// </summary>
    public bool InInitAppProductPurchase(string id, string recipe)
    {
        return IAB_purchaseSucceededEvent(id);
    }

    public bool InInitAppProductRefund(string id, string recipe)
    {
        return IAB_purchaseRefundEvent(id);
    }

    /// <summary>
    /// Starts true; Awake recomputes it from the paid flag, and the purchase and refund callbacks
    /// set it false.
    /// </summary>
    private bool isIntersitialEnabled = true;

}
