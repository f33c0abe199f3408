/*
 * Keeps this camera at a fixed offset on the Player-tagged object and copies that object's
 * rotation each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class internalCam : MonoBehaviour
{
    public Vector3 relativePosition;
    private Transform parentObj;

    public virtual void Start()
    {
        this.parentObj = GameObject.FindWithTag("Player").GetComponent<Transform>();
    }

    public virtual void Update()
    {
        transform.position = this.parentObj.TransformPoint(this.relativePosition);
        transform.eulerAngles = this.parentObj.eulerAngles;
        // Lerp clamps its input, so the field of view runs from 53 at rest or in reverse to 70 at
        // 25 units/s forward. A forward speed of 12.5 gives 61.5.
        transform.camera.fieldOfView = Mathf.Lerp(53, 70, this.parentObj.InverseTransformDirection(this.parentObj.rigidbody.velocity).z / 25f);
        transform.Rotate(-Vehicle.throttle * 5f, Vehicle.steer * 5f, -Vehicle.steer * 5f);
    }
}
