/*
 * Drives the menu scene: it shows one NGUI panel per GameNavigation.CurrentState and runs the
 * options, credits, coin shop and level selector screens against the shared GlobalMain state
 * (coins, settings, selected level). Each button handler first asks GameNavigation.SetGameState
 * for the new screen and redraws only if the change was accepted. Listeners follow a fixed
 * pairing: entering options or the level selector attaches them, and the back action detaches
 * them. The back action also saves when any option changed. Level items are built once, from
 * GlobalMain's normal and reverse level lists. Their list positions match SelectedLevelNr, which
 * drives centering, unlocking, the play and unlock buttons, and the async scene load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using AssemblyCSharp;

public class MainMenu : MonoBehaviour
{	
	// Reference to the globalMain.
	public GlobalMain gM;
	/// <summary>
	/// Overwritten in Awake when an object named "GameSettings" exists; it supplies the Facebook
	/// and more-games URLs.
	/// </summary>
	public GameSettings gS;
		
	// Reference to the NGUI menus.
	public GameObject nguiMainMenu;
	public GameObject nguiOptionsMenu;
	public GameObject nguiCreditsMenu;
	public GameObject nguiTrackSelectionMenu;
	public GameObject nguiCoinShopMenu;
	public GameObject nguiMessagePanel;
	public GameObject nguiLoadingPanel;
	
	// Reference the UI elements on the GUI which correspond to the options.
	// A collection of UIWidgets.
	public UISlider nguiSoundFxSlider;
	public UISlider nguiMusicSlider;
	public UISlider nguiTiltSlider;
	public UIToggle nguiToggleHQTerrain;
	public UIToggle nguiToggleTiltSteering;
	
	public GameObject nguiTiltSteeringContainer;
	public UICenterOnChild NormalMapCenterOnChield;
	public UICenterOnChild ReverseMapCenterOnScreen;
	public UIPanel NormalMapListPanel;
	public UIPanel ReverseMapListPanel;
	
	
	/// <summary>
	/// Set only when an options handler finds a widget value that differs from GlobalMain; it is
	/// cleared on entering options and on leaving them, and it decides whether leaving options
	/// saves the game data.
	/// </summary>
	private bool bIsSettingsChanged = false;
	
	// Reference the UIGrid from which the level list will derive its items.
	public UIGrid nguiNormalTrackListGrid;
	public UIGrid nguiReverseTrackListGrid;
	
	//Reference the prefab from which instantiate the actual level selection items
	public GameObject TrackLevelItemPrefab;
	
	public UIToggle nguiToggleReverseSelector;
	public GameObject nguiUnlockAllSmallButton;
	
	/// <summary>
	/// Items sit in level order, so list index, TrackItemBehaviour.LevelNumber and
	/// gM.SelectedLevelNr all line up. An empty list means the grid has not been built yet.
	/// </summary>
	List<GameObject> levelNormalSelectionItemList = new List<GameObject>();
	List<GameObject> levelReverseSelectionItemList = new List<GameObject>();
	
	public GameObject PlayLevelButton;
	public GameObject UnlockLevelButton;
	public GameObject UnlockAllLevelButton;
	
	public UILabel PlayUnlockInfoLabel;
	public UILabel[] PlayerCoinsLabelList;
	public UILabel MessagesPanelLabel;
	
	public UILabel LoadintTrackLabel;
	
	/// <summary>
	/// Debounce flag for the Escape key: it is set on the first press and cleared only once no key
	/// is held, so one press triggers one back action.
	/// </summary>
	bool mMenuPressed = false;

	// Use this for initialization
	void Awake()
	{
		// Find the globalMain object.
		GameObject gMObject = GameObject.Find("GlobalMain");
		
		// If it exists.
		if(gMObject)
		{
			// Set gM.
			gM = gMObject.GetComponent<GlobalMain>();
			// Coin changes raised by GlobalMain refresh every coin label; OnDestroy removes this
			// subscription, which works because delegates compare equal by target and method.
			gM.OnPlayerCoinsChanged += new Action(OnPlayerCoinsChanged);
		}
		
		// Find the gameSettings object.
		GameObject gSObject = GameObject.Find("GameSettings");
		
		// If it exists.
		if(gSObject)
			gS = gSObject.GetComponent<GameSettings>();
	
		//Set Audio volume when the scene is loading
		setSoundValue();
		// Volumes are applied as soon as the scene loads, before the options screen is ever
		// opened.
		setSoundFxValue();
	
		// Show the correct menu.
		UpdateGUILayout();
		
		// When the scene opens straight into the level selector, the selector is rebuilt. If a
		// next level is available, the selection moves one item forward and is re-centered. For
		// example, a stored SelectedLevelNr of 2 becomes 3, and the fourth track item is centered.
		if(GameNavigation.CurrentState == GAME_STATE.LEVEL_SELECTOR)
		{
			InitializeLevelSelectionUI();
			
			if(gM.IsNextLevelAvailable)
			{
				gM.SelectedLevelNr++;
				PositionToActualLevelItem();
			}
		}
	}
	
	/// <summary>
	/// The selector is built only when the state change is accepted, so a refused transition leaves
	/// the current screen untouched.
	/// </summary>
	public void OnPlayButtonClick()
	{
		if(GameNavigation.SetGameState(GAME_STATE.LEVEL_SELECTOR))
		{
			InitializeLevelSelectionUI();
		}
	}
	
	/// <summary>
	/// Order matters here. The layout call activates the selector panel first. The grids are built
	/// on first entry and afterwards only get their star counts refreshed. Listeners are attached
	/// before the toggle handler runs, because attaching pushes gM.IsReverseTrackSelected into the
	/// toggle. The handler then reads that value back and shows the matching list. Centering and
	/// the button state come last, once the lists exist.
	/// </summary>
	private void InitializeLevelSelectionUI()
	{
		UpdateGUILayout();
			
		// The lists are created with the object and never reassigned, so Count decides build
		// versus refresh.
		if(levelNormalSelectionItemList != null && levelNormalSelectionItemList.Count <= 0)
			BuildLevelSelectionGridList();
		else
			UpdateNormalLevelSelectionGridList();
		
		
		if(levelReverseSelectionItemList != null && levelReverseSelectionItemList.Count <= 0)
			BuildReverseLevelSelectionGridList();
		else
			UpdateReverseLevelSelectionGridList();
				
		AttachLevelSelectorEventListener();
		OnReverseLevelToggleChange();
		
		PositionToActualLevelItem();
		
		UpdatePlayUnlockButtonsState();
	}
	
	public void OnPlayerCoinsChanged()
	{
		UpdatePlayerCoinsUI();
	}
	
	public void OnDestroy()
	{
		if(gM != null)
		{
			gM.OnPlayerCoinsChanged -= new Action(OnPlayerCoinsChanged);
		}
	}
	
	/// <summary>
	/// The flag is reset before the widgets are filled from GlobalMain. Each option handler
	/// compares the widget with GlobalMain before marking a change, so filling the widgets alone
	/// never triggers a save.
	/// </summary>
	public void OnOptionsButtonClick()
	{
		if(GameNavigation.SetGameState(GAME_STATE.OPTIONS))
		{
			bIsSettingsChanged = false;
			UpdateGUILayout();
			
			AttachOptionsEventListener();
		}	
	}
	
	public void OnCreditsButtonClick()
	{ 
		if(GameNavigation.SetGameState(GAME_STATE.CREDITS))
		{
			UpdateGUILayout();
		}
	}
	
	public void OnFacebookButtonClick()
	{
		// Uses gS, which holds the inspector value unless Awake found a GameSettings object.
		Application.OpenURL(gS.AndroidFacebookURL);	
	}
	
	public void OnCoinshopButtonClick()
	{
		if(GameNavigation.SetGameState(GAME_STATE.COINSHOP))
		{
			UpdateGUILayout();
		}
	}
	
	public void OnMoreGamesButtonClick()
	{
		Application.OpenURL(gS.AndroidMoreGamesURL);	
	}

	/// <summary>
	/// The coin shop returns to GameNavigation.LastState and detaches nothing, so level selector
	/// listeners stay attached across a visit to the shop. Options and the level selector detach
	/// their listeners and go to GameNavigation.PervState; options first saves if any setting
	/// changed. The layout is redrawn only when the state change succeeds.
	/// </summary>
	public void OnBackButtonCLick()
	{
		if(GameNavigation.CurrentState == GAME_STATE.COINSHOP)
		{
			if(GameNavigation.SetGameState(GameNavigation.LastState))
				UpdateGUILayout();
		}
		else
		{
			if(GameNavigation.CurrentState == GAME_STATE.OPTIONS)
			{
				DetachOptionsEventListener();
				if(bIsSettingsChanged)
				{	
					gM.mGameData.SaveGameData();
				}
	
				bIsSettingsChanged = false;
			}
			
			if(GameNavigation.CurrentState == GAME_STATE.LEVEL_SELECTOR)
			{
				DettachLevelSelectorEventListener();
			}
			
			if(GameNavigation.SetGameState(GameNavigation.PervState))
			    UpdateGUILayout();	
		}
	}
	
	//Coin shop
	
	public void  OnClick_CoinshopCoin01()
	{
		// Each coin pack button forwards its enum value as an int command id with a null argument;
		// GlobalMain handles the purchase.
		gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_1, null);
	}
	
	public void  OnClick_CoinshopCoin02()
	{
		gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_2, null);
	}
	
	public void  OnClick_CoinshopCoin03()
	{
		gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_3, null);
	}
	
	public void  OnClick_CoinshopCoin04()
	{
		gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_4, null);
	}
	
	public void  OnClick_CoinshopCoin05()
	{
		gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_5, null);
	}
	
	public void  OnClick_CoinshopCoin06()
	{
		gM.HandleCommand((int)CONTROL_CMD_ID.COINPACK_6, null);
	}

	//OPTIONS EVENTS
	public void OnToggleHQChange()
	{
		if(null != nguiToggleHQTerrain)
		{
			// Runs only on a real change; setting the toggle from GlobalMain in
			// AttachOptionsEventListener therefore marks nothing as changed.
			if(nguiToggleHQTerrain.value != gM.bHqTerrain)
			{
				gM.bHqTerrain = nguiToggleHQTerrain.value;
				bIsSettingsChanged = true;

				if(!gM.bHqTerrain)
				{
					// Index 0 and index 3 are positions in the project's quality level list, and
					// passing true also applies the expensive changes.
					QualitySettings.SetQualityLevel(0, true);
				}
				else
				{
					QualitySettings.SetQualityLevel(3, true);
				}
			}
		}
	}
	
	public void OnToggleSteeringChange()
	{
		if(null != nguiToggleTiltSteering)
		{
			if(nguiToggleTiltSteering.value != gM.bUseTiltSteering)
			{
				gM.bUseTiltSteering = nguiToggleTiltSteering.value;
				bIsSettingsChanged = true;
					
				if(nguiTiltSteeringContainer != null)
				{
					//Tilt button on gui ingame are just useful when the tilt steering is activated.
					nguiTiltSteeringContainer.SetActive(gM.bUseTiltSteering);
				}
			}
		}
	}
	
	public void OnMusicVolumeChange()
	{
		if(null != nguiMusicSlider)
		{
			if(nguiMusicSlider.value != gM.MusicValue)
			{
				gM.MusicValue = nguiMusicSlider.value;
				bIsSettingsChanged = true;
				// The new music volume is pushed to the MainMusic source at once, not only saved.
				setSoundValue();
			}
		}
	}
	
	public void OnSoundFxVolumeChange()
	{
		if(null != nguiSoundFxSlider)
		{
			if(nguiSoundFxSlider.value != gM.SoundFxValue)
			{
				gM.SoundFxValue = nguiSoundFxSlider.value;
				bIsSettingsChanged = true;
				// Applies the new effects volume to the button sound and to NGUI's UI sounds at
				// once.
				setSoundFxValue();
			}
		}
	}
	
	public void OnTiltSensitivityChange()
	{
		if(null != nguiTiltSlider)
		{
			if(nguiTiltSlider.value != gM.TiltSensitivity)
			{
				// Only stored in GlobalMain; nothing in this class applies the sensitivity.
				gM.TiltSensitivity = nguiTiltSlider.value;
				bIsSettingsChanged = true;
			}
		}	
	}
	
	//Event - select reverse level
	public void OnReverseLevelToggleChange()
	{
		gM.IsReverseTrackSelected = nguiToggleReverseSelector.value;
		NormalMapListPanel.gameObject.SetActive(!gM.IsReverseTrackSelected);
		ReverseMapListPanel.gameObject.SetActive(gM.IsReverseTrackSelected);
		nguiUnlockAllSmallButton.SetActive(!gM.IsReverseTrackSelected);
		nguiUnlockAllSmallButton.SetActive(!gM.IsNormalMapsLastLevelUnlocked);
		
		PositionToActualLevelItem();
		UpdatePlayUnlockButtonsState();
	}
	
	//Event - Normal map selection
	public void OnNormalMapScrollCenterFinished()
	{
		foreach (GameObject item in levelNormalSelectionItemList)
		{
			TrackItemBehaviour tIB = item.GetComponent<TrackItemBehaviour>();
			
			if(tIB != null)
			{
				if(item == NormalMapCenterOnChield.centeredObject)
				{
					tIB.SelectTrackItem(true);
					gM.SelectedLevelNr = tIB.LevelNumber;
				}
				else
				{
					tIB.SelectTrackItem(false);
				}
			}
		}
		
		UpdatePlayUnlockButtonsState();
	}
	
	//Event - Reverse map selection
	public void OnReverseMapScrollCenterFinished()
	{
		foreach (GameObject item in levelReverseSelectionItemList)
		{
			TrackItemBehaviour tIB = item.GetComponent<TrackItemBehaviour>();
			
			if(tIB != null)
			{
				if(item == ReverseMapCenterOnScreen.centeredObject)
				{
					tIB.SelectTrackItem(true);
					gM.SelectedLevelNr = tIB.LevelNumber;
				}
				else
				{
					tIB.SelectTrackItem(false);
				}
			}
		}
		
		UpdatePlayUnlockButtonsState();
	}
	
	public void OnUnlockAllMap()
	{
		// The price is formatted into the localized text; calling Update on the label refreshes it
		// at once, before the panel is shown.
		MessagesPanelLabel.text = string.Format(Localization.Localize("UNLOCK_ALL_TEXT"), gM.UnlockAllPrice);
		MessagesPanelLabel.Update();
		nguiMessagePanel.SetActive(true);
	}
	
	//Event - unlock all maps
	public void OnUnlockAllMap_YES()
	{
		nguiMessagePanel.SetActive(false);
		
		int UnlockPrice = gM.UnlockAllPrice;
		
		if(gM.PlayerCoins < UnlockPrice)
		{
			GameNavigation.SetGameState(GAME_STATE.COINSHOP);	
		}
		else
		{
			gM.PlayerCoins -= UnlockPrice;
			gM.IsAllMapUnlocked = true;
			
			gM.PlayerBoughtTractorNum = 2;
			UnlockAllMaps();
			UpdatePlayUnlockButtonsState();
					
			gM.mGameData.SaveGameData();
		}
		
		UpdateGUILayout();
	}
	
	public void OnUnlockAllMap_NO()
	{
		nguiMessagePanel.SetActive(false);	
	}
	
	//Event - unlock selected map
	
	public void OnUnlockSelectedMap()
	{
		if(gM.PlayerCoins >= gM.SelectedLevelData.UnlockPrice)
		{
			gM.PlayerCoins -= gM.SelectedLevelData.UnlockPrice;
			gM.SelectedLevelData.IsLocked = false;
			
			if(gM.IsReverseTrackSelected)
			{
				TrackItemBehaviour tIB = ReverseMapCenterOnScreen.centeredObject.GetComponent<TrackItemBehaviour>();
				
				if(tIB != null)
				{
					tIB.IsLocked(false);
				}
			}
			else
			{
				TrackItemBehaviour tIB = NormalMapCenterOnChield.centeredObject.GetComponent<TrackItemBehaviour>();
				
				if(tIB != null)
				{
					tIB.IsLocked(false);
				}
			}
			
			UpdatePlayerCoinsUI();
			UpdatePlayUnlockButtonsState();
		
			gM.mGameData.SaveGameData();
		}
		else
		{
			GameNavigation.SetGameState(GAME_STATE.COINSHOP);
			UpdateGUILayout();
		}
	}
	
	/// <summary>
	/// The loading panel and label are shown before GlobalMain prepares the selected level, and
	/// only then is that level's scene loaded asynchronously by its LevelName.
	/// </summary>
	public void OnPlaySelectedMap()
	{
		UpdateGUILayoutForLoading();

		gM.SetOrResetSelectedLevel();
		Application.LoadLevelAsync(gM.SelectedLevelData.LevelName);
	}
	
	/// <summary>
	/// Refreshes the panels and coin labels when the app resumes; nothing is done on pause.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(!pauseStatus)
		{
			UpdateGUILayout();	
			UpdatePlayerCoinsUI();
		}
	}
	
	/// <summary>
	/// Normal tracks can be unlocked one at a time, so a locked one shows the single-level unlock
	/// button with its own price. Reverse tracks offer only the unlock-all button at
	/// gM.UnlockAllPrice. In both cases the play button shows exactly when the level is unlocked,
	/// and the label then shows the best time in three two-digit fields.
	/// </summary>
	private void UpdatePlayUnlockButtonsState()
	{
		if(gM.IsReverseTrackSelected)
		{
			int UnlockPrice =  gM.UnlockAllPrice;
			
			PlayLevelButton.SetActive(!gM.SelectedLevelData.IsLocked);
			UnlockLevelButton.SetActive(false);
			UnlockAllLevelButton.SetActive(gM.SelectedLevelData.IsLocked);
			
			if(gM.SelectedLevelData.IsLocked)
			{
				PlayUnlockInfoLabel.text = string.Format(Localization.Localize("PRICE_FORMAT_TEXT"), UnlockPrice);
			}
			else
			{
				PlayUnlockInfoLabel.text = LevelData.GetTimeString("{0:00}:{1:00}:{2:00}", gM.SelectedLevelData.BestLevelTime);
			}
		}
		else
		{	
			int UnlockPrice =  gM.SelectedLevelData.UnlockPrice;
		
			PlayLevelButton.SetActive(!gM.SelectedLevelData.IsLocked);
			UnlockLevelButton.SetActive(gM.SelectedLevelData.IsLocked);
			UnlockAllLevelButton.SetActive(false);
			
			if(gM.SelectedLevelData.IsLocked)
			{
				PlayUnlockInfoLabel.text = string.Format(Localization.Localize("PRICE_FORMAT_TEXT"), UnlockPrice);
			}
			else
			{
				PlayUnlockInfoLabel.text = LevelData.GetTimeString("{0:00}:{1:00}:{2:00}", gM.SelectedLevelData.BestLevelTime);
			}
		}
	}
	
	/// <summary>
	/// Refresh path for a grid that is already built: only star counts are copied back, read from
	/// MapsLevelData at each item's LevelNumber; lock state is left as is.
	/// </summary>
	private void UpdateNormalLevelSelectionGridList()
	{
		foreach (GameObject item in levelNormalSelectionItemList)
		{
			TrackItemBehaviour tIB = item.GetComponent<TrackItemBehaviour>();
			
			if(tIB != null)
			{
				tIB.LevelStars = gM.mGameData.MapsLevelData[tIB.LevelNumber].LevelComplettedStars;
			}
		}
	}
	
	private void UpdateReverseLevelSelectionGridList()
	{
		foreach (GameObject item in levelReverseSelectionItemList)
		{
			TrackItemBehaviour tIB = item.GetComponent<TrackItemBehaviour>();
			
			if(tIB != null)
			{
				tIB.LevelStars = gM.mGameData.MapsReverseLevelData[tIB.LevelNumber].LevelComplettedStars;
			}
		}
	}
	
	/// <summary>
	/// Creates one child of the grid per LevelData, in data order. Index 0 yields the name
	/// "01_level_item", the localized track number 1 and LevelNumber 0. Each item's own selection
	/// event is wired to start the level directly.
	/// </summary>
	private void BuildLevelSelectionGridList()
	{ 
		int nIndex = 0;
		
		foreach (LevelData MapData in gM.mGameData.MapsLevelData)
		{
			GameObject goItem = NGUITools.AddChild(nguiNormalTrackListGrid.gameObject, TrackLevelItemPrefab);
			goItem.name = string.Format("{0:00}_level_item", nIndex + 1);
			
			TrackItemBehaviour  levelItemBehaviour = goItem.GetComponent<TrackItemBehaviour>();
			
			if(levelItemBehaviour != null)
			{
				levelItemBehaviour.IsLocked(MapData.IsLocked);
				levelItemBehaviour.IsReverse(false);
				levelItemBehaviour.LevelLabelText = string.Format(Localization.Localize("TRACK_TEXT"), nIndex + 1);
				levelItemBehaviour.LevelName = MapData.LevelName;
				levelItemBehaviour.OnLevelSelected += HandleOnLevelSelected;
				
				levelItemBehaviour.SetLevelItemImage(MapData.LevelImage);
				levelItemBehaviour.SelectTrackItem(false);
				levelItemBehaviour.LevelStars = MapData.LevelComplettedStars;
				levelItemBehaviour.LevelNumber = nIndex;
			}
			
			levelNormalSelectionItemList.Add(goItem);
			nIndex++;
		}
	}
	
	/// <summary>
	/// Same build as the normal grid, but for MapsReverseLevelData, with items marked as reverse
	/// and placed under the reverse grid.
	/// </summary>
	private void BuildReverseLevelSelectionGridList()
	{ 
		int nIndex = 0;
		
		foreach (LevelData MapData in gM.mGameData.MapsReverseLevelData)
		{
			GameObject goItem = NGUITools.AddChild(nguiReverseTrackListGrid.gameObject, TrackLevelItemPrefab);
			goItem.name = string.Format("{0:00}_level_item", nIndex + 1);
			
			TrackItemBehaviour  levelItemBehaviour = goItem.GetComponent<TrackItemBehaviour>();
			
			if(levelItemBehaviour != null)
			{
				levelItemBehaviour.IsLocked(MapData.IsLocked);
				levelItemBehaviour.IsReverse(true);
				levelItemBehaviour.LevelLabelText = string.Format(Localization.Localize("TRACK_TEXT"), nIndex + 1);
				
				levelItemBehaviour.LevelName = MapData.LevelName;
				levelItemBehaviour.OnLevelSelected += HandleOnLevelSelected;
				
				levelItemBehaviour.SetLevelItemImage(MapData.LevelImage);
				levelItemBehaviour.SelectTrackItem(false);
				levelItemBehaviour.LevelStars = MapData.LevelComplettedStars;
				levelItemBehaviour.LevelNumber = nIndex;
			}
			
			levelReverseSelectionItemList.Add(goItem);
			nIndex++;
		}
	}
	
	/// <summary>
	/// A negative SelectedLevelNr means there is nothing to center. Otherwise the visible list is
	/// indexed directly by that number. Any exception, such as an index past the last built item,
	/// is logged rather than thrown, so the menu keeps running.
	/// </summary>
	private void PositionToActualLevelItem()
	{
		try
		{ 
			if(gM.SelectedLevelNr < 0)
			{
				return;
			}
			
			if(!gM.IsReverseTrackSelected && NormalMapCenterOnChield != null)
			{
				NormalMapCenterOnChield.CenterOn(levelNormalSelectionItemList[gM.SelectedLevelNr].transform);
			}
			
			if(gM.IsReverseTrackSelected && ReverseMapCenterOnScreen != null)
			{
				ReverseMapCenterOnScreen.CenterOn(levelReverseSelectionItemList[gM.SelectedLevelNr].transform);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

    /// <summary>
    /// Raised by a track item itself, so selecting an item loads the current selection at once.
    /// </summary>
    void HandleOnLevelSelected()
	{
		OnPlaySelectedMap();
	}
	
	
	// Sound value methods
	
	public void setSoundValue()
	{
		// Find the main music object.
		GameObject gMusicObject  = GameObject.Find("MainMusic");
				
		// Looks the object up by name on each call and does nothing when it or GlobalMain is
		// missing, as can happen during Awake.
		if(gMusicObject && gM != null)
		{
			gMusicObject.audio.volume = gM.MusicValue;
		}
	}
	
	public void setSoundFxValue()
	{
		GameObject gMusicFxObject  = GameObject.Find("ButtonSound");
		
		if(gMusicFxObject && gM != null)
		{
			gMusicFxObject.audio.volume = gM.SoundFxValue;
			
			// Also sets the volume NGUI uses for its own UI click sounds, so both follow the same
			// slider.
			NGUITools.soundVolume = gM.SoundFxValue;
		}
	}
	
	//Event attaching/dettaching
	
	private void AttachLevelSelectorEventListener()
	{
		if(null != nguiToggleReverseSelector)
		{
		        nguiToggleReverseSelector.value = gM.IsReverseTrackSelected;
			        EventDelegate.Set(nguiToggleReverseSelector.onChange, OnReverseLevelToggleChange);
		}
		
		if(NormalMapCenterOnChield != null)
		{
			NormalMapCenterOnChield.onFinished += OnNormalMapScrollCenterFinished;
		}
		
		if(ReverseMapCenterOnScreen != null)
		{
			ReverseMapCenterOnScreen.onFinished += OnReverseMapScrollCenterFinished;
		}
		
		nguiUnlockAllSmallButton.SetActive(!gM.IsReverseTrackSelected);
	}
	
	private void DettachLevelSelectorEventListener()
	{
		if(null != nguiToggleReverseSelector)
		{
			EventDelegate.Remove(nguiToggleReverseSelector.onChange, OnReverseLevelToggleChange);
		}
		
		if(NormalMapCenterOnChield != null)
		{
			NormalMapCenterOnChield.onFinished -= OnNormalMapScrollCenterFinished;
		}
		
		if(ReverseMapCenterOnScreen != null)
		{
			ReverseMapCenterOnScreen.onFinished -= OnReverseMapScrollCenterFinished;
		}	
	}
	
	/// <summary>
	/// Each widget is loaded with the current GlobalMain value before its handler is set. The
	/// handlers ignore values equal to GlobalMain's, so this initial fill leaves bIsSettingsChanged
	/// false.
	/// </summary>
	private void AttachOptionsEventListener()
	{
		if(null != nguiToggleHQTerrain)
		{
			nguiToggleHQTerrain.value = gM.bHqTerrain;
			EventDelegate.Set(nguiToggleHQTerrain.onChange, OnToggleHQChange);
		}
		
		if(null != nguiToggleTiltSteering)
		{
			nguiToggleTiltSteering.value = gM.bUseTiltSteering;
			EventDelegate.Set(nguiToggleTiltSteering.onChange, OnToggleSteeringChange);
		}
		
		if(null != nguiMusicSlider)
		{
			nguiMusicSlider.value = gM.MusicValue;
			EventDelegate.Set(nguiMusicSlider.onChange, OnMusicVolumeChange);
		}
		
		if(null != nguiSoundFxSlider)
		{
			nguiSoundFxSlider.value = gM.SoundFxValue;
			EventDelegate.Set(nguiSoundFxSlider.onChange,OnSoundFxVolumeChange);
		}
		
		if(null != nguiTiltSlider)
		{
			nguiTiltSlider.value = gM.TiltSensitivity;
			EventDelegate.Set(nguiTiltSlider.onChange,OnTiltSensitivityChange);
		}
		
		if(nguiTiltSteeringContainer != null)
		{
			nguiTiltSteeringContainer.SetActive(gM.bUseTiltSteering);	
		}
	}
	
	/// <summary>
	/// Mirrors AttachOptionsEventListener; it is called from the back action before leaving the
	/// options screen.
	/// </summary>
	private void DetachOptionsEventListener()
	{
		if(null != nguiToggleHQTerrain)
		{
			EventDelegate.Remove(nguiToggleHQTerrain.onChange, OnToggleHQChange);
		}
		
		if(null != nguiToggleTiltSteering)
		{
			EventDelegate.Remove(nguiToggleTiltSteering.onChange, OnToggleSteeringChange);
		}
			
		if(null != nguiMusicSlider)
		{	
			EventDelegate.Remove(nguiMusicSlider.onChange, OnMusicVolumeChange);
		}
			
		if(null != nguiSoundFxSlider)
		{
			EventDelegate.Remove(nguiSoundFxSlider.onChange, OnSoundFxVolumeChange);
		}
			
		if(null != nguiTiltSlider)
		{
			EventDelegate.Remove(nguiTiltSlider.onChange, OnTiltSensitivityChange);
		}
	}
	
	/// <summary>
	/// At most one of the five panels is active, chosen by the current state; in other states, such
	/// as NONE or INGAME, all five are hidden. Coin labels are refreshed on every redraw.
	/// </summary>
	private void UpdateGUILayout()
	{
		nguiMainMenu.SetActive(GameNavigation.CurrentState == GAME_STATE.MAINMENU);
		nguiOptionsMenu.SetActive(GameNavigation.CurrentState == GAME_STATE.OPTIONS);
		nguiCreditsMenu.SetActive(GameNavigation.CurrentState == GAME_STATE.CREDITS);
		nguiTrackSelectionMenu.SetActive(GameNavigation.CurrentState == GAME_STATE.LEVEL_SELECTOR);
		nguiCoinShopMenu.SetActive(GameNavigation.CurrentState  == GAME_STATE.COINSHOP);
		nguiUnlockAllSmallButton.SetActive(!gM.IsNormalMapsLastLevelUnlocked);
		
		UpdatePlayerCoinsUI();
	}
	
	/// <summary>
	/// Hides every menu panel and shows the loading panel. The label shows the one-based track
	/// number; for example, SelectedLevelNr 4 displays 5.
	/// </summary>
	private void UpdateGUILayoutForLoading()
	{
		nguiMainMenu.SetActive(false);
		nguiOptionsMenu.SetActive(false);
		nguiCreditsMenu.SetActive(false);
		nguiTrackSelectionMenu.SetActive(false);
		nguiCoinShopMenu.SetActive(false);
		nguiLoadingPanel.SetActive(true);
		
		LoadintTrackLabel.text = string.Format(Localization.Localize("LOADING_TEXT"), (gM.SelectedLevelNr + 1)); 
		LoadintTrackLabel.Update();
	}
	
	private void UpdatePlayerCoinsUI()
	{
		// For example, 1234567 becomes "1,234,567" (the group separator follows the current
		// culture), and 0 becomes "0", thanks to the final 0 in the format.
		string lCoinsText = string.Format("{0:###,###,##0}", gM.PlayerCoins);
		
		foreach (var item in PlayerCoinsLabelList)
		{
			item.text = lCoinsText;
			item.Update();
		}
	}
	
	/// <summary>
	/// The saved data is unlocked first; then every item in both grids drops its lock icon. The
	/// grids may be empty if they were never built.
	/// </summary>
	private void UnlockAllMaps()
	{
		gM.mGameData.UnlockAllMaps();
		
		foreach (GameObject item in levelReverseSelectionItemList.Concat(levelNormalSelectionItemList))
		{
			TrackItemBehaviour tIB = item.GetComponent<TrackItemBehaviour>();
			
			if(tIB != null)
			{
				tIB.IsLocked(false);
			}
		}
	}
	
	#region Back Button
	
	/// <summary>
	/// OnGUI can run several times per frame, and GetKeyDown stays true for the whole frame;
	/// mMenuPressed keeps one press from causing several back actions.
	/// </summary>
	private void OnGUI()
	{
		HandleDeviceEvent();
	}
	
	private void HandleDeviceEvent()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !mMenuPressed)
		{
			mMenuPressed = true;
			
			// Escape is ignored during gameplay states. On the main menu it quits the application;
			// on any other menu screen it acts like the back button.
			if(mMenuPressed && !GameNavigation.IsInGameMode())
			{
				if(GameNavigation.CurrentState == GAME_STATE.MAINMENU)
				{
					Application.Quit();
				}
				else
				{
					OnBackButtonCLick();
				}
			}
		}
		
		// The flag is released only once no key at all is held, ready for the next press.
		if(!Input.anyKey)
		{
			mMenuPressed = false;
		}
	}
	

	#endregion
}
