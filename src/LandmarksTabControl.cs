/*
 * Shows a scrollable row of landmark buttons in a tab and keeps the selection in step with the
 * scene controller's current landmark. Each button's tooltip holds a landmark name. Picking a new
 * button makes that landmark visible and saves the choice.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LandmarksTabControl : TabControl {
	
	public GUIContent[] buttons;
	public GUIStyle buttonStyle;

	private SceneController sceneController;
	
	
	public int selectedInt;
	private GameObject _old_landmark;
	private Vector2 scrollPosition = new Vector2();

	void Start () {
		sceneController = GameObject.Find ("MainCamera").GetComponent<SceneController>();
	}

	public override void OnTabGUI () {
		ChangeSelectedButton();
		scrollPosition = GUI.BeginScrollView(size, scrollPosition, size);
		// Each cell is 212 wide and the grid has 100 columns, so up to 100 buttons sit in one row
		// of this width.
		float lw = 212f * buttons.Length;
		int newSelected = GUI.SelectionGrid(new Rect(0,0, lw, 212), selectedInt, buttons, 100, buttonStyle);
		if (selectedInt != newSelected)
		{
			selectedInt = newSelected;
			sceneController.SetVisibleLandmark (buttons[selectedInt].tooltip);
			sceneController.SaveVisibleLandmark();
		}
		GUI.EndScrollView();
	}

	void ChangeSelectedButton () {
		// Resyncs only when the landmark object changes, so a pick made here is not overwritten
		// every frame. No landmark, or no matching tooltip, leaves index 0.
		if (sceneController.landmark != _old_landmark)
		{
			_old_landmark = sceneController.landmark;
			selectedInt = 0;
			if (sceneController.landmark != null) {
				string landmarkName = sceneController.landmark.name;
				for (int i=0; i < buttons.Length; ++i)
				{
					if ( buttons[i].tooltip == landmarkName)
					{
						selectedInt = i;
						break;                              
					}
				}
			}
			
		}                
	}    	
}
