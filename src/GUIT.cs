/*
 * Adds drop-shadowed Label and Button calls to GUI. Each one draws the same content once in
 * shadowColor, shifted by shadowOffset, and then makes the normal call on top.
 */
using UnityEngine;

public class GUIT : GUI {

  public static Color shadowColor = new Color(0.05f, 0.05f, 0.05f);
  /// <summary>
  /// Only left and top are used, as x and y shifts, so the default moves the shadow one unit right.
  /// </summary>
  public static RectOffset shadowOffset = new RectOffset(1, 1, 0, 0);
  
  static Rect shadowPosition;

  public static void Label(Rect position, string text, GUIStyle style) {
    ShadowLabel(position, text, style);
    GUI.Label(position, text, style);
  }
  
  public static bool Button(Rect position, string text, GUIStyle style) {
    ShadowLabel(position, text, style);
    return GUI.Button(position, text, style);
  }
  
  public static bool Button(Rect position, Texture image, GUIStyle style) {
    ShadowLabel(position, image, style);
    return GUI.Button(position, image, style);
  }
  
  public static bool Button(Rect position, GUIContent content, GUIStyle style) {
    ShadowLabel(position, content, style);
    return GUI.Button(position, content, style);
  }
  
  static void SetShadowPos(Rect position) {
    shadowPosition.Set(position.x + shadowOffset.left, position.y + shadowOffset.top , position.width, position.height);
  }
  
  /// <summary>
  /// The style's text colour is swapped for the shadow draw and then restored, because the same
  /// style draws the real label next.
  /// </summary>
  static void ShadowLabel(Rect position, string text, GUIStyle style) {
    var color = style.normal.textColor;
    style.normal.textColor = shadowColor;
    SetShadowPos(position);
    GUI.Label(shadowPosition, text, style);
    style.normal.textColor = color;
  }
  
  /// <summary>
  /// Images ignore text colour, so GUI.color tints the shadow instead.
  /// </summary>
  static void ShadowLabel(Rect position, Texture image, GUIStyle style) {
    var color = GUI.color;
    GUI.color = shadowColor;
    SetShadowPos(position);
    GUI.Label(shadowPosition, image, style);
    GUI.color = color;
  }
  
  /// <summary>
  /// Content can hold both text and an image, so both colours are swapped.
  /// </summary>
  static void ShadowLabel(Rect position, GUIContent content, GUIStyle style) {
    var color = style.normal.textColor;
    style.normal.textColor = shadowColor;
    var color2 = GUI.color;
    GUI.color = shadowColor;
    SetShadowPos(position);
    GUI.Label(shadowPosition, content, style);
    GUI.color = color2;
    style.normal.textColor = color;
  }
}
