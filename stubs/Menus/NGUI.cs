// Stand-in for NGUI, the second menu package (in-race HUD and results screen): only the members src/ calls.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UIInput : MonoBehaviour
{
	public string text = "";
}
