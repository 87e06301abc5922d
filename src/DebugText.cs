/*
 * Log writes to the DebugText object's GUIText, found once and cached; the text shows only in
 * debug builds.
 */
using UnityEngine;
using TALROVEX;

public class DebugText : MonoBehaviour {
	static GameObject _debugText;

	public static GameObject debugText() {
		if(_debugText == null) {
			_debugText = GameObject.Find("DebugText");
		}
		return _debugText;
	}

	public static void Log(string text) {
		debugText().guiText.text = text;
	}

	void Start() {
		guiText.enabled = Debug.isDebugBuild;
	}
}
