/*
 * Shows the application version in the Text component on this object, or logs a warning when there
 * is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVersionInfo : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Text version = GetComponent<Text> ();
		if(version != null)
		{
			version.text = string.Format ("{0}", Application.version);
		}
		else
		{
			Debug.LogWarning ("[UIVersionInfo] Text component not found!");
		}
	}
}
