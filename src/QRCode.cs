/*
 * Shows the first camera's feed on a RawImage and decodes the current frame with ZXing every 3
 * seconds. A decoded absolute http or https link is opened with Application.OpenURL; any other
 * text is only logged. The return button stops the camera, loads scene 2 and sets landscape
 * orientation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZXing;

public class QRCode : MonoBehaviour {
    public RawImage cameraTexture;
    public Button Return;
    WebCamTexture webCamTexture;//该组件用于接收摄像头的数据
    Color32[] data;  //用于接受摄像头数据数组（以颜色为单位）
    //解码
    BarcodeReader barcodeReader;
    //间隔时间
    float interval = 0;



    void Start () {
        Return.onClick.AddListener(Returnning);
        WebCamDevice[] Devices = WebCamTexture.devices;//摄像机
        // Needs at least one camera; the device at index 0 is used.
        string deviceName = Devices[0].name;
        // 400 by 300 is only the requested size; the device may pick another, so decoding uses the
        // texture's actual width and height.
        webCamTexture = new WebCamTexture(deviceName, 400, 300);
        cameraTexture.texture = webCamTexture;
        webCamTexture.Play();//开始摄像头工作
                             //实例化解码工具
        barcodeReader = new BarcodeReader();
    }
    private void Update()
    {
        //每隔3秒扫描一次
        interval += Time.deltaTime;
        // Frame time adds up across frames; at 30 fps about 90 frames pass between scans.
        // Resetting to 0 drops any overshoot past 3 seconds.
        if (interval >= 3)
        {
            ScanQRCode();//扫描二维码
                         //回归0
            interval = 0;
        }
    }
    void ScanQRCode()
    {
        //获取摄像头像素数据
        data = webCamTexture.GetPixels32();
        //解码
        Result result = barcodeReader.Decode(data, webCamTexture.width, webCamTexture.height);
        if (result != null)
        {
            Debug.Log(result.Text);
            System.Uri link;
            if (System.Uri.TryCreate(result.Text, System.UriKind.Absolute, out link)
                && (link.Scheme == System.Uri.UriSchemeHttp || link.Scheme == System.Uri.UriSchemeHttps))
            {
                Application.OpenURL(result.Text);
            }
        }
    }
    public void Returnning()
    {
        webCamTexture.Stop();
        SceneManager.LoadScene(2);
        Screen.orientation = ScreenOrientation.Landscape;
    }
}
