// Stand-in for the WebViewObject plug-in (a native web view over the game): it prints the page it
// would show and keeps its visibility.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private bool visible;

    public void Init(Action<string> cb, bool transparent)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void LoadURL(string url)
    {
        Host.Print("[webview] " + url);
    }

    public void SetVisibility(bool v)
    {
        visible = v;
    }

    public bool GetVisibility()
    {
        return visible;
    }
}
