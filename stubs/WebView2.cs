// Stand-in for the WebView2 control and Edge runtime, which don't run here: prints and draws what it
// loads, prints what the page is sent, and posts a clicked point back as the page would.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        public void PostWebMessageAsJson(string webMessageAsJson) => Console.WriteLine("posted " + webMessageAsJson);
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        private string message;
        internal CoreWebView2WebMessageReceivedEventArgs(string message) => this.message = message;
        public string TryGetWebMessageAsString() => message;
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private Uri source;
        public CoreWebView2 CoreWebView2 { get; } = new CoreWebView2();
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        public Uri Source
        {
            set
            {
                source = value;
                Console.WriteLine("loaded " + value);
                Invalidate();
            }
        }

        public void PostFromPage(string message) => WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs(message));

        protected override void OnMouseClick(MouseEventArgs e) => PostFromPage(e.X + "," + e.Y);

        protected override void OnPaint(PaintEventArgs e) => e.Graphics.DrawString("" + source, Font, Brushes.Black, 0, 0);
    }
}
