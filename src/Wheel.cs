/*
 * A serializable record for one wheel: its collider, its graphic, its drive and steer roles, and
 * its skid mark state.
 */
using UnityEngine;

[System.Serializable]
public class Wheel {
	public WheelCollider collider;
	public Transform colliderObject;
	public Transform wheelGraphic;
	public bool driveWheel;
	public bool steerWheel;
	public int lastSkidMark = -1;
	public WheelHit wheelHit;
}
