/*
 * Exercises MapBridge through SetBridge, CreateBrowser, ShowMap, NavigateMap and Dispose. Each
 * test reads the bridge's non-public ObjBrowser window by reflection and checks console output
 * captured in a StringWriter.
 */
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
    /// <summary>
    /// The only "true" in this JSON is openMapAutomatically, so replacing it turns automatic
    /// opening off.
    /// </summary>
    const string Json = "{\"dashboardUrl\":\"http://map/\",\r\n\t\"openMapAutomatically\":true}";
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test captures its own output.
    /// </summary>
    public MapBridgeTests() => Console.SetOut(output);

    static MapBridge Bridge(string configuration)
    {
        var bridge = new MapBridge();
        bridge.SetBridge(new ShellFrame(), configuration, 0);
        bridge.CreateBrowser();
        return bridge;
    }

    static EdgeWebView Window(MapBridge bridge) =>
        (EdgeWebView)typeof(MapBridge).GetProperty("ObjBrowser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bridge);

    [Fact]
    public void CreateBrowserOpensTheDashboardOnlyWhenConfigured()
    {
        Assert.True(Window(Bridge(Json)).Visible);
        Assert.Contains("loaded http://map/", output.ToString());
        Assert.False(Window(Bridge(Json.Replace("true", "false"))).Visible);
    }

    [Fact]
    public void LicenceStatusLoadsNoPage()
    {
        var bridge = new MapBridge();
        bridge.SetBridge(null, Json, 0);
        // A bare status string replaces the JSON here, and the test expects that no page is
        // loaded, even after ShowMap.
        bridge.SetBridge(null, "MFApplicationLicenseStatus", 0);
        bridge.CreateBrowser();
        Assert.False(Window(bridge).Visible);
        bridge.ShowMap();
        Assert.DoesNotContain("loaded", output.ToString());
    }

    [Fact]
    public void ShowMapShowsTheWindowWithoutCreateBrowserAndAfterTheUserClosedIt()
    {
        var bridge = new MapBridge();
        bridge.SetBridge(null, Json, 0);
        bridge.ShowMap();
        var window = Window(bridge);
        Assert.True(window.Visible);
        Assert.Contains("loaded http://map/", output.ToString());
        // Close reports UserClosing, so the form is hidden rather than disposed, and ShowMap can
        // reuse it.
        window.Close();
        bridge.ShowMap();
        Assert.True(window.Visible && !window.IsDisposed);
    }

    [Fact]
    public void NavigateMapPostsTheFourValuesToThePage()
    {
        Bridge(Json).NavigateMap("1", "2", "3", "4");
        Assert.Contains("posted {\"objectId\":\"1\",\"externalObjectType\":\"2\",\"xCoordinate\":\"3\",\"yCoordinate\":\"4\"}", output.ToString());
    }

    [Fact]
    public void PageMessageIsBroadcastOnTheShell()
    {
        ((WebView2)Window(Bridge(Json)).Controls[0]).PostFromPage("7,9");
        // Expected broadcast: a fixed message name, then the page's string.
        Assert.Contains("m-files_arcgis_navigation 7,9", output.ToString());
    }

    [Fact]
    public void DisposeClosesTheWindowForGood()
    {
        var bridge = Bridge(Json);
        bridge.Dispose();
        Assert.True(Window(bridge).IsDisposed);
        bridge.ShowMap();
        // After Dispose, ShowMap is expected to supply a new window that is not disposed.
        Assert.False(Window(bridge).IsDisposed);
    }

    [Fact]
    public void OnlyErrorsAreLoggedWithoutFullLogging()
    {
        // The temp file name plus "d" gives a directory path that is not yet used.
        var dir = Path.GetTempFileName() + "d";
        // Directs event log writes to files under that directory, one file per entry, which
        // Entries counts.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
        int Entries() => Directory.GetFiles(dir + "/Application").Length;
        Helper.WriteToApplicationLog("error", EventLogEntryType.Error, false);
        Helper.WriteToApplicationLog("info", EventLogEntryType.Information, false);
        // The Information entry without fullLogging was dropped, leaving only the error.
        Assert.Equal(1, Entries());
        Helper.WriteToApplicationLog("info", EventLogEntryType.Information, true);
        Assert.Equal(2, Entries());
    }
}
