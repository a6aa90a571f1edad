/*
 * Tests the AR video, QR scanning, personal-centre and helper scripts. Most tests load a scene and
 * drive it through Run, using commands such as firstframe, wait and camera alongside calls to
 * script methods. They then inspect the media player state through Video, the video canvas and
 * display, and the CloudRecoBehaviour switch, or match printed markers such as [OpenURL] and
 * [WebView]. A few static helpers are called directly, with their console output caught by
 * Capture.
 */
using System;
using System.IO;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class AppTests : Play
{
    /// <summary>
    /// The player control's ToString serves as its state and is compared with playing, paused and
    /// closed.
    /// </summary>
    static string Video => AVProvideoControl.control._mediaPlayer.Control.ToString();
    static DisplayUGUI Display => AVProvideoControl.control._mediaDisplay;
    static Canvas VideoCanvas => Find("canvas").GetComponent<Canvas>();
    /// <summary>
    /// Test images are read from the data folder beside the test binaries.
    /// </summary>
    static string Data(string file) => Path.Combine(AppContext.BaseDirectory, "data", file);

    [Fact]
    public void ArVideoPlaysOverAFoundTargetAndCloses()
    {
        Run("scene 2", "call OnBecameVisible", "firstframe");
        Assert.True(VideoCanvas.enabled);
        Assert.Equal(new Vector2(800, 450), Find("canvas").GetComponent<RectTransform>().sizeDelta);
        // Passing true includes inactive children, so every renderer under the canvas must be
        // switched on.
        Assert.All(VideoCanvas.GetComponentsInChildren<Renderer>(true), r => Assert.True(r.enabled));
        // Cloud recognition is switched off while a video plays and back on once it closes.
        Assert.False(Get<CloudRecoBehaviour>().CloudRecoEnabled);
        Assert.True(Display.enabled);
        // The display starts transparent and is fully white after half a second of waiting, so it
        // fades in.
        Assert.Equal(0, Display.color.a);
        Assert.Equal("playing", Video);
        Run("wait 0.5");
        Assert.Equal(Color.white, Display.color);

        // Losing the target moves the canvas to a screen overlay and shows the close button.
        Run("call OnBecameInvisible");
        Assert.Equal(RenderMode.ScreenSpaceOverlay, VideoCanvas.renderMode);
        Assert.True(Find("Close").activeSelf);

        Run("call Closing", "wait 0.1");
        Assert.Equal(RenderMode.WorldSpace, VideoCanvas.renderMode);
        Assert.False(Find("Close").activeSelf);
        Assert.Equal("closed", Video);
        Assert.False(Display.enabled);
        Assert.Equal(Color.clear, Display.color);
        Assert.True(Get<CloudRecoBehaviour>().CloudRecoEnabled);
        Run("call Returning");
        Assert.Equal(1, SceneManager.current);
    }

    [Fact]
    public void FullScreenArPlaysPausesAndCloses()
    {
        Run($"scene {Scenes.FullScreenArScene}", "call OnBecameVisible");
        Assert.Equal("playing", Video);
        Assert.False(Get<CloudRecoBehaviour>().CloudRecoEnabled);
        // In this scene, losing the target only pauses the video and turns recognition back on.
        Run("call OnBecameInvisible");
        Assert.Equal("paused", Video);
        Assert.True(Get<CloudRecoBehaviour>().CloudRecoEnabled);

        Run("call OnBecameVisible", "firstframe", "call MyTrackPoint.ChangeScreen");
        Assert.True(Find("FullScreen").activeSelf);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, VideoCanvas.renderMode);
        // Full screen turns the device to landscape, and Closeing turns it back to portrait.
        Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
        Run("call OnBecameInvisible", "call Closeing");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(RenderMode.WorldSpace, VideoCanvas.renderMode);
        Assert.Equal("closed", Video);
        Assert.False(Display.enabled);
    }

    [Fact]
    public void VideoScreenZoomsClosesAndReturns()
    {
        Run($"scene {Scenes.FullScreenArScene}");
        // IsZoom is set directly and decides which way ChangeScreen switches: true gives a screen
        // overlay, false gives world space.
        Get<VideoScreen>().IsZoom = true;
        Run("call VideoScreen.ChangeScreen");
        Assert.Equal(RenderMode.ScreenSpaceOverlay, VideoCanvas.renderMode);
        Get<VideoScreen>().IsZoom = false;
        Run("call VideoScreen.ChangeScreen");
        Assert.Equal(RenderMode.WorldSpace, VideoCanvas.renderMode);

        Run("call VideoScreen.Close");
        Assert.True(Find("m_canvas").GetComponent<Canvas>().enabled);
        Assert.Equal("closed", Video);
        Run("call VideoScreen.Returning");
        Assert.Equal(1, SceneManager.current);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
    }

    [Fact]
    public void ReturnKeysLeaveTheArSceneOnPhonesOnly()
    {
        foreach (var (platform, key, target) in new[] {
            (RuntimePlatform.Android, "Escape", 1), (RuntimePlatform.Android, "Home", 1),
            (RuntimePlatform.IPhonePlayer, "Escape", 1), (RuntimePlatform.IPhonePlayer, "Home", 1), (RuntimePlatform.LinuxPlayer, "Escape", 2) })
        {
            // Only Android and iPhone leave scene 2 for scene 1 on either key; on Linux, Escape
            // keeps scene 2. The Play constructor resets the platform to Android for the next
            // test.
            Application.platform = platform;
            Run("scene 2", $"key {key}");
            Assert.Equal(target, SceneManager.current);
        }
    }

    [Fact]
    public void QrScanOpensALinkEveryThreeSeconds()
    {
        // No link opens before three seconds; the extra 0.2 seconds takes the total to 3.1, past
        // the mark, and the link opens.
        Assert.DoesNotContain("[OpenURL]", Run($"scene {Scenes.QRCodeScene}", "camera " + Data("qr-link.png"), "wait 2.9"));
        Assert.Contains("[OpenURL] https://www.demo-site.example/ar", Run("wait 0.2"));

        // A code holding plain text prints that text and opens nothing.
        string plain = Run("camera " + Data("qr-text.png"), "wait 3");
        Assert.Contains("hello", plain);
        Assert.DoesNotContain("[OpenURL]", plain);

        // Returning stops the camera, loads scene 2 and sets landscape.
        Assert.Contains("[Camera] off", Run("click Return"));
        Assert.Equal(2, SceneManager.current);
        Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
    }

    [Fact]
    public void PersonalCentreShowsTheUserAndLeadsOn()
    {
        string shown = Run("scene 6", "click Versions", "click Cookeis", "click Aboutus");
        Assert.Equal("sprite 64x64", Find("_image").GetComponent<Image>().sprite.ToString());
        Assert.Equal("demo123", Find("UserName").GetComponent<InputField>().text);
        Assert.Contains("当前版本为：1.0", shown);
        Assert.Contains("[WebView] http://h5.partner-site.example/he/ARfuzhu/6.html", shown);
        Assert.Contains("[WebView] http://www.demo-site.example/home", shown);

        // Each touch starts from a freshly loaded scene 6 and must lead to the given scene index.
        foreach (var (touch, target) in new[] { ("click ChangePassword", 8), ("click FilesUpLoad", 7), ("key Escape", 1), ("click Returnbutton", 1) })
        {
            Run("scene 6", touch);
            Assert.Equal(target, SceneManager.current);
        }
    }

    [Fact]
    public void APhotoFromTheCameraOrAlbumBecomesTheAvatar()
    {
        string asked = Run("scene 6", "click _openCamera", "click _openAlbum");
        // Both pickers are given the persistent data path, with a trailing slash, as the folder
        // for the picture.
        Assert.Contains($"openCamera({Application.persistentDataPath}/)", asked);
        Assert.Contains($"openAlbum({Application.persistentDataPath}/)", asked);

        // The 120-pixel test image is copied in as the picked photo, and Message then loads it by
        // file name into the avatar.
        File.Copy(Data("qr-link.png"), Path.Combine(Application.persistentDataPath, "photo.png"), true);
        Run("call Message photo.png", "wait 0.1");
        Assert.Equal("sprite 120x120", Find("_image").GetComponent<Image>().sprite.ToString());
        // A missing file prints the LoadImage error.
        Assert.Contains("LoadImage>>>www.error:", Run("call Message missing.png", "wait 0.1"));
    }

    [Fact]
    public void Base64TextBecomesATexture()
    {
        Assert.Equal(120, photoMgr.Base64StringToTexture2D(Convert.ToBase64String(File.ReadAllBytes(Data("qr-text.png")))).width);
        Texture2D bad = null;
        // Text that is not Base64 logs an error yet still returns a texture 4 pixels wide rather
        // than null.
        Assert.Contains("[Error]", Capture(() => bad = photoMgr.Base64StringToTexture2D("not base64")));
        Assert.Equal(4, bad.width);
    }

    [Fact]
    public void SupportCenterTogglesHelpAndOpensAboutUs()
    {
        // HelpCenter toggles the help image: the first call shows it and the second hides it.
        Run("scene 1", "call HelpCenter");
        Assert.True(Find("mRawImage").activeSelf);
        Run("call HelpCenter");
        Assert.False(Find("mRawImage").activeSelf);
        Assert.Contains("[OpenURL] http://h5.example/AR_photo", Run("call AboutUs"));
    }

    [Fact]
    public void ManagerSetsAndAppendsMessages()
    {
        Run("scene 1", "call CallBack hi", "call Msg yo");
        // CallBack sets the text and Msg appends to it, each adding a trailing #.
        Assert.Equal("hi#yo#", Find("text").GetComponent<Text>().text);
    }

    [Fact]
    public void LogdataShowsOutputAndStack()
    {
        // Show prints the output first, then the stack, each as its own [GUI] line.
        Assert.Equal($"[GUI] out{Environment.NewLine}[GUI] at Main{Environment.NewLine}", Capture(() => Logdata.Init("out", "at Main").Show()));
    }

    [Fact]
    public void AesEncryptIsEcbPkcs7InBase64()
    {
        // A fixed known ciphertext pins the cipher mode, padding and encoding; empty input gives
        // null.
        Assert.Equal("g1emiJN8ZqItDCUxOA9ree==", PasswordLogin.AesEncrypt("13800000000", "0123456789abcdef"));
        Assert.Null(PasswordLogin.AesEncrypt("", "0123456789abcdef"));
    }
}
