/*
 * Shows a short message to the user and writes text files. On Android, MakeToast reaches Toast
 * through Unity's Java bridge and shows it inside runOnUiThread, because Android needs UI calls on
 * that thread; other platforms only log the text. WriteFile creates the directory first and
 * overwrites any existing file.
 */
using System.IO;
using UnityEngine;

public static class Utility {

	/// 提示：Android上弹出Toast，其他平台打印日志
	public static void MakeToast(string text) {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			currentActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
				AndroidJavaClass toast = new AndroidJavaClass ("android.widget.Toast");
				toast.CallStatic<AndroidJavaObject> ("makeText", currentActivity, text, toast.GetStatic<int> ("LENGTH_SHORT")).Call ("show");
			}));
		} else {
			Debug.Log (text);
		}
	}

	/// 写文件
	public static void WriteFile(string dir, string name, string text) {
		Directory.CreateDirectory (dir);
		File.WriteAllText (Path.Combine (dir, name), text);
	}
}
