// Stands in for the AppMetrica analytics SDK: ReportEvent prints the event and its parameters on one line.
using System;
using System.Collections.Generic;
using System.Text.Json;

public class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();

    public void ReportEvent(string message, Dictionary<string, object> parameters) =>
        Console.WriteLine("AppMetrica: " + message + " " + JsonSerializer.Serialize(parameters));
}
