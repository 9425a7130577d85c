using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Browser;
using CommonHelper;
using EdgeBrowser;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

public class MapBridgeTests
{
    const string Json = "{\"dashboardUrl\":\"http://localhost/map\",\r\n\t\"openMapAutomatically\":true}";
    readonly StringWriter output = new StringWriter();

    public MapBridgeTests() => Console.SetOut(output);

    static MapBridge Bridge(string configuration)
    {
        var bridge = new MapBridge();
        bridge.SetBridge(new ShellFrame(), configuration, 0);
        return bridge;
    }

    static EdgeWebView Window(MapBridge bridge) =>
        (EdgeWebView)typeof(MapBridge).GetProperty("ObjBrowser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bridge);

    [Fact]
    public void CreateBrowserOpensTheDashboardOnlyWhenConfigured()
    {
        var bridge = Bridge(Json);
        bridge.CreateBrowser();
        Assert.True(Window(bridge).Visible);
        Assert.Contains("loaded http://localhost/map", output.ToString());

        var hidden = Bridge(Json.Replace("true", "false"));
        hidden.CreateBrowser();
        Assert.False(Window(hidden).Visible);
        bridge.Dispose();
        hidden.Dispose();
    }

    [Fact]
    public void LicenceStatusLoadsNoPage()
    {
        var bridge = Bridge(Json);
        bridge.SetBridge(new ShellFrame(), "MFApplicationLicenseStatus: expired", 0);
        bridge.CreateBrowser();
        Assert.False(Window(bridge).Visible);
        bridge.ShowMap();
        Assert.DoesNotContain("loaded", output.ToString());
        bridge.Dispose();
    }

    [Fact]
    public void ShowMapShowsTheWindowWithoutCreateBrowserAndAfterTheUserClosedIt()
    {
        var bridge = Bridge(Json);
        bridge.ShowMap();
        Assert.True(Window(bridge).Visible);
        Assert.Contains("loaded http://localhost/map", output.ToString());
        Window(bridge).Close();
        Assert.False(Window(bridge).Visible);
        bridge.ShowMap();
        Assert.True(Window(bridge).Visible);
        bridge.Dispose();
    }

    [Fact]
    public void NavigateMapPostsTheFourValuesToThePage()
    {
        var bridge = Bridge(Json);
        bridge.CreateBrowser();
        bridge.NavigateMap("42", "Parcel", "10.5", "20.25");
        Assert.Contains("posted {\"objectId\":\"42\",\"externalObjectType\":\"Parcel\",\"xCoordinate\":\"10.5\",\"yCoordinate\":\"20.25\"}", output.ToString());
        bridge.Dispose();
    }

    [Fact]
    public void PageMessageIsBroadcastOnTheShell()
    {
        var bridge = Bridge(Json);
        bridge.CreateBrowser();
        ((WebView2)Window(bridge).Controls[0]).PostFromPage("7,9");
        Assert.Contains("m-files_arcgis_navigation 7,9", output.ToString());
        bridge.Dispose();
    }

    [Fact]
    public void DisposeClosesTheWindowForGood()
    {
        var bridge = Bridge(Json);
        bridge.CreateBrowser();
        bridge.Dispose();
        Assert.True(Window(bridge).IsDisposed);
        bridge.ShowMap();
    }

    [Fact]
    public void OnlyErrorsAreLoggedWithoutFullLogging()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
        Helper.WriteToApplicationLog("error", EventLogEntryType.Error, false);
        Helper.WriteToApplicationLog("info", EventLogEntryType.Information, false);
        Assert.Single(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
        Helper.WriteToApplicationLog("info", EventLogEntryType.Information, true);
        Assert.Equal(2, Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Length);
    }
}
