/*
 * Slides a landmark up into view or down out of sight by smoothing a 0–1 visibility value. Once
 * the landmark is fully hidden, its "Objects" child is deactivated.
 */
using UnityEngine;

public class Landmark : MonoBehaviour {

	public bool visible;					// The visibility for this tab
	public float visibility;				// How visible it is, 0.0f hidden, 1.0f shown.

	private float velocity;
	private float target;	
	
	public readonly bool purchased 	= true;
    
	private void Start () {
	}

	private void Update () {
		target 			= visible? 1: 0;

		visibility 		= Mathf.SmoothDamp(visibility, target, ref velocity, 0.2f, 100, Time.deltaTime);
		
		Vector3 pos 	= transform.position;
		// Height follows visibility: 0 puts the landmark at -200, 1 at 0, and 0.5 at -100.
		transform.position = new Vector3 (pos.x, -200f + visibility * 200f, pos.z );
		
		if ((visible == false) && (visibility < 0.001f)) {	
			SetActiveSubObjects (false);
		}
	}
	
	private void SetActiveSubObjects(bool active) {
		transform.FindChild ("Objects").gameObject.SetActive (active);
	}

	public void SetVisible(bool _visible) {
		visible 		= _visible;
		if (_visible) {
			// Children are reactivated at once so the rise can be seen; deactivation waits until
			// Update has finished the slide down.
			SetActiveSubObjects (true);
		}
	}
}
