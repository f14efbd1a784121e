/*
 * Drives a four-wheel physics vehicle from keyboard axes, on-screen button messages or device
 * tilt. On each Update, usePeadals merges the button flags and sets the throttle (speedButtons),
 * the steering (steerButtons) and the rear brake torque. Update then derives EngineRPM from the
 * rear wheels and the gear ratio, shifts gears, cuts throttle past the rpm limits, and applies
 * motor torque and a front steer angle of up to 25 degrees. Pause and resume save and restore the
 * rigidbody's velocities. Restart arms a brake hold that Update releases once the body stops.
 */
using UnityEngine;

public class CarControll : MonoBehaviour {
	public WheelCollider FrontLeftWheel;
	public WheelCollider FrontRightWheel;
	public WheelCollider BackLeftWheel;
	public WheelCollider BackRightWheel;
	public float EngineTorque =  200;
	public float[] GearRatio;
	/// <summary>
	/// Index into GearRatio.
	/// </summary>
	public int CurrentGear = 0;
	public float EngineRPM = 0f;
	public float MaxEngineRPM = 1750;
	public float MinEngineRPM = 200;
	/// <summary>
	/// Reverse rpm limit; it is negative because EngineRPM goes below zero when rolling backwards.
	/// </summary>
	public float BackMaxEngineRPM = -500;
	public float brakeTorque =  200;
	
	private bool bGasPressed = false;
	private bool bBrakePressed = false;
	private bool bSteerLeft = false;
	private bool bSteerRight = false;

	/// <summary>
	/// Set by the On...Pressed handlers and kept until a button reports false; usePeadals ORs them
	/// into the per-frame flags above.
	/// </summary>
	private bool bUIGasPressed = false;
	private bool bUIBrakePressed = false;
	private bool bUISteerLeft = false;
	private bool bUISteerRight = false;
	
	/// <summary>
	/// Set by Restart; while true, Update applies full brake and no motor torque.
	/// </summary>
	private bool bBreak = false;
	/// <summary>
	/// Throttle from -1 to 1; negative values drive backwards.
	/// </summary>
	public float speedButtons = 0.0f;
	/// <summary>
	/// Steering from -1 to 1, multiplied by 25 to give the front wheels' steer angle.
	/// </summary>
	public float steerButtons = 0.0f;
	
	private Vector3 mLastAccelerationEvent = Vector3.zero;

	public float speed = 0.0f;
	
	public GameObject MessageReceiver;
	
	private bool bPause = false;
	
	public bool CameramoveUp = false;
	
	private Vector3 saveVelocity;
	private Vector3 saveAngularVelocity;
	
	private GameMain gMain;
	private GameObject lastCloseObject;
	
	public GameObject MassCenter; //car Mass Center
	
	public AudioSource engineSound;
	
	private GlobalMain gM;
	
	/// <summary>
	/// Requires an object named Player with a GameMain component; usePeadals and HandleGyroscope
	/// read the GlobalMain found here.
	/// </summary>
	void Start () {
		MessageReceiver = GameObject.Find("Player");
		gMain = GameObject.Find("Player").GetComponent<GameMain>();
		
		GameObject globalObj = GameObject.Find("GlobalMain");
		if (globalObj)
		{
			gM = globalObj.GetComponent<GlobalMain>();
		}
		SetSoundVolume();
	}
	
	public void SetSoundVolume()
	{
		if (gM != null)
		{
			engineSound.volume = gM.mGameData.SoundFxValue;
		}
	}
	
	/// <summary>
	/// Clears the gear and velocities and arms the bBreak hold, so the vehicle stays braked until
	/// Update sees it at rest.
	/// </summary>
	public void Restart()
	{
		CurrentGear = 0;
		bBreak = true;
		CameramoveUp = false;
		Rigidbody body = GetComponent<Rigidbody>();
		body.isKinematic = false;
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.WakeUp();
	}
	
	void usePeadals()
	{	
		// Because the UI flags are ORed in every frame, a held on-screen button acts like a held
		// key; HandleGyroscope sets the same per-frame flags.
		bGasPressed |= bUIGasPressed;
		bBrakePressed |= bUIBrakePressed;
		bSteerLeft |= bUISteerLeft;
		bSteerRight |= bUISteerRight;

		if (gM.bUseTiltSteering == false)
		{
			// A nonzero keyboard axis overrides button steering; otherwise each held button moves
			// steering by 0.1 per frame, clamped to ±1.
			if (Input.GetAxis("Horizontal") != 0) 
			{
				steerButtons = Input.GetAxis("Horizontal");
			}
			else
			{
				if (bSteerRight) 
				{
					steerButtons += 0.1f;
					if (steerButtons > 1.0f)
					{
						steerButtons = 1.0f;
					}
				}
				if (bSteerLeft)
				{
					steerButtons -= 0.1f;
					if (steerButtons < -1.0f)
					{
						steerButtons = -1.0f;
					}
				}
			}
			// With nothing held, steering returns 0.1 per frame toward centre and snaps to 0
			// within 0.1: 0.25 goes to 0.15, then 0.05, which snaps to 0.
			if (!bSteerLeft && !bSteerRight && steerButtons != 0.0f && Input.GetAxis("Horizontal") == 0)
			{
				if (steerButtons > 0.0f)
				{
					steerButtons -= 0.1f;
				}
				if (steerButtons < 0.0f)
				{
					steerButtons += 0.1f;
				}

				if (Mathf.Abs(steerButtons) <= 0.1)
				{
					steerButtons = 0.0f;
				}
			}
		}
		else
		{
			HandleGyroscope();
		}
		
		
		// Without button throttle or brake, the vertical axis is the throttle. Rear brakes engage
		// when the input opposes the sign of the rpm, hold at 60 when the input is 0, and release
		// otherwise.
		if (!bBrakePressed && !bGasPressed)
		{
			speedButtons = Input.GetAxis("Vertical");
			if (speedButtons > 0.0f)
			{
				gMain.bGasPressed = true;
			}
			else
			{
				gMain.bGasPressed = false;
			}
			
			if ((EngineRPM < 0) && (speedButtons > 0.0f))
			{
				BackLeftWheel.brakeTorque = brakeTorque;	
				BackRightWheel.brakeTorque = brakeTorque;
			}
			else if ((EngineRPM > 0) && (speedButtons < 0.0f))
			{
				BackLeftWheel.brakeTorque = brakeTorque;	
				BackRightWheel.brakeTorque = brakeTorque;
			}
			else if (speedButtons == 0.0f)
			{
				BackLeftWheel.brakeTorque = 60;
				BackRightWheel.brakeTorque = 60;
			}
			else
			{
				BackLeftWheel.brakeTorque = 0;
				BackRightWheel.brakeTorque = 0;
			}
		}
		else
		{
			// Buttons ramp the throttle by 0.1 per frame toward ±1. Gas brakes while rolling
			// backwards and brake brakes while rolling forwards, so the vehicle stops before it
			// reverses.
			if (bGasPressed) 
			{
				speedButtons += 0.1f;
				
				if (speedButtons > 1.0f)
				{
					speedButtons = 1.0f;
				}
				
				if (EngineRPM < 0)
				{
					BackLeftWheel.brakeTorque = brakeTorque;	
					BackRightWheel.brakeTorque = brakeTorque;
				}
				else
				{
					BackLeftWheel.brakeTorque = 0;
					BackRightWheel.brakeTorque = 0;
				}
			}
			if (bBrakePressed)
			{
				speedButtons -= 0.1f;
				
				if (speedButtons < -1.0f)
				{
					speedButtons = -1.0f;
				}
				
				if (EngineRPM > 0)
				{
					BackLeftWheel.brakeTorque = brakeTorque;	
					BackRightWheel.brakeTorque = brakeTorque;
				}
				else
				{
					BackLeftWheel.brakeTorque = 0;
					BackRightWheel.brakeTorque = 0;
				}
			}
		}
		// Cleared here, so keys, tilt or UI flags must raise them again next frame.
		bGasPressed = false;
		bBrakePressed = false;
		bSteerLeft = false;
		bSteerRight = false;
	}

	public float GetCurrSpeed(){
		return speed;
	}
	
	void CalculateSpeed()
	{
		float backWheelRPM = (BackLeftWheel.rpm + BackRightWheel.rpm) / 2;
		// The factor 2 * 3.6 * 60 / 1000 turns rpm divided by radius into the value shown as speed.
		float rpmPerRadius = backWheelRPM / BackLeftWheel.radius;
		// Example: 100 rpm on a 0.5 radius gives 200 * 2 * 3.6 * 60 / 1000 = 86.4.
		speed = rpmPerRadius * 2 * 3.6f * 60 / 1000;
	}

	private void OnPauseGame()
	{
		// Unity's overloaded equality makes this true for a destroyed component, so the handler
		// then does nothing.
		if (this == null)
			return;
		// Velocities are stored before the body goes kinematic so that OnResumeGame can restore
		// the motion.
		Rigidbody body = GetComponent<Rigidbody>();
		saveVelocity = body.velocity;
		saveAngularVelocity = body.angularVelocity;
		body.isKinematic = true;
		bPause = true;
	}
	
	private void OnResumeGame()
	{
		if (this == null)
			return;
		bPause = false;
		Rigidbody body = GetComponent<Rigidbody>();
		body.isKinematic = false;
		body.velocity = saveVelocity;
		body.angularVelocity = saveAngularVelocity;
		body.WakeUp();
	}
	
	/// <summary>
	/// Zeros the motion and clamps the rear brakes without setting bBreak; the next Update
	/// recomputes motor torque from speedButtons.
	/// </summary>
	public void StopTractor()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		BackLeftWheel.motorTorque = 0;
		BackRightWheel.motorTorque = 0;
		BackLeftWheel.brakeTorque = 900000;
		BackRightWheel.brakeTorque = 900000;
	}

	void Update()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		
		if (gMain != null)
		{
			if (gMain.gM != null)
			{
				// Once the level is complete, the vehicle brakes while rpm is positive; otherwise
				// rpm is held at 0.
				if (gMain.gM.IsLevelCompletted == true)
				{
					if (EngineRPM > 0)
					{
						bBrakePressed = true;
					}
					else
					{
						EngineRPM = 0;
					}
				}
			}
		}
		if (body.centerOfMass != MassCenter.transform.localPosition)
		{
			body.centerOfMass = MassCenter.transform.localPosition;
		}
		
		// While paused, the engine sound pauses and no input or torque is applied.
		if (bPause == true)
		{
			if (engineSound.isPlaying == true)
			{
				engineSound.Pause();
			}
			return;
		}
		else
		{
			if (engineSound.isPlaying == false)
			{
				engineSound.Play();
			}
		}
		
		usePeadals();
		

		
		// The Restart hold ends once the speed truncates to 0, that is, below 1.
		if ((int)body.velocity.magnitude == 0 && bBreak == true)
		{
			bBreak = false;
			BackLeftWheel.brakeTorque = 0.0f;
			BackRightWheel.brakeTorque = 0.0f;
		}


		// The rear wheel average scaled by the current ratio; negative when rolling backwards.
		EngineRPM = (BackLeftWheel.rpm + BackRightWheel.rpm) / 2f * GearRatio[CurrentGear];
		
		ShiftGears();
		
		// Rev limiter: no throttle above MaxEngineRPM or below BackMaxEngineRPM.
		if (EngineRPM > MaxEngineRPM)
		{
			speedButtons = 0.0f;
		}
		if (EngineRPM < BackMaxEngineRPM)
		{
			speedButtons = 0.0f;
		}
		
		AudioSource audio = GetComponent<AudioSource>();
		// Pitch runs from 1 at rest up to a cap of 2: 875 rpm of 1750 gives 1.5.
		audio.pitch = Mathf.Abs(EngineRPM / MaxEngineRPM) + 1;
		if (audio.pitch > 2)
		{
			audio.pitch = 2;
		}
		
		if (bBreak == false)
		{
			// Torque is divided by the gear ratio: 200 / 2 * 0.5 = 50 at half throttle with a
			// ratio of 2.
			BackLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * speedButtons;
			BackRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * speedButtons;
		}
		else
		{
			BackLeftWheel.motorTorque = 0;
			BackRightWheel.motorTorque = 0;
			BackLeftWheel.brakeTorque = 900000;
			BackRightWheel.brakeTorque = 900000;
		}
		
		FrontLeftWheel.steerAngle = 25 * steerButtons;
		FrontRightWheel.steerAngle = 25 * steerButtons;
	}

	/// <summary>
	/// Shifts only when rpm leaves the Min to Max band. Above the band it takes the first gear
	/// index whose rpm would be under the maximum; below it, the last index whose rpm would exceed
	/// the minimum. With no match the gear stays, as at rest, where every ratio gives 0.
	/// </summary>
	public void ShiftGears()
	{
		if (EngineRPM >= MaxEngineRPM)
		{
			int AppropriateGear = CurrentGear;
			for (int i = 0; i < GearRatio.Length; i++)
			{
				if ((BackLeftWheel.rpm + BackRightWheel.rpm) / 2f * GearRatio[i] < MaxEngineRPM)
				{
					AppropriateGear = i;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
		if (EngineRPM <= MinEngineRPM)
		{
			int AppropriateGear = CurrentGear;
			for (int i = GearRatio.Length-1; i >= 0; i--)
			{
				if ((BackLeftWheel.rpm + BackRightWheel.rpm) / 2f * GearRatio[i] > MinEngineRPM)
				{
					AppropriateGear = i;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
	}

	/// <summary>
	/// On-screen button handlers; each flag stays as given until the next call.
	/// </summary>
	void OnGasPressed(bool pressed)
	{
		bUIGasPressed = pressed;
	}
	void OnBrakePressed(bool pressed)
	{
		bUIBrakePressed = pressed;
	}
	void OnTurnLeftPressed(bool pressed)
	{
		bUISteerLeft = pressed;
	}
	void OnTurnRightPressed(bool pressed)
	{
		bUISteerRight = pressed;
	}
	private void HandleGyroscope()
	{
		// Keeps the last reading when no new event arrived this frame.
		if (Input.accelerationEvents.Length > 0)
		{
			mLastAccelerationEvent = Input.accelerationEvents[0].acceleration;
		}
		
		if (bPause == false)
		{
			// Tilt sideways becomes steering, scaled by sensitivity times 5 and held to -1..1; a
			// reading within ±0.01 counts as level and centres the wheel.
			float fAccelerationLeftRight = -mLastAccelerationEvent.x * (gM.TiltSensitivity * 5);
			if (fAccelerationLeftRight < -0.01f || fAccelerationLeftRight > 0.01f)
			{
				// Sets a steer flag so usePeadals treats tilt like a held button. For example, x =
				// -0.2 at sensitivity 0.5 gives 0.5, the left flag and steerButtons -0.5.
				if (fAccelerationLeftRight > 0f)
				{
					bSteerLeft = true;
				}
				else
				{
					bSteerRight = true;
				}
				steerButtons = Mathf.Clamp(-fAccelerationLeftRight, -1.0f, 1.0f);
			}
			else
			{
				steerButtons = 0;
			}	
		}
	}
}
