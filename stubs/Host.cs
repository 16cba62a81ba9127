// Stand-in for the Android host (Mono.Android, Android.Support.V7.App): only what MainActivity uses.
// What Android would show or hand to the system is printed, and kept in Stubs.Host.Printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stubs
{
    public static class Host
    {
        public static readonly List<string> Printed = new();

        public static void Print(string line)
        {
            Printed.Add(line);
            Console.WriteLine(line);
        }
    }
}

namespace Java.Lang { public class Object { } }
namespace Android.Runtime { public class GeneratedEnumAttribute : Attribute { } }
namespace Android.OS { public class Bundle { } }
namespace Android.Graphics { public class Bitmap { } }
namespace Android.Content.Res { public class Resources { } }
namespace Android.Views.Accessibility { public class AccessibilityEvent { } }
namespace Android.Net.Http { public class SslError { } }

namespace Android.Net
{
    public class Uri
    {
        string text;
        System.Uri uri;

        public string Scheme => uri?.Scheme;
        public string Host => uri?.Host;

        public static Uri Parse(string uriString)
        {
            System.Uri.TryCreate(uriString, System.UriKind.Absolute, out var uri);
            return new Uri { text = uriString, uri = uri };
        }

        public override string ToString() => text;
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string DownloadService = "download";

        /// <summary>
        /// Prints the intent where Android would start the matching activity.
        /// </summary>
        public void StartActivity(Intent intent) => Stubs.Host.Print($"intent: {intent.Action} {intent.Data}");

        /// <summary>
        /// Any name but the download service gives null here, while Android returns the matching
        /// system service.
        /// </summary>
        public object GetSystemService(string name) => name == DownloadService ? new Android.App.DownloadManager() : null;
    }

    public record Intent(string Action, Android.Net.Uri Data)
    {
        public const string ActionView = "android.intent.action.VIEW";
    }
}

namespace Android.Views
{
    public enum Keycode { Back = 4 }
    public enum KeyEventActions { Down = 0 }
    public record KeyEvent(KeyEventActions Action, Keycode KeyCode);
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0 }

    public class Toast
    {
        string text;

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Stubs.Host.Print("toast: " + text);
    }
}

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Theme, Icon;
        public bool MainLauncher;
    }

    public class Application
    {
        public static Android.Content.Context Context { get; } = new();
    }

    public enum DownloadVisibility { VisibleNotifyCompleted = 1 }

    public class DownloadManager
    {
        public class Request(Android.Net.Uri uri)
        {
            DownloadVisibility visibility;

            public void SetNotificationVisibility(DownloadVisibility visibility) => this.visibility = visibility;

            public override string ToString() => $"{uri} {visibility}";
        }

        /// <summary>
        /// Prints the request where Android would start the download.
        /// </summary>
        public void Enqueue(Request request) => Stubs.Host.Print("download: " + request);
    }

    // Reads the layout and strings from Resources/ beside the app, by the names in the app's Resource class.
    public class Activity : Android.Content.Context
    {
        readonly Dictionary<int, object> views = new();

        public bool IsFinishing { get; private set; }

        public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformResume() => OnResume();
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        /// <summary>
        /// Always returns false with no effect here, while Android's own Activity handles the Back
        /// key.
        /// </summary>
        public virtual bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;

        public void SetContentView(int layoutResID)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            // Each element with an id becomes a WebView if tagged WebView and an AdView otherwise;
            // Android inflates each view by its own type.
            foreach (var element in Xml("layout", ResourceName("Layout", layoutResID)).Descendants())
            {
                var id = (string)element.Attribute(android + "id");
                if (id != null)
                    views[(int)ResourceType("Id").GetField(id.Split('/')[1]).GetValue(null)] =
                        element.Name.LocalName == "WebView" ? new Android.Webkit.WebView(this) : new Android.Gms.Ads.AdView(this);
            }
        }

        /// <summary>
        /// An id with no view throws here, while Android's FindViewById gives null.
        /// </summary>
        public T FindViewById<T>(int id) => (T)views[id];

        public string GetString(int resId)
        {
            var name = ResourceName("String", resId);
            return Xml("values", "strings").Root.Elements().First(e => (string)e.Attribute("name") == name).Value;
        }

        public void Finish()
        {
            // Only raises the flag and prints; Android would also go on to pause and destroy the
            // activity.
            IsFinishing = true;
            Stubs.Host.Print("finished");
        }

        Type ResourceType(string kind) => GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind);

        string ResourceName(string kind, int id) => ResourceType(kind).GetFields().First(f => (int)f.GetValue(null) == id).Name;

        static XDocument Xml(string folder, string name) =>
            XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", folder, name + ".xml"));
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar
    {
        public bool IsShowing { get; private set; } = true;

        public void Hide() => IsShowing = false;
    }

    public class AppCompatActivity : Android.App.Activity
    {
        public ActionBar SupportActionBar { get; } = new();
    }
}

namespace Android.Webkit
{
    public interface IDownloadListener
    {
        void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled, DomStorageEnabled, AllowFileAccess, AllowContentAccess;
    }

    public class WebResourceResponse { }
    public class WebChromeClient { }
    public enum ClientError { Unknown = -1 }

    public class SslErrorHandler
    {
        public void Cancel() => Stubs.Host.Print("ssl: cancelled");
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, string url) => null;
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) { }
    }

    // Its pages are only a history of URLs: nothing is fetched.
    public class WebView(Android.Content.Context context)
    {
        readonly List<string> history = new();

        public Android.Content.Context Context => context;
        public WebSettings Settings { get; } = new();
        public WebViewClient WebViewClient { get; private set; } = new();
        public IDownloadListener DownloadListener { get; private set; }
        public string Url => history.LastOrDefault();

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) { }
        public void SetDownloadListener(IDownloadListener listener) => DownloadListener = listener;

        /// <summary>
        /// Runs the client callbacks at once and fetches nothing, where Android loads the page in
        /// the background.
        /// </summary>
        public void LoadUrl(string url)
        {
            history.Add(url);
            WebViewClient.OnPageStarted(this, url, null);
            WebViewClient.ShouldInterceptRequest(this, url);
            WebViewClient.OnPageFinished(this, url);
        }

        public bool CanGoBack() => history.Count > 1;

        public void GoBack()
        {
            if (CanGoBack())
                history.RemoveAt(history.Count - 1);
        }
    }
}
