// Stand-in for the Facebook SDK: initialising succeeds, and a login asked for succeeds with a user id and token made up for this run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public string TokenString { get; }

        public string UserId { get; }
    }

    public static class FB
    {
        private static readonly AccessToken RunToken = new AccessToken(Guid.NewGuid().ToString("N"), "fb" + Guid.NewGuid().ToString("N").Substring(0, 12));

        private sealed class LoginResult : ILoginResult
        {
            public AccessToken AccessToken => RunToken;

            public string Error => null;

            public bool Cancelled => false;
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Initialised on the next frame.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            Engine.AtNextFrame(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Engine.AtNextFrame(() => callback?.Invoke(new LoginResult()));
        }

        /// <summary>
        /// There is no analytics service here: the event is logged.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log($"Facebook event {logEvent} {valueToSum}");
        }
    }
}
