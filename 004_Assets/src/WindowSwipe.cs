using System;
using JaltaBex.Shared.StaticData;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The tutorial's hint to swipe over to the first hill: its dialogs, passed once the player
/// swipes.
/// </summary>
public class WindowSwipe : BaseWindowController, IEndDragHandler
{
    [SerializeField] private DialoguesPanel _dialogues;

    private Action _passed;

    public void Initialize(TutorialScene step, Action passed)
    {
        _passed = passed;
        if (step != null)
            _dialogues.Init(step.Dialogs);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        var passed = _passed;
        _passed = null;
        Close();
        passed?.Invoke();
    }

    public override void Dispose()
    {
        _passed = null;
    }
}
