/*
 * Runs in LateUpdate, after the target has moved for the frame, to place the camera behind the
 * object tagged "Player". The camera's yaw and height ease toward the target's own, the camera
 * aims at a point offset by ypos, and it rolls with InputManagerIphone.camSteer.
 */
using UnityEngine;

//	It is important for the SmoothFollow script to be attached to the camera
[AddComponentMenu("Camera-Control/Smooth Follow")]
[System.Serializable]
public class SmoothFollow : MonoBehaviour {

	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	
	public Vector3 ypos;

	private float wantedRotationAngle;
	private float currentHeight;
	private float currentRotationAngle;
	private float wantedHeight;
	private Quaternion currentRotation;
	
	
	
	public virtual void Start() {
		target = GameObject.FindWithTag("Player").GetComponent<Transform>();
	}

	public virtual void LateUpdate() {
	    if (target == null)	        return;
		wantedRotationAngle = target.eulerAngles.y;
		wantedHeight = target.position.y + height;

		currentRotationAngle = transform.eulerAngles.y;
		currentHeight = transform.position.y;
		
		// Each frame closes a fixed share of the gap rather than snapping: with rotationDamping 3
		// at 50 frames per second, 3 * 0.02 = 0.06, so 6% of the remaining angle.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle,wantedRotationAngle,rotationDamping*Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight,wantedHeight,heightDamping*Time.deltaTime);
		currentRotation = Quaternion.Euler(0,currentRotationAngle,0);
		
		transform.position = target.position;
		transform.position -= currentRotation*Vector3.forward*distance;
		Vector3 position = transform.position;
		position.y = currentHeight;
		transform.position = position;
		
		transform.LookAt(target.position+ypos);
		// With camSteer near ±1, this rolls the camera up to about 10 degrees against the
		// steering.
		transform.Rotate(0,0,-InputManagerIphone.camSteer*10);
		//	Added in here to dynamically change FOV based on car's speed.
		camera.fieldOfView = Mathf.Lerp(53,70,(target.InverseTransformDirection(target.rigidbody.velocity).z/25));
	}
}
