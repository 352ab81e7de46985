/*
 * Fulfils the analytics service interface by only writing each call and its arguments to the Unity
 * log, sending nothing anywhere; Init ignores its options and Dispose does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using IAnalyticService = JaltaBex.Shared.IAnalyticService;
using System.Linq;

public class StubAnalyticService : IAnalyticService
{
    public void Dispose()
    {
    }

    public void Init(IDictionary<string, string> options)
    {
        Debug.Log("StubAnalyticService Init");
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Debug.Log($"SendEvent eventName:{eventName} eventValue:{eventValue}");
    }

    public void SendEvent(string eventName)
    {
        Debug.Log($"SendEvent eventName:{eventName}");
    }

    public void SendCustomEvent(string eventName, IDictionary<string, string> parameters)
    {
        // Each pair becomes "key:k => value:v", joined with commas; a null dictionary makes Select
        // throw.
        var join = parameters.Select(x => $"key:{x.Key} => value:{x.Value}");
        Debug.Log($"SendCustomEvent eventName:{eventName}, params{string.Join(",", join.ToArray())}");
    }

    public void LogPurchase(float purchaseAmount, string currency = null, Dictionary<string, object> parameters = null)
    {
        // A non-null parameters dictionary is printed through its own ToString, not entry by
        // entry.
        Debug.Log($"purchaseAmount:{purchaseAmount}, currency:{currency}, parameters:{parameters}");
    }

    public void LogSpentCreditsEvent(string contentId, string contentType, double totalValue)
    {
        Debug.Log($"SendEvent contentId:{contentId}, contentType:{ contentType}, totalValue:{ totalValue}");
    }

    public void LogAchievedLevelEvent(string level)
    {
        Debug.Log($"LogAchievedLevelEvent:{level}");
    }

    public void LogTutorialsCompletedEvent()
    {
        Debug.Log($"CompletedTutorial");
    }
}
