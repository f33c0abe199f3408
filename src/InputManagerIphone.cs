using UnityEngine;

[System.Serializable]
public class InputManagerIphone : MonoBehaviour {
	//	This is to avoid overriding user's keyboard input for steering and throttling
	//	with android accelerometer and buttons.
	static public float throttle;
	static public float steer;
	static public float camSteer;
	/// <summary>
	/// Buttons must set acc or braking every frame they are held; both are cleared after each read.
	/// </summary>
	static public bool acc;
	static public bool braking;
	
	private bool keyboardSteeringInputRightNow = false;
	private bool keyboardThrottlingInputRightNow = false;
	
	/// <summary>
	/// Order matters: the keyboard pass sets the flags that the touch and tilt passes check, so
	/// keyboard input wins in the same frame.
	/// </summary>
	public virtual void Update() {
		throttleAndSteerKeyboardVersion();
		throttleFunctionTouchButtonsVersion();
		steerFunctionAccelerometerVersion();
	}

	public virtual void throttleAndSteerKeyboardVersion() {
		if(acc==false && braking==false) {
			throttle = Input.GetAxis("Vertical");
			// Axis beyond ±0.3 counts as keyboard throttling and blocks the touch buttons from
			// overwriting throttle.
			if(Input.GetAxis("Vertical")<-0.3f || Input.GetAxis("Vertical")>0.3f)	keyboardThrottlingInputRightNow = true;
			else	keyboardThrottlingInputRightNow = false;
		}
		else	keyboardThrottlingInputRightNow = false;
		
		float keyboardSteerSens = 0.05f;
		// Velocity restarts at 0 on every call, so SmoothDamp carries no velocity from frame to
		// frame.
		float steerVelocity=0;
		
		if(Input.GetAxis("Horizontal")<-0.4f) {		//	Following if checks to see if Input Axis from keyboard (y axis) is pressed
			steer = Mathf.SmoothDamp(steer,-1,ref steerVelocity,keyboardSteerSens);
			keyboardSteeringInputRightNow = true;
		}
		else if(Input.GetAxis("Horizontal")>0.4f) {		//	Following if checks to see if Input Axis from keyboard (y axis) is pressed
			steer = Mathf.SmoothDamp(steer,1,ref steerVelocity,keyboardSteerSens);
			keyboardSteeringInputRightNow = true;
		}
		else {
			// Centering uses 0.05/1.3 ≈ 0.038 s, so releasing recenters a little faster than
			// turning.
			steer = Mathf.SmoothDamp(steer,0,ref steerVelocity,keyboardSteerSens/1.3f);
			keyboardSteeringInputRightNow = false;
		}
	}

	//	Smooth out the accelerometer values and map them to values the main car controll script
	//	can work with.
	public virtual void steerFunctionAccelerometerVersion() {
		if(keyboardSteeringInputRightNow==true)	return;
		float accelerometerY = Input.acceleration.y;
		float steerVelocity = 0;
		
		// Gives 0.45..0.55 as sensitivity goes 1..0; at 0.5 it is 0.5, so tilt ±0.5 maps to steer
		// ∓1.
		float accSens = Mathf.Lerp(1-scene_manager_script.sensitivity,0.5f,0.9f);
		if(accelerometerY<-0.05f || accelerometerY>0.05f) {
			steer = -(Mathf.Clamp(accelerometerY,-accSens,accSens))*(1/accSens);
		} else {
			steer = 0;
		}
		// camSteer only changes here, so it holds its last value while the keyboard steers.
		camSteer = Mathf.SmoothDamp(camSteer,steer,ref steerVelocity,4*Time.deltaTime);
	}
	
	public virtual void throttleFunctionTouchButtonsVersion() {
		if(keyboardThrottlingInputRightNow==true)	return;
		float smoothTime = 4;
		float throttleVelocity = 0;
		//	Smooth out the value of the buttons and map them to values the car controll script
		//	can work with (the buttons values are 0 or 1, and we need -1 to 1 for complete operation).
		if(braking ==  true) throttle = Mathf.SmoothDamp(throttle,-1,ref throttleVelocity,smoothTime*Time.deltaTime);
		else if(acc == true) throttle = Mathf.SmoothDamp(throttle,1,ref throttleVelocity,smoothTime*Time.deltaTime);
		else                 throttle = 0;
		acc = false;
		braking = false;
	}

}
