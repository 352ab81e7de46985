/*
 * Events are sent by name alone, with one value, or with string parameters. Separate methods log
 * purchases, credit spending, levels reached and completed tutorials. Options arrive through Init,
 * and disposal comes from IDisposable.
 */
using System;
using System.Collections.Generic;

namespace JaltaBex.Shared
{
    /// <summary>
    /// Where the client reports what the player does.
    /// </summary>
    public interface IAnalyticService : IDisposable
    {
        void Init(IDictionary<string, string> options);

        void SendEvent(string eventName);

        void SendEvent(string eventName, string eventValue);

        void SendCustomEvent(string eventName, IDictionary<string, string> parameters);

        void LogPurchase(float purchaseAmount, string currency = null, Dictionary<string, object> parameters = null);

        void LogSpentCreditsEvent(string contentId, string contentType, double totalValue);

        void LogAchievedLevelEvent(string level);

        void LogTutorialsCompletedEvent();
    }
}
