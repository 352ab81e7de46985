/*
 * Shows one monolog line with a typewriter effect: Init fills in the character name and the
 * formatted text, places the character's animated prefab under CharacterCont, and starts a
 * coroutine that reveals one more character per tick. InProgress drives the prefab Animator's
 * IsSpeak flag, so the character animates only while text is being revealed. EndDialogCoroutine
 * lets a caller jump straight to the full text. Either path runs the completion handler once and
 * then lowers the flag.
 */
using System;
using System.Collections;
using JaltaBex.Client;
using JaltaBex.Shared.StaticData;
using TMPro;
using UnityEngine;

public class DialogItem : MonoBehaviour
{
    public TextMeshProUGUI CharacterName;
    public TextMeshProUGUI TaskText;
    public RectTransform CharacterCont;

    private Animator _animatorController;

    private string _dialogText;
    /// <summary>
    /// Seconds between revealed characters, so a 100-character line takes about 3 seconds to
    /// appear.
    /// </summary>
    private float _speed = 0.03f;
    private int _counter;
    private bool _inProgress;
    private Action _completeHandler;

    public bool InProgress
    {
        get { return _inProgress; }
        private set
        {
            _inProgress = value;
            if (_animatorController != null)
            {   
                _animatorController.SetBool("IsSpeak", value);
            }
        }
    }

    public void Init(TaskMonolog dialog, Action completeHandler = null, RendererSortingData rendererSortingData = null)
    {
        _completeHandler = completeHandler;

        gameObject.SetActive(dialog != null);
        if (dialog == null)
        {
            Debug.LogError("[DialogItem.Init] dialog == null");
            return;
        }

        // The localized text is a format string whose {0} receives the player's nickname.
        _dialogText = string.Format(LocaleManager.InstanceGetString(dialog.Text), GameManager.Instance.playerBl.Nickname);
        TaskText.text = _dialogText;
        CharacterName.text = LocaleManager.InstanceGetString(dialog.Character);

        CharacterCont.transform.ClearChildren();

        var characterPrefab = Resources.Load("AnimatedIcons/" + dialog.Character) as GameObject;
        if (characterPrefab == null)
        {
            Debug.LogError("No prefab AnimatedIcons/" + dialog.Character);
        }

        // With no prefab the dialog runs without a character.
        var characterObj = characterPrefab != null ? Instantiate(characterPrefab, CharacterCont) : null;
        // Stays null when there is no prefab or no Animator on it, which is why the InProgress
        // setter checks for null.
        _animatorController = characterObj != null ? characterObj.GetComponent<Animator>() : null;

        if (rendererSortingData != null && characterObj != null)
        {
            SpriteSortingController rendererCont = characterObj.GetComponent<SpriteSortingController>();
            if (rendererCont != null)
            {
                rendererCont.Init(rendererSortingData);
            }
        }

        // The flag is raised before the typer starts, so a typer that ends at once lowers it.
        InProgress = true;
        StartCoroutine(StartTyper());
    }

    public void EndDialogCoroutine()
    {
        if (_inProgress)
        {
            // Setting the counter to the text length makes the running typer show every character
            // on its next tick and leave its loop. The handler is cleared here so the typer does
            // not call it a second time.
            _counter = _dialogText.Length;
            if (_completeHandler != null)
            {
                _completeHandler();
            }

            _completeHandler = null;
            InProgress = false;
        }
    }

    private IEnumerator StartTyper()
    {
        int totalCount = _dialogText.Length;
        _counter = 0;
        int visibleCount = 0;
        while (visibleCount < totalCount)
        {
            // For a 2-character text, counter values 0, 1 and 2 show 0, 1 and 2 characters, and
            // the loop ends after the tick that shows both.
            visibleCount = _counter % (totalCount + 1);
            TaskText.maxVisibleCharacters = visibleCount;
            _counter++;
            yield return new WaitForSeconds(_speed);
        }

        if (_completeHandler != null)
        {
            _completeHandler();
        }

        InProgress = false;
    }
}
