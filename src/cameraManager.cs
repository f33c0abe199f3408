/*
 * Switches the camera between SmoothFollow and internalCam when gui_script.camExt changes,
 * starting on the external camera.
 */
using UnityEngine;

public class cameraManager : MonoBehaviour
{
	private bool externalCam = true;

	public void Start()
	{
		externalCam = true;
		GetComponent<SmoothFollow>().enabled = true;
		GetComponent<internalCam>().enabled = false;
	}

	public void Update()
	{
		// Comparing with the cached flag means the components are toggled only on a change, not
		// every frame.
		if(externalCam != gui_script.camExt)
		{
			externalCam = gui_script.camExt;
			if(externalCam) 
			{
				GetComponent<SmoothFollow>().enabled = true;
				GetComponent<internalCam>().enabled = false;
			}
			else 
			{
				GetComponent<SmoothFollow>().enabled = false;
				GetComponent<internalCam>().enabled = true;
			}
		}
	}
}
