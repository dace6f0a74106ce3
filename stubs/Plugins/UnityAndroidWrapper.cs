// Stand-in for the UnityAndroidWrapper plugin: there is no Android web view here, so no user agent is known and a
// link opens through Application.OpenURL.
using UnityEngine;

public static class UnityAndroidWrapper
{
    public static void RequestUserAgent() { }
    public static string GetUserAgent() { return null; }
    public static void OpenLinkInWebView(string url) { Application.OpenURL(url); }
}
