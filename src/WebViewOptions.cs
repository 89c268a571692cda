/*
 * Plain settings holder for a web view, with defaults set by its field initializers.
 */
using UnityEngine;

public class WebViewOptions
{
    public bool Transparent = true;
    public bool Zoom = false;
    public string UA = "";
    public ColorMode AndroidForceDarkMode = ColorMode.DarkModeOff;
    public WebkitContentMode WKContentMode;
    public bool EnableWKWebView = true;
}
