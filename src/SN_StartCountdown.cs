/*
 * Steps through a 3, 2, 1, Go countdown: each MoveForward call turns the camera on and shows the
 * next label alone; reset hides all and rewinds.
 */
using UnityEngine;

[System.Serializable]
public class SN_StartCountdown : MonoBehaviour {
	public Camera myCam;
	public GameObject labelGO_3;
	public GameObject labelGO_2;
	public GameObject labelGO_1;
	public GameObject labelGO_Go;
	private int index = 0;
	
	
	public virtual void Start () {
		// reset everything just in case
		reset();
	}
	
	/// <summary>
	/// Start calls this, so the countdown begins hidden at index zero.
	/// </summary>
	public virtual void reset(){
		myCam.enabled = false;
		labelGO_3.active = false;
		labelGO_2.active = false;
		labelGO_1.active = false;
		labelGO_Go.active = false;
		
		index = 0;
	}
	
	public virtual void MoveForward() {
		myCam.enabled = true;
		
		if(index == 0){
			labelGO_3.active = true;
			labelGO_2.active = false;
			labelGO_1.active = false;
			labelGO_Go.active = false;
		}
		else if(index == 1){
			labelGO_3.active = false;
			labelGO_2.active = true;
			labelGO_1.active = false;
			labelGO_Go.active = false;
		}
		else if(index == 2){
			labelGO_3.active = false;
			labelGO_2.active = false;
			labelGO_1.active = true;
			labelGO_Go.active = false;
		}
		else if(index == 3){
			labelGO_3.active = false;
			labelGO_2.active = false;
			labelGO_1.active = false;
			labelGO_Go.active = true;
		}
		else{
			labelGO_3.active = false;
			labelGO_2.active = false;
			labelGO_1.active = false;
			labelGO_Go.active = false;
		}
		
		// Counted after showing, so call one shows 3.
		index ++ ;
	}
}
