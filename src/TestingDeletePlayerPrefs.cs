using UnityEngine;

[System.Serializable]
public class TestingDeletePlayerPrefs : MonoBehaviour {
	// Use this for initialization
	public virtual void Start() {
		// Every saved setting is erased each time this object starts.
		PlayerPrefs.DeleteAll();
	}
}
