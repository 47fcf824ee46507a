// Stand-in for Mono.Android and AndroidX: only what src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Java.Lang { public class Object { } }
namespace Android.Runtime { public class GeneratedEnumAttribute : Attribute { } }

namespace Java.Util
{
    public class Locale
    {
        public static Locale Default = new Locale();
        /// <summary>
        /// The language comes from the .NET current culture, with en for the invariant one, not
        /// from the device's locale.
        /// </summary>
        public string Language => CultureInfo.CurrentCulture.Name == "" ? "en" : CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
    }
}

namespace Android.Net
{
    public class Uri
    {
        string text;
        public static Uri Parse(string text) => new Uri { text = text };
        public override string ToString() => text;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }
    public enum Permission { }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;
        public static void KillProcess(int pid) => System.Diagnostics.Process.GetProcessById(pid).Kill();
    }

    public abstract class AsyncTask<TParams, TProgress, TResult>
    {
        protected abstract TResult RunInBackground(params TParams[] @params);
        /// <summary>
        /// Runs only RunInBackground on the thread pool and drops its result; Android's AsyncTask
        /// also calls OnPreExecute and OnPostExecute.
        /// </summary>
        public void Execute(params TParams[] @params) => System.Threading.Tasks.Task.Run(() => RunInBackground(@params));
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Reads the first 16 characters of /etc/machine-id and gives null for any other name,
            /// where Android reads its secure settings.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? File.ReadAllText("/etc/machine-id").Substring(0, 16) : null;
        }
    }
}

namespace Android.Content
{
    public class ContentResolver { }
    public class DialogClickEventArgs : EventArgs { }
    public class ActivityNotFoundException : Exception { public ActivityNotFoundException(string message) : base(message) { } }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public Android.Net.Uri Data;
        /// <summary>
        /// The action is ignored here, while Android's Intent keeps it.
        /// </summary>
        public Intent(string action, Android.Net.Uri uri) { Data = uri; }
    }

    public class Context
    {
        public string PackageName => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties/AndroidManifest.xml")).Root.Attribute("package").Value;
        public ContentResolver ContentResolver = new ContentResolver();
    }
}

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Icon, Theme;
        public bool NoHistory, MainLauncher;
        public Android.Content.PM.ConfigChanges ConfigurationChanges;
    }

    public class IntentFilterAttribute : Attribute
    {
        public string[] Categories;
        public string DataScheme;
        public IntentFilterAttribute(string[] actions) { }
    }

    public static class Application
    {
        public static Context Context = new Context();
    }

    public class AlertDialog
    {
        string title, message, button;
        EventHandler<DialogClickEventArgs> click;

        public class Builder
        {
            public Builder(Context context) { }
            public AlertDialog Create() => new AlertDialog();
        }

        public void SetTitle(string title) => this.title = title;
        public void SetMessage(string message) => this.message = message;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) { button = text; click = handler; }

        // A line on standard input, or its end, is the tap on the button.
        public void Show()
        {
            Console.WriteLine($"Dialog {title}: {message} [{button}]");
            Phone.Device.Shown.Set();
            Console.ReadLine();
            click(this, new DialogClickEventArgs());
        }
    }

    public class Activity : Context
    {
        public Intent Intent;
        internal List<View> Views = new List<View>();
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        internal void Create() => OnCreate(null);
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnBackPressed() { }
        public void StartActivity(Type type) => Phone.Device.Start(new Intent(null, null), type);
        public void StartActivity(Intent intent) => Phone.Device.Start(intent, null);

        /// <summary>
        /// Creates one flat list of views from the layout file, throwing for a tag with no View
        /// class here, where Android inflates a nested view tree.
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            var name = typeof(EmulatorUltra.Resource.Layout).GetFields().First(f => (int)f.GetValue(null) == layoutResID).Name;
            Views = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources/layout", name + ".xml")).Root.DescendantsAndSelf().Select(element =>
            {
                var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName && typeof(View).IsAssignableFrom(t)));
                var id = (string)element.Attribute((XNamespace)"http://schemas.android.com/apk/res/android" + "id");
                if (id != null)
                    view.Id = (int)typeof(EmulatorUltra.Resource.Id).GetField(id.Split('/')[1]).GetValue(null);
                return view;
            }).ToList();
        }

        public T FindViewById<T>(int id) where T : View => Views.OfType<T>().FirstOrDefault(v => v.Id == id);
    }
}

namespace Android.Views
{
    public class View { public int Id; }
}

namespace Android.Widget
{
    public class Toolbar : View { }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        public bool JavaScriptEnabled, DomStorageEnabled, AllowFileAccessFromFileURLs, AllowFileAccess, AllowUniversalAccessFromFileURLs;
    }

    public class WebViewClient
    {
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    // The page is not fetched or drawn: LoadUrl prints its address.
    public class WebView : View
    {
        WebViewClient client;
        public WebSettings Settings = new WebSettings();
        public string Url { get; private set; }
        public void SetWebViewClient(WebViewClient client) => this.client = client;

        public void LoadUrl(string url)
        {
            Console.WriteLine("Page " + url);
            Url = url;
            client.OnPageFinished(this, url);
            Phone.Device.Shown.Set();
        }

        /// <summary>
        /// Stands for a tap on a link in the page; Android's WebView has no such method.
        /// </summary>
        public void Follow(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, url) && url != Url)
                LoadUrl(url);
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}
