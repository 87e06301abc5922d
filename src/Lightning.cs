/*
 * Animates storm lightning from the current weather's storm level. While that level is above zero,
 * a coroutine waits a delay that shrinks as the storm gets stronger. It then flashes the renderer,
 * the light and a separate plane for a few frames and moves the strike elsewhere. Update starts
 * and stops the coroutine, and the striking flag keeps it to one run at a time.
 */
using UnityEngine;
using System.Collections;

public class Lightning : MonoBehaviour {
	public float thunderPower = 0;
	bool striking = false;
	GameObject plane;
	WeatherData weatherData;
	
	void Start () {
		plane = GameObject.Find("LightningPlane");
		weatherData = GameObject.Find ("WeatherData").GetComponent<WeatherData>();
		SetVisible(false);
	}

	void SetVisible(bool visible) {
		// Nothing is shown once storm power is zero, even in the middle of a flash.
		bool storm = thunderPower > 0;
		renderer.enabled = visible && storm;
		light.enabled = visible && storm;
		plane.SetActive(visible && storm);
	}
	
	void Update () {
		thunderPower = weatherData.CurrentWeather.stormN ?? 0.0f;
		if(thunderPower > 0) {
			if(!striking) {
				StartCoroutine("Strike");
			}
		} else {
			if(striking) {
				StopCoroutine("Strike");
				striking = false;
				SetVisible(false);
			}
		}
	}
	
	IEnumerator Strike() {
		striking = true;
		// Stronger storms strike sooner: power 1 gives 0.1 s and 0.5 gives 2.6 s, and the actual
		// wait is up to 20% longer.
		float period = 5.1f-5.0f*thunderPower;
		yield return new WaitForSeconds(Random.Range(period,period*1.2f));
		// The integer range excludes its maximum, so there are 2 to 4 flashes.
		int flashes = Random.Range(2,5);
		for(int i = 0; i < flashes; i++) {
			SetVisible(true);
			yield return 0;
			SetVisible(false);
			yield return 0;
			float smallRotation = Random.Range(0f,10f)-5f;
			transform.Rotate(0, smallRotation, 0);
			plane.transform.Rotate(0, smallRotation, 0);
			yield return new WaitForSeconds(Random.Range(0,0.1f));
		}
		Vector3 p;
		p.y = transform.position.y;
		// New spot: z falls in -200..50 and x within twice |z|, so z = -100 allows x from -200 to
		// 200.
		float zr = Random.Range(-200f,50f);
		p.z = zr;
		float abszr2 = Mathf.Abs(zr)*2;
		p.x = Random.Range(-abszr2,abszr2);
		transform.position = p;
		transform.Rotate(0,Random.Range(15f,350f)-180f,0);
		// Cleared so the next Update starts a new strike if the storm is still going.
		striking = false;
	}
}
