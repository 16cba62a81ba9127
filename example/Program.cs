// Plays Android's part: starts MainActivity, then hands it the events named in the arguments.
using System;
using System.Linq;
using Android.Views;
using Android.Webkit;
using SoldeLin;

var activity = new MainActivity();
activity.PerformCreate(null);
activity.PerformResume();
var webview = activity.FindViewById<WebView>(Resource.Id.webview);

void ShowUrl()
{
    if (!activity.IsFinishing)
        Console.WriteLine("url: " + webview.Url);
}

ShowUrl();
// Any event after the one that finishes the activity is skipped.
foreach (var e in args.TakeWhile(_ => !activity.IsFinishing))
{
    var url = e.Substring(e.IndexOf(':') + 1);
    var client = webview.WebViewClient;
    // A link loads into the WebView only when the client declines it, as Android does for a tapped
    // link.
    if (e.StartsWith("link:") && !client.ShouldOverrideUrlLoading(webview, url))
        webview.LoadUrl(url);
    else if (e.StartsWith("get:"))
        client.ShouldInterceptRequest(webview, url);
    else if (e.StartsWith("download:"))
        webview.DownloadListener.OnDownloadStart(url, "", "", "", 0);
    else if (e == "error")
        client.OnReceivedError(webview, ClientError.Unknown, "", webview.Url);
    else if (e == "ssl")
        client.OnReceivedSslError(webview, new SslErrorHandler(), null);
    else if (e == "back")
        activity.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
    ShowUrl();
}
