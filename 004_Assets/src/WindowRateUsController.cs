using JaltaBex.Client;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game; the answer is kept under the key given, so the city asks
/// again later or never.
/// </summary>
public class WindowRateUsController : AnimWindowController
{
    private const string StoreUrl = "market://details?id=com.bravavex.system0219";

    private string _stateKey;

    public void Init(string stateKey)
    {
        _stateKey = stateKey;
    }

    private void Answer(RateUsStates state)
    {
        PlayerPrefs.SetInt(_stateKey, (int) state);
        PlayerPrefs.Save();
        Close(false);
    }

    public void RateClick()
    {
        Application.OpenURL(StoreUrl);
        Answer(RateUsStates.Rated);
    }

    public void LaterClick()
    {
        Answer(RateUsStates.Later);
    }
}
