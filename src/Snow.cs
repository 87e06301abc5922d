/*
 * Drives a snow particle emitter from the current weather's snow value, fading its tint alpha in
 * and out at one unit per second; it expects a GameObject named "WeatherData" with a WeatherData
 * component.
 */
using UnityEngine;

public class Snow : MonoBehaviour {
	public bool visible;
	public float visibility;
	
	WeatherData weatherData;
	
	// Use this for initialization
	void Start () {
		weatherData = GameObject.Find ("WeatherData").GetComponent<WeatherData>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		float snowValue;
		if (weatherData.CurrentWeather != null && weatherData.wasLoaded)
		{
			snowValue = weatherData.CurrentWeather.snowN ?? 0;
			
			visible = snowValue > 0;
			
			if (visible)
			{
				// Emission rate grows linearly with the snow value; a value of 0.2 gives 100 for
				// both the minimum and the maximum.
				float emission = snowValue * 500;
				particleEmitter.minEmission = emission;
				particleEmitter.maxEmission = emission;
                visibility += Time.deltaTime;
			}
			else
				visibility -= Time.deltaTime;
		}
		else
			visibility = 0;
		
		visibility = Mathf.Clamp01 (visibility);
		
		// Below 0.01 the renderer is turned off, and the tint is left unchanged.
		renderer.enabled = visibility > 0.01;
		if (renderer.enabled)
		{
			Color current = renderer.material.GetColor("_TintColor");
            renderer.material.SetColor("_TintColor", new Color(current.r, current.g, current.b, visibility));
		}
	}
}
