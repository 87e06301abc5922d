/*
 * Drives a legacy particle rain effect from the current weather's rain level once weather data has
 * loaded, and hides it until then.
 */
using UnityEngine;

public class Rain : MonoBehaviour {

	WeatherData weatherData;
	ParticleRenderer particleRenderer;
	
	void Start () {
		weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
		particleRenderer = gameObject.GetComponent<ParticleRenderer>();
	}
	
	void Update () {
		if(weatherData.CurrentWeather != null && weatherData.wasLoaded) {
			float rainPower = weatherData.CurrentWeather.rainN ?? 0;
			particleEmitter.emit = rainPower > 0;
			// Rain 0.3 gives 300 particles per second; min and max are equal, so the rate is
			// steady.
			float emission = rainPower * 1000;
			particleEmitter.minEmission = emission;
			particleEmitter.maxEmission = emission;
			particleRenderer.enabled = true;
		} else {
			particleRenderer.enabled = false;
		}

	}
}
