/*
 * Draws two immediate-mode GUI buttons near the top-left corner that load scene index 0 or 1 when
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtons : MonoBehaviour {

	void OnGUI () {
		GUI.backgroundColor = Color.green;
		GUIStyle customGuiStyle = new GUIStyle();
		customGuiStyle.fontSize = 32;
		customGuiStyle.normal.textColor = Color.white;

		GUILayout.BeginHorizontal();
		// Inset by 3.5% of screen width and height, e.g. 28 pixels on an 800-wide screen.
		GUILayout.Space(Screen.width *0.035f);
		GUILayout.BeginVertical();
		GUILayout.Space(Screen.height *0.035f);
		if (GUILayout.Button ("Day Scene", GUILayout.Width (200),GUILayout.Height(40))) {
			Application.LoadLevel(0);
		}
		
		if (GUILayout.Button ("Night Scene", GUILayout.Width (200), GUILayout.Height(40))) {
			Application.LoadLevel(1);
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
	}
}
