/*
 * Checks MainActivity through the stub host: each test launches it with PerformCreate then
 * PerformResume, as Android would, drives its WebView client, download listener or Back key, and
 * asserts on the WebView's URL, the activity's flags and the lines the stubs printed. xUnit builds
 * a new instance for each test, so the constructor gives each one an empty temporary folder and an
 * empty print log.
 */
using System;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Webkit;
using Xunit;

namespace SoldeLin.Tests
{
    // One class, so that no two tests share the working folder at once.
    public class MainActivityTests
    {
        const string Site = "https://m.soldelin.example";

        public MainActivityTests()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // HOME and the working folder both point at the new folder, so the relative DB.db3
            // below and anything else written under either start empty.
            Environment.SetEnvironmentVariable("HOME", folder);
            Directory.SetCurrentDirectory(folder);
            // Printed is static and so shared by every launch; clearing it makes the Printed
            // helper count only this test's lines.
            Stubs.Host.Printed.Clear();
        }

        static MainActivity Launch()
        {
            var activity = new MainActivity();
            activity.PerformCreate(null);
            activity.PerformResume();
            return activity;
        }

        static WebView WebViewOf(MainActivity activity) => activity.FindViewById<WebView>(Resource.Id.webview);

        static void Request(string url)
        {
            var webview = WebViewOf(Launch());
            webview.WebViewClient.ShouldInterceptRequest(webview, url);
        }

        /// <summary>
        /// Loads a link in the WebView only when the client declines it, as Android does for a
        /// tapped link.
        /// </summary>
        static void Link(WebView webview, string url)
        {
            if (!webview.WebViewClient.ShouldOverrideUrlLoading(webview, url))
                webview.LoadUrl(url);
        }

        static void Back(MainActivity activity) => activity.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));

        static string[] Printed(string kind) => Stubs.Host.Printed.Where(l => l.StartsWith(kind)).ToArray();

        [Fact]
        public void LaunchOpensEnglishPageFullScreenWhenNothingOrAnotherSiteIsSaved()
        {
            var activity = Launch();
            var webview = WebViewOf(activity);

            Assert.Equal(Site + "/en", webview.Url);
            Assert.False(activity.SupportActionBar.IsShowing);
            Assert.True(webview.Settings.JavaScriptEnabled);
            Assert.True(webview.Settings.DomStorageEnabled);
            Assert.Single(Printed("ad: interstitial ca-app-pub-3940256099942544/1033173712 loaded"));

            // A saved URL from another site must not be reopened: the next launch still goes to
            // the English page.
            using (var db = new SQLite.SQLiteConnection("DB.db3"))
                db.Execute("INSERT INTO Web VALUES ('https://other.example/fr')");
            Assert.Equal(Site + "/en", WebViewOf(Launch()).Url);
        }

        [Fact]
        public void TranslationsRequestSavesLanguagePageForNextLaunch()
        {
            Request(Site + "/fr/locales/translations.json");
            Assert.Equal(Site + "/fr", WebViewOf(Launch()).Url);

            // After these two, the next launch opens /ar: the stylesheet request sets Arabic, and
            // the translations request from the cdn host must leave it unchanged.
            Request(Site + "/css/arabic.css");
            Request("https://cdn.soldelin.example/de/locales/translations.json");
            Assert.Equal(Site + "/ar", WebViewOf(Launch()).Url);
        }

        [Fact]
        public void ShareLinkOpensOutsideAndSiteLinkLoadsInside()
        {
            var webview = WebViewOf(Launch());

            Link(webview, "https://api.whatsapp.com/send?text=hi");
            Assert.Equal(Site + "/en", webview.Url);
            Assert.Equal(new[] { "intent: android.intent.action.VIEW https://api.whatsapp.com/send?text=hi" }, Printed("intent:"));

            Link(webview, Site + "/en/a");
            Assert.Equal(Site + "/en/a", webview.Url);
            Assert.Single(Printed("intent:"));
        }

        [Fact]
        public void DownloadGoesToDownloadManagerNotifyingWhenComplete()
        {
            WebViewOf(Launch()).DownloadListener.OnDownloadStart(Site + "/f.pdf", "", "", "application/pdf", 1);

            Assert.Equal(new[] { "download: " + Site + "/f.pdf VisibleNotifyCompleted" }, Printed("download:"));
        }

        [Fact]
        public void BackGoesBackThenFinishesOnFirstPage()
        {
            var activity = Launch();
            var webview = WebViewOf(activity);
            Link(webview, Site + "/en/a");
            Link(webview, Site + "/en/b");

            // History is /en, /en/a, /en/b: the first Back returns to /en/a, the second to /en,
            // and the third, with nothing left to go back to, finishes.
            Back(activity);
            Assert.Equal(Site + "/en/a", webview.Url);
            Back(activity);
            Assert.False(activity.IsFinishing);
            Back(activity);
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public void FailedLoadGoesBackAndSslErrorCancels()
        {
            var webview = WebViewOf(Launch());
            Link(webview, Site + "/en/a");

            webview.WebViewClient.OnReceivedError(webview, ClientError.Unknown, "", webview.Url);
            Assert.Equal(Site + "/en", webview.Url);
            webview.WebViewClient.OnReceivedSslError(webview, new SslErrorHandler(), null);
            Assert.Single(Printed("ssl: cancelled"));
        }

        [Fact]
        public void ResumeWithNetworkKeepsRunningAndLoadsBanner()
        {
            // The connectivity stub reports connected only when a network interface on this
            // machine is up, so this test needs one.
            var activity = Launch();

            Assert.False(activity.IsFinishing);
            Assert.Single(Printed("ad: banner loaded"));
        }
    }
}
