/*
 * Acts as a race start or finish trigger, chosen by this object's own tag, and reports the
 * player's crossing to GlobalMain with a gong; each checkpoint then disables its own collider so
 * it fires only once.
 */
using UnityEngine;

public class CheckPointBehaviour : MonoBehaviour {
	public GameObject globalObj;
	public GlobalMain gM;
	public GameObject mCheatGate;
	
	void Start() {
		globalObj = GameObject.Find("GlobalMain");
		if (globalObj) {
			gM = globalObj.GetComponent<GlobalMain>();
		}
		
		if(mCheatGate != null)
			mCheatGate.SetActive(true);
	}
	
	void OnEnable() {
		if(mCheatGate != null)
			mCheatGate.SetActive(true);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "PlayerObjects") {
			if (tag == "checkpoint_start") {
				GetComponent<Collider>().enabled = false;
				gM.InGameTimerEnabled = true;
				gM.CheckPointStartColliderFired();
				gM.PlayGongSound();
			}
			// Finishing also switches off the cheat gate, which Start and OnEnable turn back on.
			if (tag == "checkpoint_end") {
				if(mCheatGate != null) {
					mCheatGate.GetComponent<Collider>().enabled = false;
					mCheatGate.SetActive(false);
				}
				
				GetComponent<Collider>().enabled = false;
				gM.CheckPointFinishColliderFired();
				gM.PlayGongSound();
			}
		}
	}
}
