// Stands in for the Flurry analytics plug-in: events are logged to the console and kept in a list instead of being sent.
using System.Collections.Generic;
using UnityEngine;

public static class Flurry
{
    /// The events logged (name and parameters), oldest first; nothing clears it but the caller.
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> LoggedEvents =
        new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
    {
        // timed is ignored here; Flurry would time the event until EndTimedEvent.
        LoggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
        string text = "Flurry event " + eventName;
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                text += " " + parameter.Key + "=" + parameter.Value;
            }
        }
        Debug.Log(text);
    }
}
