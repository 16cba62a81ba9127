/*
 * Hosts a full-screen WebView for the mobile site, with a banner ad loaded on each resume and an
 * interstitial ad requested once in OnCreate. The last chosen language page is remembered: the
 * nested WebViewClient watches outgoing requests, replaces the stored SqliteDB row when it sees a
 * translations file or an "arabic" URL, and OnCreate reopens that page on the next launch if
 * IsSiteUrl accepts it. The back key walks WebView history before closing, downloads go to the
 * system DownloadManager, and three share-link prefixes open outside the WebView.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.Accessibility;
using Android.Widget;
using Android.Content;
using Android.Webkit;
using System.Collections.Generic;
using System.Linq;
using System;
using Android.Graphics;

namespace SoldeLin
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme", MainLauncher = true, Icon = "@drawable/ic_launcher_round")]
    public class MainActivity : AppCompatActivity
    {
        Android.Gms.Ads.AdView mAdView;
        Android.Gms.Ads.InterstitialAd mInterstitialAd;

        /// <summary>
        /// Runs on every return to the foreground. With no connection it shows a short toast and
        /// finishes the activity, then the banner ad is requested; any exception here is swallowed
        /// so the activity stays up.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                if (!IsInternetAvailable())
                {
                    Toast.MakeText(this, "تأكد من الاتصال بالانترنت", ToastLength.Short).Show();
                    Finish();
                }
                mAdView = FindViewById<Android.Gms.Ads.AdView>(Resource.Id.adView);
                var adRequest = new Android.Gms.Ads.AdRequest.Builder().Build();
                mAdView.LoadAd(adRequest);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Any exception from the connectivity plugin is treated as being offline.
        /// </summary>
        public bool IsInternetAvailable()
        {
            try
            {
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        private Android.Webkit.WebView webview;

        /// <summary>
        /// Back presses are consumed: the WebView goes back one page if it can, otherwise the
        /// activity finishes. Returning true stops the base class from also handling the key.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down && keyCode == Keycode.Back)
            {
                if (webview.CanGoBack())
                {
                    webview.GoBack();
                }
                else
                {
                    Finish();
                }
                return true;
            }
            return base.OnKeyDown(keyCode, e);

        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.activity_main);
                // Hiding the action bar lets the WebView fill the screen.
                SupportActionBar.Hide();
                // A separate try keeps an ad failure from skipping the WebView setup below.
                try
                {
                    mInterstitialAd = new Android.Gms.Ads.InterstitialAd(this);
                    mInterstitialAd.AdUnitId = GetString(Resource.String.adsinterstitial);
                    var adRequest = new Android.Gms.Ads.AdRequest.Builder().Build();
                    mInterstitialAd.LoadAd(adRequest);
                }
                catch
                {

                }

                webview = FindViewById<Android.Webkit.WebView>(Resource.Id.webview);
                // The client is installed before any LoadUrl, so the very first requests already
                // pass through ShouldInterceptRequest.
                webview.SetWebViewClient(new client());
                webview.Settings.JavaScriptEnabled = true;
                webview.Settings.DomStorageEnabled = true;
                webview.SetWebChromeClient(new WebChromeClient());
                webview.Settings.AllowFileAccess = true;
                webview.Settings.AllowContentAccess = true;

                // Only the first row is read; the client deletes all rows before each insert.
                var sqldb = new SqliteDB();
                var savedPage = sqldb.selectAll().FirstOrDefault();
                // Falls back to the English start page when nothing is stored or the stored URL
                // fails the site check.
                if (savedPage == null || !IsSiteUrl(savedPage.URL))
                {
                    webview.LoadUrl("https://m.soldelin.example/en");
                }
                else
                {
                    webview.LoadUrl(savedPage.URL);
                }

                webview.SetDownloadListener(new downloadListener(this));
            }
            catch
            {
            }
        }

        private static bool IsSiteUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            var uri = Android.Net.Uri.Parse(url);
            return string.Equals(uri.Scheme, "https", StringComparison.OrdinalIgnoreCase)
                && string.Equals(uri.Host, "m.soldelin.example", StringComparison.OrdinalIgnoreCase);
        }


        class downloadListener : Java.Lang.Object, IDownloadListener
        {
            Activity activity;

            public downloadListener(Activity activity)
            {
                this.activity = activity;
            }

            /// <summary>
            /// Hands the URL to the system DownloadManager, which shows a notification while
            /// downloading and after completion.
            /// </summary>
            public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
            {
                var downloadManager = (DownloadManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.DownloadService);
                var request = new DownloadManager.Request(Android.Net.Uri.Parse(url));
                request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
                downloadManager.Enqueue(request);
            }
        }
        class client : WebViewClient
        {

            public override WebResourceResponse ShouldInterceptRequest(WebView view, string url)
            {
                try
                {
                    Console.WriteLine(url);
                    if (url.IndexOf("/translations.json") > -1 && url.IndexOf("locales") > -1)
                    {
                        var languagePage = url.Remove(url.IndexOf("/translations.json")).Replace("/locales", "");
                        if (IsSiteUrl(languagePage))
                        {
                            var sqldb = new SqliteDB();
                            sqldb.deleteAll();
                            sqldb.Insert(languagePage);
                        }
                    }
                    // Runs after the translations branch, so a URL matching both leaves the Arabic
                    // start page stored.
                    if (url.IndexOf("arabic") > -1)
                    {
                        var sqldb = new SqliteDB();
                        sqldb.deleteAll();
                        sqldb.Insert("https://m.soldelin.example/ar");
                    }
                }
                catch (System.Exception)
                {
                }
                // The base response is returned in every case, so interception only records the
                // page and never alters what loads.
                return base.ShouldInterceptRequest(view, url);
            }
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
            }
            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {

                // On a load error the WebView steps back one page before the base handling runs.
                view.GoBack();
                base.OnReceivedError(view, errorCode, description, failingUrl);
            }

            public override void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
            {
                // Cancelling the handler aborts any load with a certificate error instead of
                // proceeding.
                handler.Cancel();
                base.OnReceivedSslError(view, handler, error);
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // Share links for these three services are opened with an ACTION_VIEW intent and
                // return true so the WebView does not load them; every other URL returns false and
                // loads inside the WebView.
                if (url != null && (url.StartsWith("https://api.whatsapp.com/send") || url.StartsWith("https://telegram.me/share") || url.StartsWith("https://www.facebook.com/sharer")))
                {
                    view.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
                    return true;
                }
                return false;
            }

            public override void OnPageFinished(WebView view, string url)
            {


                base.OnPageFinished(view, url);
            }

        }
    }
}
