using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The pinata that appears on a finished alley: it cracks after a few taps.
/// </summary>
public class Pinata : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private int _hitsToCrack = 3;

    private int _hits;
    private Action _onCracked;

    public void Initialize(Action onCracked)
    {
        _onCracked = onCracked;
        _hits = 0;
        gameObject.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_onCracked == null || ++_hits < _hitsToCrack)
            return;
        gameObject.SetActive(false);
        var onCracked = _onCracked;
        _onCracked = null;
        onCracked();
    }
}
