/*
 * A form that hosts a WebView2 filling its client area and opens as a child of an external window
 * handle. Navigate loads a URL only while the licence is valid. NavigateToObjectID sends four
 * values to the page as one JSON object. Strings posted back by the page are raised as
 * OnMapClicked. A user close hides the form, while CloseView disposes it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CommonHelper;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace EdgeBrowser
{
    public class EdgeWebView : Form
    {
        private Configuration configuration;
        private bool fullLogging;
        private IntPtr windowHandle;
        private WebView2 webView = new WebView2 { Dock = DockStyle.Fill };
        public event EventHandler OnMapClicked;
        public FormWindowState WindowStateBeforeMinimize { get; private set; }

        public EdgeWebView(Configuration configuration, bool fullLogging, IntPtr windowHandle)
        {
            this.configuration = configuration;
            this.fullLogging = fullLogging;
            this.windowHandle = windowHandle;
            // The page's string is passed as the sender argument, so handlers read it by casting
            // sender.
            webView.WebMessageReceived += (s, e) => OnMapClicked?.Invoke(e.TryGetWebMessageAsString(), EventArgs.Empty);
            Controls.Add(webView);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // Setting Parent makes the native window a child of the given handle.
                cp.Parent = windowHandle;
                return cp;
            }
        }

        public void Navigate(string url)
        {
            Helper.WriteToApplicationLog("Navigate " + url, EventLogEntryType.Information, fullLogging);
            if (configuration.licenceValid)
                webView.Source = new Uri(url);
            else
                Text = "Licence not valid";
        }

        public void NavigateToObjectID(string objectId, string externalObjectType, string xCoordinate, string yCoordinate)
        {
            webView.CoreWebView2.PostWebMessageAsJson(JsonConvert.SerializeObject(new { objectId, externalObjectType, xCoordinate, yCoordinate }));
        }

        public void CloseView() => Dispose();

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Keeps the last non-minimized state, so Maximized is still recorded after a minimize.
            if (WindowState != FormWindowState.Minimized)
                WindowStateBeforeMinimize = WindowState;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Close calls from code also report UserClosing and are hidden. Other reasons, such as
            // application shutdown, let the close go ahead.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            if (e.Cancel)
                Hide();
        }
    }
}
