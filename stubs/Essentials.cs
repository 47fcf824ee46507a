// Stand-in for Xamarin.Essentials' Android side: only what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { None, Internet }

    public static class Connectivity
    {
        /// <summary>
        /// Internet whenever any non-loopback interface is up, without testing reachability; the
        /// real enum also has Unknown, Local and ConstrainedInternet.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkInterface.GetAllNetworkInterfaces()
            .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback) ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    // Kept in a file in the output folder, as a phone keeps an app's preferences.
    public static class Preferences
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "preferences.json");

        public static string Get(string key, string defaultValue)
        {
            lock (file)
                return Load().GetValueOrDefault(key, defaultValue);
        }

        public static void Set(string key, string value)
        {
            lock (file)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }

        static Dictionary<string, string> Load() => File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
    }
}
