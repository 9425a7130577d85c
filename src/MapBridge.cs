/*
 * Connects a host shell frame to an embedded Edge map window. SetBridge must run first, because it
 * stores the shell frame, builds the Configuration and sets the window handle that CreateBrowser
 * and ShowMap pass to the browser. The constructor points the OnMapClicked event at MapClicked,
 * and each browser window is wired to that event. A click in the map therefore ends as a message
 * broadcast through the shell's ShellUI.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;


namespace Browser
{
    public class MapBridge
    {
        private object shellFrame;
        private CommonHelper.Configuration Configuration { get; set; }
        private string DashboardUrl { get; set; }
        private EdgeBrowser.EdgeWebView ObjBrowser { get; set; }
        private IntPtr MFilesWindowHandle { get; set; }
        public event EventHandler OnMapClicked;
        public bool FullLogging { get; set; }

        public MapBridge()
        {
            OnMapClicked = MapClicked;

        }

        public void Dispose()
        {
            // Dispose the Embedded browser.
            if (ObjBrowser != null)
                ObjBrowser.CloseView();
        }

        public void SetBridge(object shellFrame, object arcGisConfiguration, int mfilesWindowHandle)
        {
            this.shellFrame = shellFrame;
            // The argument is converted to string at run time through dynamic binding; a null
            // value makes StartsWith below throw.
            string key = (dynamic)arcGisConfiguration;
            // A value with this prefix is taken as a license status, not JSON. DashboardUrl and
            // FullLogging then keep their defaults of null and false.
            if (key.StartsWith("MFApplicationLicenseStatus"))
            {
                Configuration = new CommonHelper.Configuration();
                Configuration.licenceValid = false;
                Configuration.openMapAutomatically = false;
            }
            else
            {
                // Tabs and line breaks are removed before parsing, including any inside JSON
                // string values.
                key = key.Replace("\t", "");
                key = key.Replace("\n", "");
                key = key.Replace("\r", "");
                Configuration = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonHelper.Configuration>(key);
                DashboardUrl = Configuration.dashboardUrl;
                FullLogging = Configuration.fullLogging;
            }
            MFilesWindowHandle = new IntPtr(mfilesWindowHandle);


        }

        public void CreateBrowser()
        {
            try
            {
                // Exceptions here, including a null Configuration when SetBridge was skipped, are
                // logged and not rethrown.
                ObjBrowser = new EdgeBrowser.EdgeWebView(Configuration, FullLogging, MFilesWindowHandle);

                // This adds the delegate list the event holds at this moment, so handlers added to
                // the bridge later do not reach this browser.
                ObjBrowser.OnMapClicked += OnMapClicked;
                if (Configuration.openMapAutomatically)
                    ShowMap();
            }
            catch (Exception e)
            {
                CommonHelper.Helper.WriteToApplicationLog(e.ToString(), EventLogEntryType.Error, FullLogging);
            }

        }
        public void ShowMap()
        {
            try
            {
                // A live window is made visible, restored if minimized, brought to front and sent
                // to DashboardUrl on every call.
                if (ObjBrowser != null && !ObjBrowser.IsDisposed)
                {
                    if (ObjBrowser.Visible == false)
                        ObjBrowser.Visible = true;
                    if (ObjBrowser.WindowState == FormWindowState.Minimized)
                        ObjBrowser.WindowState = ObjBrowser.WindowStateBeforeMinimize;
                    ObjBrowser.BringToFront();
                    ObjBrowser.Navigate(DashboardUrl);
                }
                else
                {

                    // Reached with no window or a disposed one; the new window
                    // is shown as an existing one is.
                    ObjBrowser = new EdgeBrowser.EdgeWebView(Configuration, FullLogging, MFilesWindowHandle);

                    ObjBrowser.OnMapClicked += OnMapClicked;
                    // The recursive call finds the new, undisposed window and takes the first
                    // branch.
                    ShowMap();
                }
            }
            catch (ObjectDisposedException e)
            {
                CommonHelper.Helper.WriteToApplicationLog(e.ToString(), EventLogEntryType.Error, FullLogging);
            }
            catch (Exception e)
            {
                CommonHelper.Helper.WriteToApplicationLog(e.ToString(), EventLogEntryType.Error, FullLogging);
            }


        }
        public void NavigateMap(string objectId, string externalObjectType, string xCoordinate, string yCoordinate)
        {
            try
            {
                // With no browser created yet, this throws, and the exception is only logged.
                ObjBrowser.NavigateToObjectID(objectId, externalObjectType, xCoordinate, yCoordinate);

            }
            catch (Exception e)
            {
                CommonHelper.Helper.WriteToApplicationLog(e.ToString(), EventLogEntryType.Error, FullLogging);
            }


        }

        private void MapClicked(object sender, EventArgs e)
        {
            if (this.OnMapClicked != null)
            {
                // The browser is expected to pass the clicked message as the sender; a sender that
                // is not a string makes this cast throw.
                var message = (string)sender;
                dynamic shell = this.shellFrame;
                if (shell != null)
                {
                    var messenger = shell.ShellUI;
                    if (messenger != null)
                    {
                        // ShellUI and BroadcastMessage are resolved at run time through dynamic
                        // binding on the shell frame.
                        messenger.BroadcastMessage("m-files_arcgis_navigation", message);
                    }
                }
            }
        }


    }
}
