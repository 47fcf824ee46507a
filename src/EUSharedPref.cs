/*
 * Saves and reads string preferences by key; GetEULink returns an empty string for a key never
 * saved.
 */
using Xamarin.Essentials;

namespace EmulatorUltra
{
    public class EUSharedPref
    {
        public static void SaveEULink(string key, string value)
        {
            Preferences.Set(key, value);
        }

        public static string GetEULink(string key)
        {
            return Preferences.Get(key, "");
        }
    }
}
