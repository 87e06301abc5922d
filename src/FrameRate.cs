/*
 * Caps the frame rate at 50 and shows a smoothed FPS count in debug builds.
 */
using UnityEngine;

public class FrameRate : MonoBehaviour {

	void Awake()
	{
		Application.targetFrameRate = 50;
		guiText.enabled = Debug.isDebugBuild;
	}
	void Update()
	{
		int fps = (int)(1.0f / Time.smoothDeltaTime);
		guiText.text = "FPS: " + fps;
	}
}
