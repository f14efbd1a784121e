/*
 * Passes the mouse button state through only while UICamera hovers no object; otherwise it reports
 * false.
 */
using UnityEngine;

public class InputManagetBehaviour : MonoBehaviour {
	public static bool GetMouseButton(int button)
	{
		if (UICamera.hoveredObject == null)
		{
			return Input.GetMouseButton(button);
		}

		if (UICamera.hoveredObject.layer == 20) 
			return false;

		return false;
	}
}
