/*
 * Shows one tooltip on its own canvas over a world object and closes itself through ToolTipSystem,
 * either on click or after two seconds.
 */
using System.Collections;
using JaltaBex.Client;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class ToolTipController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private TextMeshProUGUI TextMeshPro;
    [SerializeField]
    private RectTransform toolTipTransform;

    private RectTransform _canvasRect;
    private UnityEngine.Camera _camera;

    private const float DelaySec = 2f;

    private void Awake()
    {
        var canvas = GetComponent<Canvas>();
        _canvasRect = (RectTransform)canvas.transform;

        _camera = UnityEngine.Camera.main;
        // The canvas renders through the main camera, the same camera used to place the tooltip.
        canvas.worldCamera = _camera;
    }

    public void Init(string toolTipText, Transform goTransform)
    {
        TextMeshPro.text = toolTipText;
        InitPosition(goTransform);

        StartCoroutine(HideCoroutine());
    }

    private IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(DelaySec);
        // The auto-hide takes the same path as a tap, through ToolTipSystem.
        OnPointerClick(null);
    }

    private void InitPosition(Transform initiatorTransform)
    {
        var posViewport = _camera.WorldToViewportPoint(initiatorTransform.position);
        // Viewport coordinates run from 0 to 1; scaling by the canvas size and subtracting half
        // makes the canvas centre the origin, so on a 1080x1920 canvas viewport (0.5, 0.25)
        // becomes (0, -480).
        var posUi = new Vector2(posViewport.x * _canvasRect.sizeDelta.x - _canvasRect.sizeDelta.x * 0.5f
            , posViewport.y * _canvasRect.sizeDelta.y - _canvasRect.sizeDelta.y * 0.5f
            );
        toolTipTransform.anchoredPosition = posUi;
    }

    public void Hide()
    {
        Destroy(gameObject);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OnPointerClick ToolTip");
        ToolTipSystem.Hide();
    }
}
