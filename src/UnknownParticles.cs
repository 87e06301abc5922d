/*
 * Fades this renderer's _TintColor alpha in over a second while the current weather is unknown,
 * and out once it is known. The renderer is hidden below 0.01, and nothing changes when there is
 * no current weather.
 */
using UnityEngine;

public class UnknownParticles : MonoBehaviour {
	public bool visible;
	public float visibility;
	WeatherData weatherData;

	void Start() {
		weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
	}
	
	void Update() {
		var w = weatherData.CurrentWeather;
		if (w != null) {
			if (!w.known) {
				visibility += Time.deltaTime;
			}
			else {
				visibility -= Time.deltaTime;
			}
			visibility = Mathf.Clamp01(visibility);
			renderer.enabled = visibility > 0.01f;
			if(renderer.enabled) {
				var tintColor = renderer.material.GetColor("_TintColor");
				renderer.material.SetColor("_TintColor", new Color(tintColor.r, tintColor.g, tintColor.b, visibility));
			}
		}
	}
}
