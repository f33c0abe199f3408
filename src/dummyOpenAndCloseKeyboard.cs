/*
 * Opens the touch-screen keyboard once and hides it at once, hiding it again in Start if it
 * exists.
 */
using UnityEngine;

public class dummyOpenAndCloseKeyboard : MonoBehaviour
{
	private TouchScreenKeyboard keyboard;

	public void Awake () 
	{	
		keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
		keyboard.active = false;
	}

	public void Start () 
	{	
		if(keyboard!=null)
			keyboard.active = false;
	}
}
