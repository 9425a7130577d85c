// Stand-in for the client's shell frame that SetBridge receives: prints each broadcast.
using System;

public class ShellFrame
{
    public ShellUI ShellUI { get; } = new ShellUI();
}

public class ShellUI
{
    public void BroadcastMessage(string name, string message) => Console.WriteLine(name + " " + message);
}
