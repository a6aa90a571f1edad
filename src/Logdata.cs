using UnityEngine;

public class Logdata : MonoBehaviour {

	public string output = string.Empty;
	public string stack = string.Empty;

	public static Logdata Init(string o, string s) {
		Logdata ff = new Logdata ();
		ff.output = o;
		ff.stack = s;
		return ff;
	}
	/// <summary>
	/// Call only during OnGUI, since GUILayout needs an active layout pass.
	/// </summary>
	public void Show() {
		GUILayout.Label (output);
		GUILayout.Label (stack);

	}
}
