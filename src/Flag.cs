/*
 * Turns a flag toward the wind direction and drives its waving speed and country texture, shared
 * by both faces, from WeatherData.
 */
using UnityEngine;

public class Flag : MonoBehaviour {

	public float windDirection;

	public WeatherData weatherData;

	public float flagDirection;

	[SerializeField]
	private Quaternion defaultFlagRotation;
	[SerializeField]
	private float velocity;
	[SerializeField]
	private WorldFlagAnimationController flagAnimation;
	[SerializeField]
	private WorldFlagTexturizer flagTexturizer;
	[SerializeField]
	private WorldFlagTexturizer flagTexturizer2;
	private string noCodeCountry;

	// Use this for initialization
	void Start () {
		weatherData = GameObject.Find("WeatherData").GetComponent<WeatherData>();
		defaultFlagRotation = transform.localRotation;
		var flag = transform.Find("Flag_quad");
		flagAnimation = flag.GetComponent<WorldFlagAnimationController>();
		flagTexturizer = flag.GetComponent<WorldFlagTexturizer>();
		flagTexturizer2 = flagAnimation.SecondSideObject.GetComponent<WorldFlagTexturizer>();
		// Starts at the current wind direction, or 0 when there is no weather or no direction.
		flagDirection = weatherData.CurrentWeather != null ? weatherData.CurrentWeather.windDirectionN ?? 0.0f : 0.0f;
		RotateFlag();
	}
	
	// Update is called once per frame
	void Update () {
		if(weatherData.SelectedLocation != null) {
			var code = weatherData.SelectedLocation.getCountryCode();
			// Locations without a country code show the FINISH texture. noCodeCountry remembers
			// the last country reported, so the same country is not reported twice in a row.
			flagTexturizer.flagCode = code ?? "FINISH";
			if(code == null && noCodeCountry != weatherData.SelectedLocation.Country) {
				noCodeCountry = weatherData.SelectedLocation.Country;
				UnitySingletons.PluginFacade.reportEvent(TALROVEX.Facade.ApsalarEvents.tapsalar_events.country_not_found, "country",  weatherData.SelectedLocation.Country);
			}
			flagTexturizer2.flagCode = flagTexturizer.flagCode;
			if(weatherData.CurrentWeather != null) {
				// While the smoothed angle lags behind the wind, RotateFlag runs each frame and
				// steps it closer.
				if (flagDirection != weatherData.CurrentWeather.windDirectionN) {
					RotateFlag();
				}
				flagAnimation.speed = weatherData.CurrentWeather.windN ?? 0.0f;
			}
		}
	}

	void RotateFlag() {
		if (weatherData.CurrentWeather != null) {
			if(weatherData.CurrentWeather.windN != null && weatherData.CurrentWeather.windN > 0) {
				// SmoothDampAngle takes the shorter way round, so 350 to 10 degrees turns through
				// 0; velocity carries the damping between calls.
				flagDirection = Mathf.SmoothDampAngle(flagDirection, weatherData.CurrentWeather.windDirectionN ?? 0.0f, ref velocity, 0.2f);
				// Resetting to the stored rotation first makes the turn absolute rather than
				// cumulative.
				transform.localRotation = defaultFlagRotation;
				transform.Rotate(Vector3.up * flagDirection, Space.Self);
			}
		}
	}
}
