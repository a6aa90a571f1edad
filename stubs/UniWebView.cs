// Stand-in for the UniWebView plug-in: it renders no page; Show prints the page that it would show.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    string url;

    public Rect Frame { get; set; }

    public void Load(string url) => this.url = url;

    public void Show() => Debug.Log($"[WebView] {url} in {Frame}");
}
