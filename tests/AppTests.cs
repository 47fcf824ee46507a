/*
 * Drives the app on the stub phone: tests write preferences, launch with or without a link, then
 * check the web view's address, the foreground activity and saved values. The no-network test runs
 * the program as a child process and reads its console output.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Webkit;
using Com.Adjust.Sdk;
using EmulatorUltra;
using Google.Ads.Identifier;
using Phone;
using Xunit;

// One class: the tests share the phone's foreground activity and the preferences file.
public class AppTests
{
    /// <summary>
    /// Marking first as y skips the first-launch wait; returns the web view, or null if the screen
    /// has none.
    /// </summary>
    static WebView LaunchReturningUser(string link)
    {
        EUSharedPref.SaveEULink("first", "y");
        Device.Launch(link);
        return Device.Foreground.FindViewById<WebView>(Resource.Id.mywebview);
    }

    [Fact]
    public void LinkOpensContentPage()
    {
        EUSharedPref.SaveEULink("GPSADDID", "ad-1");
        EUSharedPref.SaveEULink("isdeeplink", "");
        // Adid stays null for 1.5 s, so adjustId=adjust-1 below matches only if the launch waits
        // for it.
        Adjust.Adid = null;
        Task.Delay(1500).ContinueWith(t => Adjust.Adid = "adjust-1");
        var page = LaunchReturningUser("emulatorultra://promo?a=1&b=2");
        // referringLink is the launch link URL-encoded; deviceId is the 16 hex characters the stub
        // reads from machine-id.
        Assert.Matches("^https://content\\.example/\\?packageName=com\\.emulatorultra\\.app&lang=[a-z]+&deviceId=[0-9a-f]{16}&isPremium=false&referringLink="
            + Regex.Escape(WebUtility.UrlEncode("emulatorultra://promo?a=1&b=2")) + "&gpsAdid=ad-1&adjustId=adjust-1&fScheme=emulatorultra%3A%2F%2Fgame%3F$", page.Url);
        Assert.Equal(page.Url, EUSharedPref.GetEULink("Content"));
        Assert.Equal("true", EUSharedPref.GetEULink("isdeeplink"));
    }

    [Fact]
    public void PageLinksRouteByScheme()
    {
        var page = LaunchReturningUser("emulatorultra://promo");
        var app = MainActivity.instance;
        page.Follow("https://content.example/next");
        Assert.Equal("https://content.example/next", page.Url);
        Assert.Same(app, Device.Foreground);

        // A game link opens EUActivity, keeps its query in schemaurl and turns ads off.
        page.Follow("emulatorultra://game?level=2");
        var screen = Assert.IsType<EUActivity>(Device.Foreground);
        Assert.Equal("level=2", app.schemaurl);
        Assert.False(app.showads);

        // A game link without a query opens a fresh EUActivity and leaves schemaurl unchanged.
        page.Follow("emulatorultra://game");
        Assert.NotSame(screen, Assert.IsType<EUActivity>(Device.Foreground));
        Assert.Equal("level=2", app.schemaurl);

        page = LaunchReturningUser("emulatorultra://promo");
        // No activity here takes market:, yet the test expects the app to end on EUActivity with
        // ads off.
        page.Follow("market://details?id=x");
        Assert.IsType<EUActivity>(Device.Foreground);
        Assert.False(MainActivity.instance.showads);
    }

    [Fact]
    public void LaunchWithoutLinkWaitsForReferringLinkOnlyFirstTime()
    {
        EUSharedPref.SaveEULink("first", "");
        EUSharedPref.SaveEULink("referringLink", "");
        var clock = Stopwatch.StartNew();
        Device.Launch(null);
        // With first and referringLink unset, the first launch waits at least 11 s; Launch gives
        // up at 30.
        Assert.InRange(clock.Elapsed.TotalSeconds, 11, 30);
        Assert.IsType<EUActivity>(Device.Foreground);
        Assert.Equal("y", EUSharedPref.GetEULink("first"));

        clock.Restart();
        Device.Launch(null);
        Assert.InRange(clock.Elapsed.TotalSeconds, 0, 2);
        Assert.IsType<EUActivity>(Device.Foreground);
    }

    [Fact]
    public void AdvertisingIdIsSavedOnce()
    {
        var app = new MainActivity();
        EUSharedPref.SaveEULink("GPSADDID", "saved");
        app.OnGoogleAdIdRead("other");
        Assert.Equal("saved", EUSharedPref.GetEULink("GPSADDID"));

        EUSharedPref.SaveEULink("GPSADDID", "");
        LaunchReturningUser("emulatorultra://promo");
        var id = AdvertisingIdClient.GetAdvertisingIdInfo(app).Id;
        // The ad id arrives from a thread-pool task, so the check polls for up to 5 s.
        Assert.True(SpinWait.SpinUntil(() => MainActivity.instance.vplAdid == id && EUSharedPref.GetEULink("GPSADDID") == id, 5000));
    }

    [Fact]
    public void NoNetworkShowsDialogAndEnds()
    {
        // unshare -n leaves the child only loopback, so the stub reports no network; closing its
        // input answers the dialog at once.
        var start = new ProcessStartInfo("unshare", "-n dotnet " + typeof(Device).Assembly.Location) { RedirectStandardOutput = true, RedirectStandardInput = true };
        using var run = Process.Start(start);
        run.StandardInput.Close();
        var output = run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        Assert.Contains("Dialog Internet: Internet not available", output);
        Assert.DoesNotContain("Page", output);
        // 137 is 128 plus signal 9, the exit status of a process ended by SIGKILL.
        Assert.Equal(137, run.ExitCode);
    }
}
