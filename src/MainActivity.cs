/*
 * Startup screen that records how the app was opened and then routes the user either to EUActivity
 * or to a WebView page built from stored identifiers. OnCreate saves any incoming link, starts the
 * advertising-ID lookups and, when online, hands off to checkReflinkvpl. That method waits for a
 * stored referring link and then calls either nativevpl or gotovplLink. gotovplLink writes the
 * page URL under "Content", and vplopenwebview loads it. Values pass between these steps through
 * EUSharedPref keys ("referringLink", "GPSADDID", "first", "isdeeplink", "Content"), so a step
 * that reads a key depends on an earlier step having written it.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Xamarin.Essentials;
using Android.Webkit;
using Android.Widget;
using System.Net;
using Com.Adjust.Sdk;
using Java.Util;
using Android.Provider;
using Google.Ads.Identifier;

namespace EmulatorUltra
{
    /// <summary>
    /// The intent filter lets links with the emulatorultra scheme start this activity, and
    /// Intent.Data then carries the link. The listed config changes stop the activity from being
    /// recreated on rotation or resize, so the polling and the WebView survive them. NoHistory
    /// drops the activity from the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "Emulator Ultra", Icon = "@mipmap/ic_launcher", MainLauncher = true, NoHistory = true, Theme = "@style/Theme.Design", ConfigurationChanges = ConfigChanges.SmallestScreenSize | ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.Orientation)]
    [IntentFilter(new string[] { "android.intent.action.VIEW" }, Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "emulatorultra")]


    public class MainActivity : AndroidX.AppCompat.App.AppCompatActivity, IOnDeviceIdsRead
    {
        public string vplpackagename;
        // Set on each OnCreate, so it points at the most recently created instance.
        internal static MainActivity instance
        {
            get; private set;
        }

        // Receives the query part of an in-app scheme link from maniaWebClient before EUActivity
        // starts.
        public string schemaurl = "";
        public string vplAdid = "";
        public bool showads = true;
        private WebView vplWebViewM;

        Toolbar toolbar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Platform.Init(this, savedInstanceState);
            instance = this;
            var uri = Intent.Data;
            // Passes the launch link, which may be null, to Adjust. GetGoogleAdId reports back
            // through OnGoogleAdIdRead.
            Adjust.AppWillOpenUrl(uri, this);
            Adjust.GetGoogleAdId(this, this);
            PackageNameDroid packageName = new PackageNameDroid();
            vplpackagename = packageName.PackageName;
            // The result is discarded, but the call can hold this thread for up to six one-second
            // waits.
            getvpladdid();
            try
            {
                if (uri != null && uri.ToString() != "")
                {
                    // The link is stored URL-encoded, so it can later be appended as a single
                    // query value in gotovplLink.
                    EUSharedPref.SaveEULink("referringLink", WebUtility.UrlEncode(uri.ToString()));
                }
            }
            catch (Exception ex) { }


            vplAdid = EUSharedPref.GetEULink("GPSADDID");
            // Only when no ID is stored yet does the background task fetch one and save it.
            if (vplAdid == "" || vplAdid == null)
            {
                GetmaniaTask task = new GetmaniaTask(this);
                task.Execute();
            }
            NetworkAccess accessType = Connectivity.NetworkAccess;
            if (accessType == NetworkAccess.Internet)
            {
                checkReflinkvpl();
            }
            else
            {

                var builder = new Android.App.AlertDialog.Builder(this);
                Android.App.AlertDialog alert = builder.Create();
                alert.SetTitle("Internet");
                alert.SetMessage("Internet not available, Cross check your internet connectivity and try again");
                // The dialog's only button ends the whole process, so the app cannot continue
                // offline.
                alert.SetButton("OK", (c, ev) =>
                {
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                });
                alert.Show();
            }
        }

        // Saves the Google ad ID only if nothing is stored yet and the ID is non-empty, so a value
        // already written by GetmaniaTask is kept.
        public void OnGoogleAdIdRead(string googleAdId)
        {
            if (EUSharedPref.GetEULink("GPSADDID") == "" && googleAdId != "")
            {
                EUSharedPref.SaveEULink("GPSADDID", googleAdId);
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        public class macchemaClient : WebViewClient
        {
            private MainActivity maActivity;
            public macchemaClient(MainActivity maActivity)
            {
                this.maActivity = maActivity;
            }
        }
        public class GetmaniaTask : AsyncTask<string, Java.Lang.Object, string>
        {
            private readonly MainActivity mamainactivity;
            public GetmaniaTask(MainActivity mamainactivity)
            {
                this.mamainactivity = mamainactivity;
            }
            /// <summary>
            /// Runs off the UI thread. If the lookup throws, or the ID is null so that ToString
            /// throws, it returns "Error" and saves nothing.
            /// </summary>
            protected override string RunInBackground(params string[] @params)
            {
                try
                {
                    var adinfo = AdvertisingIdClient.GetAdvertisingIdInfo(mamainactivity);
                    var maadid = adinfo.Id;
                    mamainactivity.vplAdid = maadid.ToString();
                    EUSharedPref.SaveEULink("GPSADDID", maadid);
                    return maadid;
                }
                catch
                {
                    return "Error";
                }
            }


        }


        public class maniaWebClient : WebViewClient
        {
            private readonly MainActivity mainactivity;
            public maniaWebClient(MainActivity mainactivity)
            {
                this.mainactivity = mainactivity;
            }


            /// <summary>
            /// Reaches EUActivity only when the base call throws.
            /// </summary>
            public override void OnPageFinished(WebView view, string url)
            {
                try
                {

                    base.OnPageFinished(view, url);

                }
                catch
                {
                    mainactivity.nativevpl();
                }

            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {

                if (url.StartsWith("emulatorultra://"))
                {

                    var vplschemaurl = url.Replace("emulatorultra://game", "");
                    if (vplschemaurl != "" && vplschemaurl != "?")
                    {
                        if (vplschemaurl.StartsWith("?"))
                        {
                            vplschemaurl = vplschemaurl.Remove(0, 1);

                        }
                        mainactivity.schemaurl = vplschemaurl;
                        mainactivity.showads = false;
                        mainactivity.vplSchemalayout();
                    }
                    else
                    {
                        mainactivity.nativevpl();
                    }



                    return true;
                }
                else if (url.StartsWith("http"))
                {
                    // Loads the page in the same view. Returning false also lets the WebView
                    // handle the URL itself.
                    view.LoadUrl(url);
                    return false;
                }
                else
                {

                    // For any other scheme, EUActivity opens and the system is also asked to show
                    // the URL. If no app can handle it, the ActivityNotFoundException is
                    // swallowed.
                    mainactivity.nativevpl();
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                    try
                    {
                        mainactivity.StartActivity(intent);
                    }
                    catch (ActivityNotFoundException) { }
                    mainactivity.showads = false;

                    return true;

                }

            }

        }


        public void nativevpl()
        {
            StartActivity(typeof(EUActivity));

        }
        public void vplSchemalayout()
        {

            StartActivity(typeof(EUActivity));
        }


        // Polls Adjust.Adid once a second until it is non-empty. The counter breaks after the
        // sixth wait (count 0 through 5), so this blocks for at most about six seconds and may
        // still return null or empty.
        public string getvpladdid()
        {

            try
            {
                string addid = Adjust.Adid;
                int count = 0;
                while (addid == null || addid == "")
                {
                    Task.Delay(1000).Wait();
                    addid = Adjust.Adid;
                    if (count == 5)
                    {
                        break;
                    }
                    count++;
                }
                return addid;
            }
            catch (Exception)
            {
                return "";
            }
        }

        // On first launch ("first" not "y"), checks for a referring link up to 23 times at 500 ms,
        // about 11.5 seconds. Later launches decide at once.
        public async void checkReflinkvpl()
        {
            if (EUSharedPref.GetEULink("first") != "y")
            {
                int count = 0;
                while (count < 23)
                {
                    if (EUSharedPref.GetEULink("referringLink") == "")
                    {


                        await Task.Delay(500);
                        count++;
                        continue;
                    }
                    else
                    {
                        // Setting 24 keeps the count at or above 23 after the break. Because a
                        // timeout also leaves count at 23, the block below runs in both cases.
                        count = 24;

                        break;
                    }
                }
                if (count >= 23)
                {
                    // Marks the first run as finished, so later launches skip the wait.
                    EUSharedPref.SaveEULink("first", "y");
                    if (EUSharedPref.GetEULink("referringLink") == "")
                    {

                        nativevpl();
                    }
                    else
                    {
                        EUSharedPref.SaveEULink("isdeeplink", "true");
                        gotovplLink();
                    }
                }
            }
            else
            {
                if (EUSharedPref.GetEULink("referringLink") == "")
                {

                    nativevpl();
                }
                else
                {
                    EUSharedPref.SaveEULink("isdeeplink", "true");
                    gotovplLink();
                }
            }
        }
        // Left empty, so the back button does nothing on this screen.
        public override void OnBackPressed()
        {
        }
        public void gotovplLink()
        {
            // Reads the stored ad ID again, since GetmaniaTask or OnGoogleAdIdRead may have saved
            // it after OnCreate.
            vplAdid = EUSharedPref.GetEULink("GPSADDID");

            var adjustId = getvpladdid();

            var lang = Locale.Default.Language;
            string urllink = "https://content.example/?packageName=" + vplpackagename + "&lang="+lang;

            urllink = urllink + "&deviceId=" + Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
            // The referring link is appended without further encoding because it was encoded when
            // it was saved.
            urllink = urllink + "&isPremium=false&referringLink=" + EUSharedPref.GetEULink("referringLink") +
             "&gpsAdid=" + vplAdid + "&adjustId=" + adjustId;
            urllink += "&fScheme=emulatorultra%3A%2F%2Fgame%3F";
            // Stored first, because vplopenwebview reads the URL back from this key rather than
            // taking a parameter.
            EUSharedPref.SaveEULink("Content", urllink);
            vplopenwebview();

        }
        public void vplopenwebview()
        {
            // Replaces the current layout, so this must run on the UI thread after OnCreate.
            SetContentView(Resource.Layout.manialayout);


            var vplmyWebView = FindViewById<WebView>(Resource.Id.mywebview);


            vplmyWebView.Settings.JavaScriptEnabled = true;
            vplmyWebView.Settings.DomStorageEnabled = true;
            vplmyWebView.Settings.AllowFileAccessFromFileURLs = false;
            vplmyWebView.Settings.AllowFileAccess = true;
            vplmyWebView.Settings.AllowUniversalAccessFromFileURLs = false;

            // maniaWebClient routes scheme links and non-http URLs away from the WebView.
            vplmyWebView.SetWebViewClient(new maniaWebClient(this));
            vplmyWebView.LoadUrl(EUSharedPref.GetEULink("Content"));

        }



    }

    /// <summary>
    /// Supplies the application package name that gotovplLink sends as the packageName query value.
    /// </summary>
    public class PackageNameDroid : IPackageName
    {
        public string PackageName => Android.App.Application.Context.PackageName;
    }
}
