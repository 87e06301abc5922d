using UnityEngine;

public class EarthSceneController : MonoBehaviour {
	public float rotationSpeed;
	private GameObject system;
	// Use this for initialization
	void Start () {
		system = GameObject.Find("System");
	}
	
	// Update is called once per frame
	void Update () {
		// rotationSpeed is in degrees per second. Scaling by frame time keeps the spin independent
		// of frame rate.
		system.transform.Rotate(Vector3.up, Time.deltaTime*rotationSpeed);
	}
}
