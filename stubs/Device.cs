// The stand-in phone: opens the app as Android does and prints what a screen would show.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Webkit;

namespace Phone
{
    public static class Device
    {
        public static Activity Foreground;
        internal static readonly ManualResetEventSlim Shown = new ManualResetEventSlim();

        static void Main(string[] args)
        {
            Launch(args.FirstOrDefault());
            foreach (var url in args.Skip(1))
                Foreground.Views.OfType<WebView>().FirstOrDefault()?.Follow(url);
        }

        // Returns once the app shows something, or after 30 s.
        public static void Launch(string link)
        {
            Shown.Reset();
            Open(new Intent(Intent.ActionView, link == null ? null : Android.Net.Uri.Parse(link)), null);
            Shown.Wait(30000);
        }

        internal static void Start(Intent intent, Type type)
        {
            Open(intent, type);
            Shown.Set();
        }

        // Only this app is installed: a link that none of its activities takes throws, as on Android.
        static void Open(Intent intent, Type type)
        {
            var scheme = intent.Data?.ToString().Split(':')[0];
            type ??= typeof(Device).Assembly.GetTypes().FirstOrDefault(t => scheme == null
                ? t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true
                : t.GetCustomAttribute<IntentFilterAttribute>()?.DataScheme == scheme);
            if (type == null)
                throw new ActivityNotFoundException("No app opens " + intent.Data);
            Console.WriteLine("Opening " + type.Name);
            Foreground = (Activity)Activator.CreateInstance(type);
            Foreground.Intent = intent;
            Foreground.Create();
        }
    }
}
