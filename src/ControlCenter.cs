/*
 * Keeps the user token and its file path under persistentDataPath; Awake makes the object survive
 * scene loads.
 */
using UnityEngine;

public class ControlCenter : MonoBehaviour {

	public static ControlCenter controlCenter;
	/// 登录后的用户令牌
	public string Usertoken;
	/// 令牌文件 Usertoken.dat
	public string filepath;

	void Awake () {
		controlCenter = this;
		filepath = Application.persistentDataPath + "/Usertoken.dat";
		DontDestroyOnLoad (gameObject);
	}
}
