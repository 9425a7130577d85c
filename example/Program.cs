/*
 * Loads the configuration file named by the first argument into a map bridge and opens its
 * browser, then turns console lines into bridge calls. A line of exactly four space-separated
 * words calls NavigateMap, and any other line calls ShowMap. At end of input the bridge is
 * disposed and the application exits.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var bridge = new Browser.MapBridge();
        bridge.SetBridge(new ShellFrame(), File.ReadAllText(args[0]), 0);
        bridge.CreateBrowser();
        // Created on the main thread, so each Post runs its delegate there once Application.Run is
        // pumping messages.
        var ui = new WindowsFormsSynchronizationContext();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ');
                if (words.Length == 4)
                    ui.Post(_ => bridge.NavigateMap(words[0], words[1], words[2], words[3]), null);
                else
                    ui.Post(_ => bridge.ShowMap(), null);
            }
            ui.Post(_ => { bridge.Dispose(); Application.Exit(); }, null);
        }).Start();
        Application.Run();
    }
}
