/*
 * Drives one track entry in a level list: it toggles the lock, reverse-logo, star and icon images
 * and dims its label when not selected. A click raises OnLevelSelected only when the item is both
 * unlocked and selected.
 */
using UnityEngine;

public class TrackItemBehaviour : MonoBehaviour {	
	public GameObject[] TrackLevelImages;
	public GameObject[] TrackLevelStarImages;
	public UILabel TrackLevelLabel;

	public GameObject ReverseLogoImage;
	public GameObject LockImage;
	
	public UIDragScrollView dragScrollViewScript;
	
	private bool 	_isReverse = false;
	private bool 	_isLocked = true;
	private bool 	_isSelected = false;
	
	public int     LevelNumber = 0;
	private int    LevelStarCount = 0;
	
	public string  LevelName;
	
	#region Properties
	public string LevelLabelText{
		get { return TrackLevelLabel.text; }
		set {
			TrackLevelLabel.text = value;
			TrackLevelLabel.Update();
		}
	}
	#endregion Properties

	/// <summary>
	/// Shows the defaults, locked and not reversed, until IsLocked and IsReverse are called.
	/// </summary>
	void Awake() {
		LockImage.SetActive(_isLocked);
		ReverseLogoImage.SetActive(_isReverse);
	}
	
	void OnClick() {
		if(OnLevelSelected != null && !_isLocked && _isSelected) {
			OnLevelSelected();
		}
	}
	
	public void IsLocked(bool locked) {
		_isLocked= locked;
		LockImage.SetActive(_isLocked);
	}
	
	public void IsReverse(bool reverse) {
		_isReverse = reverse;
		ReverseLogoImage.SetActive(_isReverse);
	}

	/// <summary>
	/// Only the star image at the index equal to the count is shown, e.g. 2 shows image 2. A count
	/// outside 0-3 hides all four, and fewer than four images leave the display untouched.
	/// </summary>
	public int LevelStars {
		get { return LevelStarCount;}
		set {
			LevelStarCount = value;
			if(TrackLevelStarImages != null && TrackLevelStarImages.Length >= 4) {
				TrackLevelStarImages[0].SetActive(LevelStarCount == 0);
				TrackLevelStarImages[1].SetActive(LevelStarCount == 1);
				TrackLevelStarImages[2].SetActive(LevelStarCount == 2);
				TrackLevelStarImages[3].SetActive(LevelStarCount == 3);
			}
		}
	}
	
	/// <summary>
	/// Matches by GameObject name; with no match, every icon is hidden.
	/// </summary>
	public void SetLevelItemImage(string iconName) {
		foreach (GameObject icon in TrackLevelImages) {
			icon.SetActive(icon.name == iconName);
		}
	}

	public void SelectTrackItem(bool select) {
		_isSelected = select;
		TrackLevelLabel.alpha = select ? 1.0f : 0.2f;
	}
	
	public delegate void LevelSelected();
	public event LevelSelected OnLevelSelected;
}
