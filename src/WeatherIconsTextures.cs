/*
 * Caches one texture per WeatherIcons value, loading the Resources path "IconsForWeather/wi_" plus
 * the value's name on first request.
 */
using UnityEngine;
using System;
using TALROVEX;

[ExecuteInEditMode]
public class WeatherIconsTextures : MonoBehaviour {
	private Texture2D[] textures = new Texture2D[Enum.GetNames(typeof(WeatherIcons)).Length];

	void Awake () {		
	}

	public void PreloadTextures() {
		//Load all textures.
		foreach (WeatherIcons n in Enum.GetValues(typeof(WeatherIcons))) {
			LoadTexture(n);
		}
	}

	public Texture2D GetTexture(TALROVEX.WeatherIcons iconId) {
		int n = (int) iconId;
		// Values at or above the number of enum names return null. A load that fails stays null
		// and is retried on the next call.
		if(textures.Length > n) {
			if(textures[n] == null) {
				textures[n] = LoadTexture(iconId);
			}
			return textures[n];
		}
		else {
			return null;
		}
	}
	private Texture2D LoadTexture(TALROVEX.WeatherIcons iconId) {
		string resourcePath = "IconsForWeather/wi_" + iconId.ToString();

		Texture2D res = (Texture2D) Resources.Load(resourcePath, typeof(Texture2D));
		if (res == null) {
			Kernel.LogError("Error loading weather icon" + resourcePath);
		}
		return res;
	}

}
