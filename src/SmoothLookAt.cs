using UnityEngine;

//	By attaching this script to the camera, we ensure that the camera
//	will always face the target regardless of its position.
[AddComponentMenu("Camera-Control/Smooth Look At")]
[System.Serializable]
public class SmoothLookAt : MonoBehaviour {
	public Transform target;
	public float damping = 6.0f;
	public bool smooth = true;
	
	public Vector3 ypos;
	
	public virtual void LateUpdate() {
		if(target) {
			if(smooth) {
				// ypos shifts the aim point off the target's origin.
				Quaternion rotation = Quaternion.LookRotation(target.position+ypos-transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation,rotation,Time.deltaTime*damping);
			}
			else {
				transform.LookAt(target.position+ypos);
			}
		}
	}
	
	public virtual void Start() {
		// Stops physics from turning a camera whose rotation this script sets.
		if(rigidbody) rigidbody.freezeRotation = true;
	}
}
