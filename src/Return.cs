/*
 * On Android and iPhone players, pressing Escape (the Android back key) or Home loads scene 1 and
 * sets portrait orientation; other platforms ignore both keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Return : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene(1);
                Screen.orientation = ScreenOrientation.Portrait;

            }
            if (Input.GetKeyDown(KeyCode.Home))
            {
                SceneManager.LoadScene(1);
                Screen.orientation = ScreenOrientation.Portrait;

            }
            
        }

      // Same handling as the Android block, so both platforms behave alike.
      if (Application.platform ==RuntimePlatform.IPhonePlayer)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene(1);
                Screen.orientation = ScreenOrientation.Portrait;
            }

            if (Input.GetKeyDown(KeyCode.Home))
            {
                SceneManager.LoadScene(1);
                Screen.orientation = ScreenOrientation.Portrait;
            }

        }
    }
}
