using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's settings: sound on or off, the client's log, and the Facebook account that the
/// player is bound to.
/// </summary>
public class WindowSettingsController : AnimWindowController
{
    [SerializeField] private Toggle _soundToggle;
    [SerializeField] private Toggle _logsToggle;

    public void Init()
    {
        _soundToggle.isOn = !SoundManager.GetSoundMuted();
        _logsToggle.isOn = GeneralSettings.LogsEnabled;
        _soundToggle.onValueChanged.AddListener(value => SoundManager.SetSoundMuted(!value));
        _logsToggle.onValueChanged.AddListener(value => GeneralSettings.LogsEnabled = value);
    }

    /// <summary>
    /// Logs in with Facebook, which keeps the account for the next sign-in, and binds it to this
    /// player. A refused bind puts back the account kept before the click and shows the error.
    /// </summary>
    public void BindClick()
    {
        var stored = LocalManager.instance.localStaticDataManager.GetSocialDataAuth(SocialType.Facebook);
        var signer = new FacebookSigner(LocalManager.instance.localStaticDataManager);
        StartCoroutine(signer.SignIn(data =>
        {
            if (data != null)
                GameManager.Instance.netManager.BindSocial(SocialType.Facebook, data.socialId, data.socialToken, null,
                    response =>
                    {
                        Debug.LogError("BindSocial failed: " + response.OperationState);
                        LocalManager.instance.localStaticDataManager.SetSocialDataAuth(SocialType.Facebook, stored);
                        WindowsStorage.OpenWindowError(WindowErrorController.ErrorText.BindProblem);
                    });
        }));
    }

    /// <summary>
    /// Once the server lets the account go, the next start signs in as a guest.
    /// </summary>
    public void UnbindClick()
    {
        GameManager.Instance.netManager.UnbindSocial(SocialType.Facebook, null, null,
            response => LocalManager.instance.localStaticDataManager.SetSocialDataAuth(SocialType.Facebook, null),
            response => Debug.LogError("UnbindSocial failed: " + response.OperationState));
    }
}
