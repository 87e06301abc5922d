using UnityEngine;


public class WindZoneSetter : MonoBehaviour {
	public WeatherData weatherData;
	// Use this for initialization
	void Start () {
		// Overwrites any reference assigned in the inspector with the object named "WeatherData".
		weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
	}
	
	// Update is called once per frame
	void Update () {

	}
}
