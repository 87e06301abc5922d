/*
 * Draws a full-screen colour overlay whose opacity moves toward fadeTarget: 0 after FadeIn, 1
 * after FadeOut.
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour {
	private Texture2D fadeTexture;
	
	public float fadeTime;
	public float fadeTarget;
	public float fadeValue;
	
	private Color fadeColor;
	
	void Start() { SetFadeColor( Color.black ); }
	
	void SetFadeColor( Color color ) {
		fadeColor = color;
		if( fadeTexture == null )
			fadeTexture = new Texture2D( 1, 1, TextureFormat.ARGB32, false );
		// One 1x1 pixel holds the colour; it is stretched over the screen, and GUI.color supplies
		// the alpha.
		fadeTexture.SetPixel( 0, 0, color );
		fadeTexture.Apply();
	}
	
	void OnApplicationPause( bool pause ) {
		// Pausing or resuming makes the overlay fully opaque, then fades it out over one second.
		fadeValue = 1.0f;
		FadeIn ( 1 );
	}
	
	void OnGUI() {
    GUI.depth = -1;
		// Each call moves by deltaTime/fadeTime; with fadeTime 0.5 and deltaTime 0.02 that is 0.04
		// per call.
		fadeValue = Mathf.MoveTowards( fadeValue, fadeTarget, Time.deltaTime / fadeTime );
		if( fadeValue == 0.0f ) return;
		GUI.color = new Color( fadeColor.r, fadeColor.g, fadeColor.b, fadeValue );
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), fadeTexture );
	}
	
    public void FadeTo ( float target, float time, Color color ) {
		fadeTarget = target;
		fadeTime = time;
		SetFadeColor(color);
	}
	public void FadeIn ( float time, Color color ){ FadeTo ( 0, time, color ); }
	public void FadeOut ( float time, Color color ){ FadeTo ( 1, time, color ); }
	
	public void FadeIn ( float time ){ FadeTo ( 0, time, Color.black ); }
	public void FadeOut ( float time ){ FadeTo ( 1, time, Color.black ); }
}
