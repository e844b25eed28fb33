// Stand-in for the Google Analytics v4 plug-in: the GoogleAnalyticsV4 component and
// EventHitBuilder. Nothing is sent; each hit is written to the log.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("GoogleAnalytics: session started");
    }

    public void LogScreen(string title)
    {
        Debug.Log("GoogleAnalytics: screen " + title);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("GoogleAnalytics: event " + builder.GetEventCategory() + " / " + builder.GetEventAction());
    }

    public void DispatchHits()
    {
        Debug.Log("GoogleAnalytics: hits dispatched");
    }
}

public class EventHitBuilder
{
    private string eventCategory = "";
    private string eventAction = "";

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        this.eventCategory = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        this.eventAction = eventAction;
        return this;
    }

    public string GetEventCategory() { return eventCategory; }
    public string GetEventAction() { return eventAction; }
}
