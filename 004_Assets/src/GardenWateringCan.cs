/*
 * Shows a watering can icon and starts its animator on Play, storing an optional callback. When
 * the animation completes, it runs that callback and then resets, hiding the icon and stopping the
 * animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator), typeof(Image))]
public class GardenWateringCan : MonoBehaviour
{
    private Animator _animator;
    private Image _icon;
    private Action _onComplete;

    public void Play(Action onComplete = null)
    {
        _icon.enabled = true;
        _animator.enabled = true;
        _onComplete = onComplete;
    }

    public void Reset()
    {
        _icon.enabled = false;
        _animator.enabled = false;
        _onComplete = null;
    }    

    private void OnAnimationComplete()
    {
        if(_onComplete != null) _onComplete();
        // Reset also clears the callback, so each Play fires it at most once.
        Reset();
    }

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _icon = GetComponent<Image>();
    }
}
