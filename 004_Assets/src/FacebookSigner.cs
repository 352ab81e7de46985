using System;
using System.Collections;
using Facebook.Unity;
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;

/// <summary>
/// Logs the player in with Facebook and keeps the account's id and token as the local social
/// sign-in data.
/// </summary>
public class FacebookSigner
{
    private readonly LocalStaticDataManager _localStaticDataManager;

    public FacebookSigner(LocalStaticDataManager localStaticDataManager)
    {
        _localStaticDataManager = localStaticDataManager;
    }

    /// <summary>
    /// done gets the new data, or null when the login failed or was cancelled.
    /// </summary>
    public IEnumerator SignIn(Action<SocialAuthData> done)
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
            yield return new WaitUntil(() => FB.IsInitialized);
        }

        ILoginResult result = null;
        FB.LogInWithReadPermissions(new[] { "public_profile" }, x => result = x);
        yield return new WaitUntil(() => result != null);

        if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
        {
            Debug.LogError($"FacebookSigner | login failed: {result.Error}");
            done(null);
            yield break;
        }

        var data = new SocialAuthData { socialId = result.AccessToken.UserId, socialToken = result.AccessToken.TokenString };
        _localStaticDataManager.SetSocialDataAuth(SocialType.Facebook, data);
        done(data);
    }
}
