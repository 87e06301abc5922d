/*
 * Slides a panel in and out while scaling the GUI so that size.width fills the screen width.
 * Update eases visibility toward 0 or 1 with SmoothDamp. The caller invokes onPanelGUI, which
 * draws the panel offset by (1 - visibility) of its height and calls the OnTabGUI hook inside a
 * group. Subclasses override the three virtual hooks.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TabControl : MonoBehaviour
{
    public Rect position;
    public Rect size;

    /// <summary>
    /// Panel height in screen pixels; with size 480x100 and a 720-pixel-wide screen it is 150.
    /// </summary>
    public float actualPanelHeight;
    public float visibility;

    private Rect panelRect = new Rect();
    public bool visible;
    private float velocity;
    private Vector3 aspectVector = new Vector3();

    // Use this for initialization
    void Start() {}

    // Update is called once per frame
    void Update()
    {
        float target = (visible ? 1.0f : 0.0f);
        // Smooth time 0.1 s and a maximum speed of 100 units per second.
        visibility = Mathf.SmoothDamp(visibility, target, ref velocity, 0.1f, 100, Time.deltaTime);
    }

    public void onPanelGUI()
    {
        float aspectFactor = Screen.width / size.width;
        actualPanelHeight = size.height * aspectFactor;
        aspectVector.Set(aspectFactor, aspectFactor, 1);

        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, aspectVector);
        
        // At visibility 1 the panel is at y 0; at 0.5 with height 100 it is shifted down by 50.
        panelRect.Set(0, size.height * (1.0f - visibility), size.width, size.height);
        
        GUI.BeginGroup(panelRect);
        OnTabGUI();
        GUI.EndGroup();
    }

    public virtual void onTabFocusLoss() { }
    public virtual void onTabFocus() { }
    public virtual void OnTabGUI() { }

}
