/*
 * Wraps the GoogleAnalyticsV4 component on the scene object named "Main" in one lazily created
 * instance. Creating that instance immediately starts a session. Every screen name and event
 * category is prefixed with the application name before it is logged.
 */
using UnityEngine;

public class Analytics
{
    private readonly GoogleAnalyticsV4 googleAnalytics;

    private Analytics()
    {
        // A scene object named Main with this component must exist when GetInstance is first
        // called; otherwise the constructor throws and no instance is stored.
        googleAnalytics = GameObject.Find("Main").GetComponent<GoogleAnalyticsV4>();
        Begin();
    }

    protected static Analytics instance = null;
    public static Analytics GetInstance()
    {
        if (instance == null)
        {
            instance = new Analytics();
        }

        return instance;
    }

    private string ApplicationName = "Ankora";

    public void Begin()
    {
        googleAnalytics.StartSession();
    }

    public void Stop()
    {
        googleAnalytics.StopSession();
    }

    public void SendScreen(string screen)
    {
        googleAnalytics.LogScreen(ApplicationName + ": " + screen);
    }

    public void SendEvent(string category, string action, string label, int value)
    {
        // The category is prefixed, so "Inventory" is logged as "Ankora: Inventory"; action and
        // label are sent unchanged.
        category = ApplicationName + ": " + category;
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction(action).SetEventLabel(label).SetEventValue(value));
    }

    public void SendEvent(string category, string action, int value)
    {
        category = ApplicationName + ": " + category;
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction(action).SetEventValue(value));
    }

    public void SendEvent(string category, string action, string label)
    {
        category = ApplicationName + ": " + category;
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction(action).SetEventLabel(label));
    }

    public void SendEvent(string category, string action)
    {
        category = ApplicationName + ": " + category;
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction(action));
    }
}
