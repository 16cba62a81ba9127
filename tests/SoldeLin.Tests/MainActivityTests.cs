using System;
using System.IO;
using System.Linq;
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
            Environment.SetEnvironmentVariable("HOME", folder);
            Directory.SetCurrentDirectory(folder);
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

        static string[] Printed(string kind) => Stubs.Host.Printed.Where(l => l.StartsWith(kind)).ToArray();

        [Fact]
        public void LaunchWithNothingSavedOpensEnglishPageFullScreen()
        {
            var activity = Launch();
            var webview = WebViewOf(activity);

            Assert.Equal(Site + "/en", webview.Url);
            Assert.False(activity.SupportActionBar.IsShowing);
            Assert.True(webview.Settings.JavaScriptEnabled);
            Assert.True(webview.Settings.DomStorageEnabled);
            Assert.Single(Printed("ad: interstitial ca-app-pub-3940256099942544/1033173712 loaded"));
        }
    }
}
