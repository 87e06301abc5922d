/*
 * Fades a fog object with the weather and shortens the scene's fog distance as it thickens.
 */
using UnityEngine;

public class Fog : MonoBehaviour {
	public bool test;
	public float intensity;
	public float visibility;
	private WeatherData weatherData;
	private Color c = new Color(0, 0, 0, 0);

	// Use this for initialization
	void Start() {
		weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
	}
	
	// Update is called once per frame
	void Update() {
		if(weatherData.CurrentWeather != null && weatherData.wasLoaded) {
			float target;
			if(!test) {
				var w = weatherData.CurrentWeather;
				// Fog 0.2, snow 0.6 and rain 0.8 give max(0.2, 0.3, 0.2) = 0.3.
				target = Mathf.Max(w.fogN ?? 0.0f, (w.snowN ?? 0.0f) * 0.5f, (w.rainN ?? 0.0f) * 0.25f);
			}
			else {
				target = intensity;
			}
			visibility = Mathf.MoveTowards(visibility, target, Time.deltaTime);
			renderer.enabled = visibility > 0.0f;
			if(renderer.enabled) {
				c = RenderSettings.ambientLight;
				c.a = visibility;
				renderer.material.color = c * 0.9f;
				// Visibility 0 puts the fog end at 1250 units; visibility 1 puts it at 250.
				RenderSettings.fogEndDistance = 250.0f + (1.0f - visibility) * 1000.0f;
        
			}
		}
		else {
			visibility = 0.0f;
		}
	}
}
