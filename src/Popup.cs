/*
 * Draws a fading, sliding drop-down list with immediate-mode GUI. It tells a tap on an entry apart
 * from a touch drag that scrolls the list. Scroll and press state are static, so all lists share
 * them.
 */
using UnityEngine;
using TALROVEX;

public class Popup {

	static int popupListHash 				= "PopupList".GetHashCode ();
    public static Vector2 scrollPosition 	= Vector2.zero;
	static Vector2	oldMousePosition;
	static Vector2	pressScrollPosition;
	static string debugStr;

	private static void InitVisibility () {
		scrollPosition		= Vector2.zero;
	}

	// Make the contents of the popup list
	// Returns true when selection is done
	public static bool List (
		Rect position, 
		ref bool showList, 
		ref float visibility, 
		ref int listEntry, 
		GUIContent[] listContent,
		GUIStyle boxStyle, 
		GUIStyle listStyle
		) 
	{
		bool done			= false;

        if (showList || visibility > 0) {
            // A passive control id lets this list claim the hot control on a press and recognise
            // its own release.
            int controlID 	= GUIUtility.GetControlID (popupListHash, FocusType.Passive);
			Event evt 		= Event.current;
            switch (evt.GetTypeForControl (controlID)) {
                case EventType.keyDown: {
					if (evt.keyCode == KeyCode.Escape) {
						showList 		= false;
					}
                    break;
                }
                case EventType.mouseDown: {
                    if (position.Contains (evt.mousePosition)) {
                        GUIUtility.hotControl = controlID;
                        showList = true;
                    }
					// Recorded on every press so drag scrolling is measured from this point.
					oldMousePosition = evt.mousePosition;
					pressScrollPosition = scrollPosition;

					Kernel.LogInfo ("mouseDown " + controlID);
                    break;
                }
				
                case EventType.mouseDrag:
				// Zero means no press is in progress; mouse up sets it back to zero.
				if (oldMousePosition != Vector2.zero) {
					// Moves the content opposite to the finger: dragging up 30 units scrolls 30
					// further down.
					scrollPosition += oldMousePosition - evt.mousePosition;

					
					float scrDpi = Screen.dpi;
					if (scrDpi == 0) 
						scrDpi = 240;
					
					// Past a fifth of an inch from the press (48 pixels at the 240 dpi fallback),
					// the gesture counts as a scroll. The event is used and the hot control is
					// cleared, so the release fails the selection check below.
					if (Mathf.Abs(scrollPosition.y - pressScrollPosition.y) > scrDpi/5 )
					{
						Kernel.LogInfo ("scrollPosition.y: " + scrollPosition.y);
						Event.current.Use();
						GUIUtility.hotControl = -1;
					}
				}
				oldMousePosition = evt.mousePosition;
				break;
				
                case EventType.mouseUp: {
                    // A release after a press that did not turn into a scroll completes a
                    // selection. A release outside the list closes it.
                    if (showList && GUIUtility.hotControl > -1) {
                        done             = true;
						Kernel.LogInfo ("Done");
                    } else if (!position.Contains (evt.mousePosition)) {
						showList        = false;
					}
					oldMousePosition	= Vector2.zero;

					Kernel.LogInfo ("mouseUp " + GUIUtility.hotControl);
                    break;
                }
            }
	
            if (showList || visibility > 0) {
				visibility 			= Mathf.MoveTowards(
					visibility, 
					showList? 1.0f: 0.0f, 
					Time.deltaTime * 6.0f * (1.0f - visibility + 0.1f)
				);

				Color origColor 					= GUI.color;
				GUI.color 							= new Color (visibility, visibility, visibility, visibility);

				// Row height plus 2 of spacing per entry, minus the last gap: 5 rows of 40 give
				// 208. listContent must have at least one entry.
				float height 						= (listStyle.CalcHeight (listContent [0], 1.0f) + 2) * listContent.Length - 2;

				// The list is 16 units narrower than the popup, leaving room for the scrollbar.
				Rect listRect 							= new Rect (0, 0, position.width-16, height);
				Rect scrollViewRect 					= new Rect (0, 0, listRect.width, height * visibility );
				Rect targetRect						    = new Rect(0,
					-height * (1.0f - visibility),
					position.width, position.height
				);

				GUI.BeginGroup (position);
				scrollPosition 							= GUI.BeginScrollView (targetRect, scrollPosition, scrollViewRect);
				GUI.Box (listRect, string.Empty, boxStyle);
				// Holds -1 unless an entry was clicked on this event.
				listEntry 								= GUI.SelectionGrid (listRect, -1, listContent, 1, listStyle);
				GUI.EndScrollView ();
				GUI.EndGroup ();

				GUI.color 								= origColor;
            }
			
			if (done) {
				showList 			= false;
			}
			
			// Once the list has fully faded, the shared scroll position resets so the next list
			// opens at the top.
			if (!showList && visibility < 0.01f) {
				showList 			= false;
				InitVisibility ();
			}

        }
        return done;
    }
}
