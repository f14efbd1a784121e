/*
 * A camera mode enum and a vehicle component that holds wheel transforms and colliders. On Start,
 * it moves the rigidbody's center of mass half a unit down, in local space.
 */
using UnityEngine;

public enum CAMERA_MODE {
	LEFT,
	TOP_BACK
};

public class UtProperties : MonoBehaviour {

	public Transform Wheel01;
	public Transform Wheel02;
	public Transform JoinPoint;
	public Transform mainTransform;
	public WheelCollider w1coll;
	public WheelCollider w2coll;
	
	public float m_wheelRotationAngle01;
	public float AntiRoll = 5000f;
	
	void Start () {
		Rigidbody body= GetComponent<Rigidbody>();
		
		// Set centroid bias to make some collisions less 'wild'
		body.centerOfMass = new  Vector3(0.0f,-0.5f,0.0f);
	}
	
	void Update () {
	}
}
