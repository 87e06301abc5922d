/*
 * Defines cloudiness levels and a serializable pair of day and night textures.
 */
using UnityEngine;

public enum Cloudiness {
	Clear=0,
	Low=1,
	Medium=2,
	High=3,
	Unknown=4
	}

[System.Serializable]
public struct WeatherIcon {
	public Texture2D forDay;
	public Texture2D forNight;
	}
