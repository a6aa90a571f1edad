/*
 * Stores a log message with its stack trace and draws both as GUI labels.
 */
using UnityEngine;

public class Logdata : MonoBehaviour {

	public string output = string.Empty;
	public string stack = string.Empty;

	public static Logdata Init(string o, string s) {
		Logdata logdata = new Logdata ();
		logdata.output = o;
		logdata.stack = s;
		return logdata;
	}
	/// <summary>
	/// Call only during OnGUI, as GUILayout requires.
	/// </summary>
	public void Show() {
		GUILayout.Label (output);
		GUILayout.Label (stack);

	}
}
