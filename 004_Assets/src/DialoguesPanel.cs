/*
 * Steps through a list of task dialogs one at a time, showing each entry in Dialog and, once its
 * typing finishes, its Response in the second DialogItem. Each screen click either finishes text
 * still being typed or moves on to the next entry. After the last entry IsLastDialog becomes true
 * so the owning window can close. Init must run before any clicks, and it resets all state through
 * Clear first.
 */
using System.Collections.Generic;
using JaltaBex.Shared.StaticData;
using UnityEngine;
using UnityEngine.UI;

public class DialoguesPanel : MonoBehaviour
{
    public GameObject SkipButtonContainer;
    public DialogItem Dialog;
    public DialogItem Response;

    private List<TaskDialog> _taskDialogs;
    private int _currentDialogIndex;
    private TaskDialog _currentDialog;
    private RendererSortingData _rendererSortingData;
    private bool _isLastDialog;

    public bool IsLastDialog
    {
        get { return _isLastDialog; }
    }

    public void Init(List<TaskDialog> taskDialogs, RendererSortingData rendererSortingData = null)
    {
        Clear();

        _taskDialogs = taskDialogs;
        _rendererSortingData = rendererSortingData;

        if (_taskDialogs == null || _taskDialogs.Count == 0)
        {
            Debug.LogError("[DialoguesPanel.Init] _taskDialogs == null or _taskDialogs.Count == 0");
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        _currentDialog = _taskDialogs[_currentDialogIndex];
        CheckNextDialog();
        ShowCurrentDialog();
    }

    public void ClickToNextDialog()
    {
        if (_taskDialogs == null || _taskDialogs.Count == 0)
        {
            _isLastDialog = true;
            return;
        }

        // Finishing Dialog runs OnDialogFinished, which starts the Response typer, so ending
        // Response right after means one click shows both full texts.
        if (Dialog.InProgress)
        {
            Dialog.EndDialogCoroutine();
            Response.EndDialogCoroutine();
            return;
        }

        if (Response.InProgress)
        {
            Response.EndDialogCoroutine();
            return;
        }

        _currentDialogIndex++;
        CheckNextDialog();

        // With 2 entries, the click after the second one moves the index to 2, which passes Count
        // - 1 = 1 and marks the end without showing anything.
        if (_currentDialogIndex > _taskDialogs.Count - 1)
        {
            _isLastDialog = true;
            return;
        }

        _currentDialog = _taskDialogs[_currentDialogIndex];
        // Hides the previous Response; ShowCurrentDialog reactivates only Dialog.
        Disable();
        ShowCurrentDialog();
    }

    private void ShowCurrentDialog()
    {
        Dialog.gameObject.SetActive(true);
        Dialog.Init(_currentDialog, OnDialogFinished, _rendererSortingData);
    }

    private void CheckNextDialog()
    {
        if (_taskDialogs == null)
        {
            return;
        }
        // The skip button shows only while another entry follows the current one.
        bool next = _currentDialogIndex < _taskDialogs.Count - 1;
        SkipButtonContainer.gameObject.SetActive(next);
    }

    private void OnDialogFinished()
    {
        if (_currentDialog == null)
        {
            return;
        }
        if (_currentDialog.Response == null)
        {
            return;
        }
        Response.gameObject.SetActive(true);
        Response.Init(_currentDialog.Response, null, _rendererSortingData);
    }

    private void Disable()
    {
        Dialog.gameObject.SetActive(false);
        Response.gameObject.SetActive(false);
    }

    private void Clear()
    {
        Disable();
        SkipButtonContainer.gameObject.SetActive(false);
        _currentDialogIndex = 0;
        _isLastDialog = false;
        _currentDialog = null;
        _taskDialogs = null;
        _rendererSortingData = null;
    }
}
