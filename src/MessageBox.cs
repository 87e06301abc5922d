/*
 * Draws boxes with immediate-mode GUI that fade and slide in and out, driven by a visible flag and
 * a visibility value that the caller owns. ShowBox shows a titled message with a row of preset
 * buttons and returns the id of the clicked button. SearchingBox shows a progress box whose title
 * cancels a location lookup. Both must be called on every OnGUI pass, and both keep drawing while
 * visibility fades out after visible turns false.
 */
using UnityEngine;


public class MessageBox {
	public enum Button { None, Ok, Cancel, Repeat, Later, Shop };
	public enum Buttons { None, Ok, CancelRepeat, LaterShop, GPSSettingsRepeat};

	/// <summary>
	/// The tooltip of each button is the id that ShowBox returns.
	/// </summary>
	static GUIContent gcOk					= new	GUIContent("Ok", "ok");
	static GUIContent gcCancel				= new	GUIContent("Cancel", "cancel");
	static GUIContent gcRepeat				= new	GUIContent("Repeat", "repeat");
	static GUIContent gcLocationSettings	= new	GUIContent("GPS Settings", "gpssettings");
	
	static GUIContent gcLater				= new	GUIContent("Later", "later");
	static GUIContent gcMarket				= new	GUIContent("Market", "market");
	
	static GUIContent[] baOk				= new	GUIContent[] {gcOk};
	static GUIContent[] baCancelRepeat		= new	GUIContent[] {gcCancel, gcRepeat };
	static GUIContent[] baLaterMarket		= new	GUIContent[] {gcLater, gcMarket };
	static GUIContent[] baGPSSettingsRepeat	= new GUIContent[] {gcLocationSettings, gcRepeat };

	public static string ShowBox(
		Rect		position, 
		ref bool 	visible,
		ref float 	visibility,
		GUIContent 	title,
	    GUIStyle   	iconStyle,
		GUIStyle	titleStyle,
		GUIStyle	tooltipStyle,
		GUIStyle	boxStyle,
		GUIStyle	buttonStyle,
		MessageBox.Buttons buttons	= Buttons.Ok
		)
	{
		string ret					= string.Empty;
		
		if (visible || visibility > 0) {

			// Eases toward the target in larger steps when far from shown, about 6.6 per second at
			// visibility 0.
			visibility 				= Mathf.MoveTowards(
				visibility, 
				visible? 1.0f: 0.0f, 
				Time.deltaTime * 6.0f * (1.0f - visibility + 0.1f)
			);
			
			Color originalColor = GUI.color;
			// Fades the whole box, alpha included, with visibility.
			GUI.color = new Color(visibility, visibility, visibility, visibility);
			
			// Scale the group with the position on the Y so it slides up and down on hide or show.
			Rect ownPosition 		= new Rect(
				0, -position.height  * (1.0f  - visibility), 
				position.width, position.height 
			);

			// Leaves the bottom 96 units for buttons. For height 300 at full visibility, content
			// spans 0..204 and the buttons sit at 206 with height 94.
			Rect contentPositionWithoutButtons 	= new Rect(
				0, ownPosition.y, 
				position.width, position.height - 96 
			);
			
			GUI.BeginGroup(position);

			// Title text, icon and tooltip share one rect, and their styles place them.
			GUI.Label(contentPositionWithoutButtons, title.text, titleStyle);
			GUI.Label(contentPositionWithoutButtons, title.image, iconStyle);
			GUI.Label(contentPositionWithoutButtons, title.tooltip, tooltipStyle);

			Rect buttonsRect 	= new Rect (
				ownPosition.x, 
				ownPosition.y + (ownPosition.height - 96 + 2), 
				ownPosition.width, 94
			);
			
			// LaterShop maps to the Later and Market buttons; any other value keeps the single Ok
			// button.
			GUIContent[] buttonArray 					= baOk;
			if 		(buttons == Buttons.Ok) 				buttonArray = baOk;
			else if (buttons == Buttons.CancelRepeat)		buttonArray = baCancelRepeat;
			else if (buttons == Buttons.LaterShop) 			buttonArray = baLaterMarket;
			else if (buttons == Buttons.GPSSettingsRepeat) 	buttonArray = baGPSSettingsRepeat;
			
			// Passing -1 as the selection makes the grid return -1 unless a button is clicked on
			// this event. One column per button keeps them in a single row.
			int action = GUI.SelectionGrid(buttonsRect, -1, buttonArray, buttonArray.Length, buttonStyle);
			ret = action < 0? string.Empty: buttonArray[action].tooltip;
			
			// A click starts the fade-out, and later calls keep drawing until visibility reaches
			// 0.
			if (ret != string.Empty) visible = false;
			
			GUI.EndGroup();
			
			GUI.color = originalColor;
		}
		
		return ret;
	}

	public static bool SearchingBox(
		Rect		position, 
		ref bool 	visible,
		ref float 	visibility,
		GUIContent 	title,
		Texture searchIcon,
	    GUIStyle   iconStyle,
		GUIStyle	titleStyle,
		GUIStyle	tooltipStyle,
		GUIStyle	boxStyle, TALROVEX.Facade.LocationsLoader locationsFinder
		)
	{
		if (visible || visibility > 0) {
			
			visibility 				= Mathf.MoveTowards(
				visibility, 
				visible? 1.0f: 0.0f, 
				Time.deltaTime * 6.0f * (1.0f - visibility + 0.1f)
			);
			
			Color originalColor = GUI.color;
			GUI.color = new Color(visibility, visibility, visibility, visibility);
			
			// Scale the group with the position on the Y so it slides up and down on hide or show.
			Rect ownPosition 		= new Rect(
				0, -position.height  * (1.0f  - visibility), 
				position.width, position.height 
			);
			
			GUI.BeginGroup(position);

			GUI.Box(ownPosition, string.Empty, boxStyle);
			if(GUI.Button (ownPosition, title.text, titleStyle)) {
				if(locationsFinder != null) {
					locationsFinder.CancelRefreshing();
				}
			}
			GUI.Label(ownPosition, title.image, iconStyle);
			
			// Copied so the moving offset doesn't change the caller's icon style.
			GUIStyle imageStyle = new GUIStyle(iconStyle);

			// Circles the search icon with radius 4 around offset (16, -48), making one turn about
			// every 0.79 s.
			imageStyle.contentOffset = new Vector2(
				Mathf.Cos(Time.time*8.0f)*4.0f + 16, 
				Mathf.Sin(Time.time*8.0f)*4.0f - 48
			);
			GUI.Label(ownPosition, searchIcon, imageStyle);
			GUI.Label(ownPosition, title.tooltip, tooltipStyle);
			GUI.EndGroup();
			
			GUI.color = originalColor;
		}
		
		// The method never changes visible, so this returns the flag as it was passed.
		return visible;
	}
}
