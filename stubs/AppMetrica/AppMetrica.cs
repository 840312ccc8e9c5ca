// Stand-in for the AppMetrica analytics plugin (outside code, no analytics server here): records each
// reported event and prints it as a line "[AppMetrica] <event>" to standard output.
using System;
using System.Collections.Generic;

public sealed class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();

    // Every event name reported so far, in order; tests read (and may clear) it.
    public readonly List<string> ReportedEvents = new List<string>();

    AppMetrica() { }

    public void ReportEvent(string message)
    {
        ReportedEvents.Add(message);
        Console.WriteLine("[AppMetrica] " + message);
    }
}
