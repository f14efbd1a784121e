/*
 * Keeps the camera at a fixed offset from a target and plays game sounds when a GlobalMain object
 * raises its events. Start finds that object by name, subscribes four sound handlers and sets
 * volumes from its game data. OnDisable and OnEnable later remove and re-add the handlers;
 * OnEnable does nothing until Start has set gM. Update follows the pause state for the ambient
 * track, and LateUpdate places the camera.
 */
using AssemblyCSharp;
using UnityEngine;


public class CameraAttacher : MonoBehaviour
{
	public Transform target;
	public Vector3 newTarget;
	
	public float distance = 10;
	public float height = 8;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	
	public AudioSource ambientSound;
	public AudioSource coinTakenSound;
	public AudioSource raceEndSound;
	public AudioSource gongSound;
	public AudioSource buttonSound;
	private GlobalMain gM;
	
	void Start() {
		GameObject obj = GameObject.Find("GlobalMain");
		
		if(obj) {
			gM = obj.GetComponent<GlobalMain>();
			gM.OnPlayCoinTakenSound += new PlayCoinTakenSound(PlayCoinTakenSound);
			gM.OnRaceFinished += new RaceFinished(CurRaceFinished);
			gM.OnPlayStartEndGong += new PlayStartEndGong(PlayGongStartEnd);
			gM.OnPlayButtonClick += new PlayButtonClick(PlayCkickSound);
			
			SetSoundVolume();
		}
	}
	
	/// <summary>
	/// Music volume goes to the ambient track and the effects volume to the other four sources;
	/// Start applies them once, so call this again after those values change.
	/// </summary>
	public void SetSoundVolume() {
		if(gM != null) {
			ambientSound.volume = gM.mGameData.MusicValue;
			coinTakenSound.volume = gM.mGameData.SoundFxValue;
			raceEndSound.volume = gM.mGameData.SoundFxValue;
			gongSound.volume = gM.mGameData.SoundFxValue;
			buttonSound.volume = gM.mGameData.SoundFxValue;
		}
	}
	
	public void OnDisable() {
		if(gM != null) {
			gM.OnPlayCoinTakenSound -= new PlayCoinTakenSound(PlayCoinTakenSound);
			gM.OnRaceFinished -= new RaceFinished(CurRaceFinished);
			gM.OnPlayStartEndGong -= new PlayStartEndGong(PlayGongStartEnd);
			gM.OnPlayButtonClick -= new PlayButtonClick(PlayCkickSound);
		}
	}
	
	public void OnEnable() {
		if(gM != null) {
			gM.OnPlayCoinTakenSound += new PlayCoinTakenSound(PlayCoinTakenSound);
			gM.OnRaceFinished += new RaceFinished(CurRaceFinished);
			gM.OnPlayStartEndGong += new PlayStartEndGong(PlayGongStartEnd);
			gM.OnPlayButtonClick += new PlayButtonClick(PlayCkickSound);
		}
	}
	
	private void PlayCoinTakenSound()
	{
		coinTakenSound.Play();
	}
	
	private void CurRaceFinished()	{
		raceEndSound.Play ();
	}
	
	private void PlayGongStartEnd() {
		gongSound.Play();
	}
	
	private void PlayCkickSound() {
		buttonSound.Play();
	}
	
	/// <summary>
	/// Checked every frame: the ambient track is paused when the pause state is entered, and Play
	/// is called again as soon as any other state is current.
	/// </summary>
	private void Update() {
		if (GameNavigation.CurrentState == GAME_STATE.PAUSE && ambientSound.isPlaying)
		{
			this.ambientSound.Pause();
		}
		
		if (GameNavigation.CurrentState != GAME_STATE.PAUSE && !ambientSound.isPlaying)
		{
			this.ambientSound.Play();
		}
	}
 
	void LateUpdate() {
		// Early out if we don't have a target
		if (!target)
			return;

		// Calculate the current rotation angles
		float wantedHeight = target.position.y + height;

		float myYAngle = transform.eulerAngles.y;
		// Below, the height is eased toward the target's height plus height: each frame closes
		// heightDamping * deltaTime of the remaining gap, e.g. 2 * 0.02 s closes 4% of it.
		float myHeight = transform.position.y;
	 
		// Damp the height
		myHeight = Mathf.Lerp (myHeight, wantedHeight, heightDamping * Time.deltaTime);
	 
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (myYAngle, 0, 0);
	 
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		newTarget = target.position;
		transform.position = newTarget;
		// A rotation about the x axis leaves Vector3.left unchanged, so the camera always sits
		// distance units along world +x from the target; e.g. a target at (0,0,0) with distance 10
		// gives x = 10, z = 0.
		transform.position -= currentRotation * Vector3.left * distance;
	 
		// Set the height of the camera
		transform.position = new Vector3(transform.position.x, myHeight, transform.position.z);
	 
		// Always look at the target
		transform.LookAt (newTarget);
	}
}
