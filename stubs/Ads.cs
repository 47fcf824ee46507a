// Stand-in for the Adjust SDK and Play services' advertising id: ad services, not rebuilt.
using System;
using System.Threading.Tasks;
using Android.Content;

namespace Com.Adjust.Sdk
{
    public interface IOnDeviceIdsRead
    {
        void OnGoogleAdIdRead(string googleAdId);
    }

    public static class Adjust
    {
        public static string Adid = Guid.NewGuid().ToString("N");
        public static void AppWillOpenUrl(Android.Net.Uri url, Context context) { }
        public static void GetGoogleAdId(Context context, IOnDeviceIdsRead listener) =>
            Task.Run(() => listener.OnGoogleAdIdRead(Google.Ads.Identifier.AdvertisingIdClient.GetAdvertisingIdInfo(context).Id));
    }
}

namespace Google.Ads.Identifier
{
    public static class AdvertisingIdClient
    {
        static readonly string id = Guid.NewGuid().ToString();
        /// <summary>
        /// Returns one random id per process; the real client asks Google Play services and can
        /// throw.
        /// </summary>
        public static Info GetAdvertisingIdInfo(Context context) => new Info { Id = id };

        public class Info
        {
            public string Id;
        }
    }
}
