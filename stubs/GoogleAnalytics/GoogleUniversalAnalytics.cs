// Stand-in for the Google Universal Analytics plugin's tracker, GoogleUniversalAnalytics (the plugin is not on these
// machines, nor is the network): an event hit is written to the log instead of being sent to Google. As in the
// plugin, a null label and a negative value mean the hit has none.
using UnityEngine;

public class GoogleUniversalAnalytics
{
    public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
    {
        string hit = "Google Analytics event hit: category=" + eventCategory + ", action=" + eventAction;
        if (eventLabel != null)
            hit += ", label=" + eventLabel;
        if (eventValue >= 0)
            hit += ", value=" + eventValue;
        Debug.Log(hit);
    }
}
