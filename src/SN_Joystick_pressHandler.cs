/*
 * Each frame a held finger on the touch pad becomes a message.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SN_Joystick_pressHandler : MonoBehaviour {
	public SN_JoystickNGUIVersion touchPad;
	public GameObject eventReceiver;
	public string functionName = "OnHover";

	public virtual void Update() {  
		if (touchPad.IsFingerDown() && eventReceiver != null) {
			// No error is raised if the receiver lacks the method.
			eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
