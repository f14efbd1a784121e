/*
 * Sets up the play scene from GlobalMain. It activates the bought tractor, points both camera
 * scripts at its target and enables one of them by camera mode. It then picks the level's cargo
 * and the matching trailer, attaches the trailer through the tractor's joint and shows only that
 * cargo. GetCargoDistance relies on the trailer and cargo container chosen here.
 */
using System.Collections.Generic;
using UnityEngine;
using AssemblyCSharp;

public class GameMain : MonoBehaviour
{
	public bool bGasPressed = false;
	public Transform[] CameraTargerTractorList;
	public GameObject[] TractorList;
	public GameObject TractorTrailer;
	public GameObject globalObj;
	public GlobalMain gM;
	public GameObject[] UtanfutoList;
	public GameObject[] CargoListUT01;
	public GameObject[] CargoListUT02;
	public Rigidbody[] UT_ConnectedBody;
	private GameObject curTractor;
	private GameObject activeTrailer = null;
	private GameObject activeCargoContainer = null;
	public int initW = 1024;
	public int initH = 768;
	public int ScWidth;
	public int ScHeight;
	public float aspect;
	public Vector2 CenterPoint;
	
	void Start()
	{
		activeTrailer = null;
		
		// Without a GlobalMain object, nothing is set up.
		globalObj = GameObject.Find("GlobalMain");
		if (globalObj)
		{
			gM = globalObj.GetComponent<GlobalMain>();
			InitGameToPlay();
		}
	}
	void InitGameToPlay()
	{
		//choose tractor to start
		curTractor = TractorList[0];
		// PlayerBoughtTractorNum indexes both TractorList and CameraTargerTractorList, so both
		// arrays share one order.
		if (gM.mGameData.PlayerBoughtTractorNum <= TractorList.Length)
		{
			curTractor = TractorList[gM.mGameData.PlayerBoughtTractorNum];
		}
		
		InitSelectedTractor(curTractor);
		
		//trnsform camera to target tractor
		CameraAttacher ca = (CameraAttacher)FindObjectOfType(typeof(CameraAttacher));
		ca.target = CameraTargerTractorList[gM.mGameData.PlayerBoughtTractorNum];
		CarSmoothFollow csf = (CarSmoothFollow)FindObjectOfType(typeof(CarSmoothFollow));
		csf.target = CameraTargerTractorList[gM.mGameData.PlayerBoughtTractorNum];
		if (gM.mCurrentPlayCameraMode == CAMERA_MODE.LEFT)
		{
			ca.enabled = true;
			csf.enabled = false;
		}
		else
		{
			ca.enabled = false;
			csf.enabled = true;
		}
	}
	
	void InitSelectedTractor(GameObject tractor)
	{
		tractor.SetActive(true);
		CharacterJoint conJoint = tractor.GetComponentInChildren<CharacterJoint>();
		// Each call advances the level's cargo rotation.
		int cargoNr = gM.mGameData.CurrentLevelData.GetTractorCargoNr();
		if (cargoNr > CargoListUT01.Length)
		{
			cargoNr = 0;
		}
		// The trailer type follows the chosen cargo; values above 1 fall back to trailer 0.
		int trailerNr = gM.mGameData.CurrentLevelData.TrailerData[cargoNr];
		if (trailerNr > 1)
		{
			trailerNr = 0;
		}
		UtanfutoList[trailerNr].SetActive(true);
		activeTrailer = UtanfutoList[trailerNr];
		conJoint.connectedBody = UT_ConnectedBody[trailerNr];
		//init cargo
		if (trailerNr == 0)
		{
			// Hides every cargo for this trailer type before showing the chosen one.
			foreach(GameObject go in CargoListUT01)
			{
				go.SetActive(false);
			}
			CargoListUT01[cargoNr].SetActive(true);
			
			activeCargoContainer = CargoListUT01[cargoNr];
		}
		else
		{
			foreach(GameObject go in CargoListUT02)
			{
				go.SetActive(false);
			}
			CargoListUT02[cargoNr].SetActive(true);
			
			activeCargoContainer = CargoListUT02[cargoNr];
		}
	}
	
	/// <summary>
	/// Returns the distance from the trailer to the cargoNr-th Transform tagged "cargo" under the
	/// active container, or 0 if there are fewer. InitSelectedTractor must have set the container
	/// first.
	/// </summary>
	public float GetCargoDistance(int cargoNr)
	{
		float dist = 0;
		Component[] comps = activeCargoContainer.GetComponentsInChildren(typeof(Transform));
		List<Component> cargos = new List<Component>();
		foreach (Component sc in comps)
		{
			if (sc.tag == "cargo")
			{
				cargos.Add(sc);
			}
		}
		if (cargoNr < cargos.Count)
		{
			dist = Vector3.Distance(activeTrailer.transform.position, 
				cargos[cargoNr].transform.position);
		}
		return dist;
	}
}
