/*
 * Draws an immediate-mode GUI with two descriptive labels and a button that opens the
 * documentation site in the browser.
 */
using UnityEngine;

// This class just explains the iTween sample scenes.
public class SampleInfo : MonoBehaviour {
	
	void OnGUI(){
		GUILayout.Label("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		// The horizontal group puts the second label and the link button on one row, and each
		// BeginHorizontal needs its matching EndHorizontal.
		GUILayout.BeginHorizontal();
		GUILayout.Label("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		if(GUILayout.Button("http://itween.pixelplacement.com")){
			Application.OpenURL("http://itween.pixelplacement.com");
		}
		GUILayout.EndHorizontal();
	}
}
