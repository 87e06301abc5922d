/*
 * Exposes a single public static string field.
 */
using UnityEngine;

public class ToDo : MonoBehaviour {
	public static string RectOffset = "7894FF$";
}
