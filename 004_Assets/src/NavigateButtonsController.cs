using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The city's navigation buttons, hidden while a window covers them.
/// </summary>
public class NavigateButtonsController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

[Serializable]
public class ProgressChangeEvent : UnityEvent<float>
{
}

public enum SwipeDirectionType
{
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight
}
