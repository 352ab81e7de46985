/*
 * Initialize keeps the callback and fills the field with the current nickname, or leaves it empty.
 * OkClick trims the text and ignores it when blank. On success it stores the name locally, closes
 * the window and runs the callback. On failure it shows the unknown error and leaves this window
 * open.
 */
using System;
using JaltaBex.Client;
using TMPro;
using UnityEngine;

/// <summary>
/// The player's nickname: the server takes it first, then the rules.
/// </summary>
public class WindowNameController : AnimWindowController
{
    [SerializeField] private TMP_InputField _nameInput;

    private Action _done;

    public void Initialize(Action done)
    {
        _done = done;
        _nameInput.text = GameManager.Instance.playerBl.Nickname ?? "";
    }

    public void OkClick()
    {
        var nickname = _nameInput.text.Trim();
        if (nickname.Length == 0)
            return;
        GameManager.Instance.netManager.ChangeNickname(nickname, response =>
        {
            GameManager.Instance.playerBl.SetNickname(nickname);
            // Copied before Close, because Dispose clears the field.
            var done = _done;
            Close(false);
            done?.Invoke();
        }, response => WindowsStorage.OpenWindowError(WindowErrorController.ErrorText.Unknown));
    }

    public override void Dispose()
    {
        base.Dispose();
        _done = null;
    }
}
