using UnityEngine;

/// <summary>
/// Camera script for the camera modes other than CAMERA_MODE.LEFT: follows the target from behind
/// and above with damping, looking at it.
/// </summary>
public class CarSmoothFollow : MonoBehaviour
{
	public Transform target;

	public float distance = 10;
	public float height = 5;
	public float damping = 2.0f;

	void LateUpdate()
	{
		// Early out if we don't have a target
		if (!target)
			return;

		// The point distance meters behind the target and height meters above it
		Vector3 wantedPosition = target.position + target.rotation * new Vector3(0, height, -distance);

		transform.position = Vector3.Lerp(transform.position, wantedPosition, damping * Time.deltaTime);

		// Always look at the target
		transform.LookAt(target.position);
	}
}
