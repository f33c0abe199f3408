/*
 * Tilts this object about its Z axis to follow the device's tilt, smoothing the movement.
 */
using UnityEngine;

[System.Serializable]
public class guiTruck : MonoBehaviour
{
	private float steer;
	private float smoothsteer;
	private float smoothTime = 4;
	private float yVelocity;
	
	public void Update () {
		
		float v = Input.acceleration.y;
		// Ignores tilt within ±0.05; beyond it, 0.2 gives -2 degrees, limited to ±4.
		if (v < -0.05f || v > 0.05f) 
			steer = - Mathf.Clamp(v,-0.4f,0.4f) * 10;
		else 
			steer = 0;
		
		smoothsteer = Mathf.SmoothDamp(smoothsteer,steer, ref yVelocity, smoothTime * Time.deltaTime);

			transform.eulerAngles = new Vector3(transform.eulerAngles.x , transform.eulerAngles.y , smoothsteer);

	}
}
