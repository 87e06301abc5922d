/*
 * Fades one sky cloud layer in or out to match the current weather's cloudiness and scrolls its
 * texture with the wind. Each Sky component handles one Cloudiness value: matching layers fade at
 * one unit per second, and others fade out. The alpha comes from the scene's sky colour, scaled by
 * the layer's original alpha. Start and Update expect GameObjects named "WeatherData" and
 * "MainCamera" carrying WeatherData and SceneController.
 */
using UnityEngine;

public class Sky : MonoBehaviour {
	public Cloudiness thisObjectCloudiness = Cloudiness.Unknown;

	public Vector2 textureSpeed;
	/// <summary>
	/// Current scroll velocity; it eases toward textureSpeed by at most one unit per second.
	/// </summary>
	public Vector2 textureActualSpeed;

	private Vector2 textureOffest;
	/// <summary>
	/// The material alpha at start, used as the layer's full opacity; it is read only for layers
	/// other than Unknown.
	/// </summary>
	private float defaultAlpha;
	
	public bool layerVisible;
    public float layerVisibility;
	
	private WeatherData weatherData;
    private SceneController sceneController;
	
	// Use this for initialization
	void Start (){
		weatherData = GameObject.Find ("WeatherData").GetComponent<WeatherData>();
        sceneController = GameObject.Find("MainCamera").GetComponent<SceneController>();
        
		if (thisObjectCloudiness != Cloudiness.Unknown)
			defaultAlpha = renderer.material.color.a;
		
		if (weatherData.CurrentWeather!=null)
			layerVisible = thisObjectCloudiness == weatherData.CurrentWeather.cloudiness;
		else
			layerVisible = false;
		
		layerVisibility = layerVisible ? 1 : 0;
    }
	
	// Update is called once per frame
	void Update ()
	{	
		if (weatherData.CurrentWeather != null)
		{
            bool isUnknown = thisObjectCloudiness == Cloudiness.Unknown;
			
			// Unknown is visible whenever the current weather is not both known and loaded; any
			// other layer is visible only when its value equals the current cloudiness.
			layerVisible = thisObjectCloudiness == weatherData.CurrentWeather.cloudiness || isUnknown && !(weatherData.CurrentWeather.known && weatherData.wasLoaded);
			
			// The Unknown layer, and every layer before loading completes, jumps straight to its
			// state with no fade.
			if (!weatherData.wasLoaded || isUnknown)
            {
                if (isUnknown)
                    layerVisibility = layerVisible ? 1 : 0;
                else
                    layerVisibility = 0;
            }
			
			if (thisObjectCloudiness != Cloudiness.Unknown)
			{
				if (layerVisible)
					layerVisibility += Time.deltaTime;
				else
					layerVisibility -= Time.deltaTime;
				
				// The High layer never goes above 95% of its base alpha.
				if (thisObjectCloudiness == Cloudiness.High)
					layerVisibility = Mathf.Clamp (layerVisibility, 0, 0.95f);					
				else
					layerVisibility = Mathf.Clamp01 (layerVisibility);
				
                Color skyColor = sceneController.skyColor;
                skyColor.a = layerVisibility * defaultAlpha;
                renderer.material.color = skyColor;
				// Very faint layers are not rendered, which skips their scrolling as well.
				renderer.enabled = layerVisibility > 0.01f;
				
				if (renderer.enabled)
				{
                    // Missing wind values count as 0, which stops the scroll.
                    SetWind(weatherData.CurrentWeather.windDirectionN ?? 0, weatherData.CurrentWeather.windN ?? 0);
					textureActualSpeed = Vector2.MoveTowards (textureActualSpeed, textureSpeed, Time.deltaTime);
					textureOffest += textureActualSpeed * Time.deltaTime;
					renderer.material.SetTextureOffset ("_MainTex", textureOffest);
				}
			}
			else
				renderer.enabled = false;
		}
	}
	
	void SetWind (float direction, float speed)
	{
		// Wind speed is divided by 720 to give texture units per second; speed 7.2 gives 0.01.
		textureSpeed = GetXYDirection (direction, speed / 720);
	}
	
	Vector2 GetXYDirection (float angle, float magnitude)
	{
		// Rotates a vector along +x by the angle around the Z axis. With angle 90 and magnitude
		// 0.01 the result is (0, 0.01).
		Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        Vector3 resultVector = rotation * new Vector3(magnitude, 0, 0);
		return new Vector2 (resultVector.x, resultVector.y);
	}
}
