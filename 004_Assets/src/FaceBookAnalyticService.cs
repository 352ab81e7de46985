/*
 * Sends the player's analytics events to Facebook as app events, starting the Facebook SDK in Init
 * when it is not yet initialized; Dispose does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using IAnalyticService = JaltaBex.Shared.IAnalyticService;

/// <summary>
/// Reports the player's events to Facebook as app events.
/// </summary>
public class FaceBookAnalyticService : IAnalyticService
{
    public void Init(IDictionary<string, string> options)
    {
        if (!FB.IsInitialized)
            FB.Init();
    }

    public void SendEvent(string eventName)
    {
        FB.LogAppEvent(eventName);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        // The single value travels as a parameter named "value", not as the event's numeric value
        // to sum.
        FB.LogAppEvent(eventName, null, new Dictionary<string, object> { ["value"] = eventValue });
    }

    public void SendCustomEvent(string eventName, IDictionary<string, string> parameters)
    {
        // The parameters are copied into a new dictionary with object values, as LogAppEvent takes
        // them; a null parameters argument makes ToDictionary throw.
        FB.LogAppEvent(eventName, null, parameters.ToDictionary(x => x.Key, x => (object) x.Value));
    }

    public void LogPurchase(float purchaseAmount, string currency = null, Dictionary<string, object> parameters = null)
    {
        FB.LogAppEvent("Purchase", purchaseAmount, parameters);
    }

    public void LogSpentCreditsEvent(string contentId, string contentType, double totalValue)
    {
        // The total is narrowed to float for the event's value to sum; the content's id and type
        // go as parameters.
        FB.LogAppEvent("SpentCredits", (float) totalValue, new Dictionary<string, object> { ["contentId"] = contentId, ["contentType"] = contentType });
    }

    public void LogAchievedLevelEvent(string level)
    {
        FB.LogAppEvent("AchievedLevel", null, new Dictionary<string, object> { ["level"] = level });
    }

    public void LogTutorialsCompletedEvent()
    {
        FB.LogAppEvent("CompletedTutorial");
    }

    public void Dispose()
    {
    }
}
