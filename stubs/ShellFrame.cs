// Stand-in for the host client's shell frame that SetBridge receives: broadcasts go to standard output.
using System;

public class ShellFrame
{
    public ShellUI ShellUI { get; } = new ShellUI();
}

public class ShellUI
{
    public void BroadcastMessage(string name, string message) => Console.WriteLine(name + " " + message);
}
