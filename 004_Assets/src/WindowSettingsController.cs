using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's settings: sound on or off, and the client's log.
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
}
