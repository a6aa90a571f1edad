/*
 * Handles support-menu actions: HelpCenter toggles an image that starts hidden, and AboutUs opens
 * a web page.
 */
using UnityEngine;

public class SupportCenter : MonoBehaviour {

    string URL;
    public GameObject mRawImage;
    int i;
    // Use this for initialization
    void Start () {
        mRawImage.SetActive(false);

        Debug.Log(Application.version);

    }
	
    /// <summary>
    /// 帮助中心
    /// </summary>
   public void HelpCenter()
    {
        // i counts taps: 1 shows the image, 2 hides it and resets i to 0, so taps alternate.
        i++;
        if (i == 1)
        {

            mRawImage.SetActive(true);
        }
        if (i == 2)
        {
            mRawImage.SetActive(false);
            i = 0;

        }
        
    }
    /// <summary>
    /// 使用说明
    /// </summary>
    public void instructions()
    {
        
    }
    /// <summary>
    /// 关于我们
    /// </summary>
    public void AboutUs()
    {

        Application.OpenURL("http://h5.example/AR_photo");
    }
    /// <summary>
    /// 了解更多
    /// </summary>
    public void Learnmore()
    {

    }
}
