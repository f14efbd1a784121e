/*
 * Spins a propeller object about its local z axis by RotateSpeed degrees each frame, looking it up
 * by name in Awake when none is assigned.
 */
using UnityEngine;

public class WindirPropellerBehaviour : MonoBehaviour {
	public GameObject WindirPropeller;
	public bool IsRotationEnabled = true;
	public float RotateSpeed = 0.5f;
	public Vector3 RotateVector = new Vector3(0, 0, 1f);
	
	public void Awake() {
		if(WindirPropeller == null) {
			WindirPropeller = GameObject.Find("windpropeller_head");
		}
	}

	public void Update()
	{
		if (IsRotationEnabled){
			WindirPropeller.transform.Rotate(RotateVector, RotateSpeed, Space.Self);
		}
	}
}
