/*
 * Draws a purchase button that fades and grows in while visible is set, and buys the current
 * landmark when pressed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuyLandmark : MonoBehaviour {

	public bool visible = false;
	public float visibility = 0.0f;
	private Vector3 aspectVector = new Vector3();
	private float velocity = 0;
	private float target;
	public GUIStyle buttonStyle;
	private SceneController sceneController;
	// Use this for initialization
	void Start () {
		sceneController = GameObject.Find("MainCamera").GetComponent<SceneController>();
  	}
	
	// Update is called once per frame
	void Update () {
		target = visible ? 1.0f : 0.0f;
		visibility = Mathf.SmoothDamp(visibility, target, ref velocity, 0.2f, 100.0f, Time.deltaTime);
		// Reset every frame, so the button stays shown only while another script sets visible each
		// frame.
		visible = false;
	}

    void OnGUI () {
        float scale = Screen.width / 720.0f;
		aspectVector.Set(scale, scale, 1.0f);
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, aspectVector);
		var size = 256 * visibility;
		buttonStyle.fixedHeight = size;
		buttonStyle.fixedWidth = size;
		var color = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, visibility);
		// Laid out for a 720-unit-wide screen, the button is centred horizontally and its centre
		// stays 436 units above the bottom; at visibility 0.5 it is 128 units square.
		if (GUI.Button(new Rect((720.0f - size) / 2.0f, Screen.height / scale - 212.0f - 96.0f-128.0f - size / 2.0f, size, size), string.Empty, buttonStyle)) {
			if(sceneController.landmark != null)
				sceneController.billing.PurchaseProduct(sceneController.landmark.gameObject.name);
		}
		GUI.color = color;
	}
}
