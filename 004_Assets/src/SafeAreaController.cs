/*
 * On Awake, runs once to set the anchors of the RectTransform assigned in the Inspector to
 * Screen.safeArea.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SafeAreaController : MonoBehaviour
{
    [SerializeField] private RectTransform _rectTransform = null;

    private void Awake()
    {
        _rectTransform.ApplySafeArea(Screen.safeArea);
    }
}
