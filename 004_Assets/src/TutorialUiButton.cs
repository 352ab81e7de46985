/*
 * Raises a UI button above the tutorial overlay by adding its own Canvas, with sorting overridden
 * to the tutorial layer and order, plus a GraphicRaycaster so that it still takes clicks.
 * RenderDown removes both again. Each change runs as a coroutine that first waits for the opposite
 * change still in progress and then for the end of the frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialUiButton : TutorialButton, IPointerClickHandler
{
    private Canvas _buttonCanvas;
    private GraphicRaycaster _buttonGraphicRaycaster;

    private Coroutine _renderUpCoroutine;
    private Coroutine _renderDownCoroutine;

    public override void RenderUp()
    {
        if (_renderUpCoroutine != null)
        {
            StopCoroutine(_renderUpCoroutine);
        }

        _renderUpCoroutine = StartCoroutine(RenderUpInternal());
    }

    public override void RenderDown()
    {
        if (_renderDownCoroutine != null)
        {
            StopCoroutine(_renderDownCoroutine);
        }
        // StartCoroutine fails on an inactive object, so an inactive button is not rendered down.
        if (gameObject.activeInHierarchy)
        {
            _renderDownCoroutine = StartCoroutine(RenderDownInternal());
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Click();
    }

    private IEnumerator RenderUpInternal()
    {
        if (_renderDownCoroutine != null)
        {
            // Yielding a Coroutine waits for it to finish, so a pending render-down is done before
            // the canvas is added.
            yield return _renderDownCoroutine;
        }
        yield return new WaitForEndOfFrame();
        base.RenderUp();
        _buttonCanvas = gameObject.AddComponent<Canvas>();
        _buttonGraphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
        if (_buttonCanvas != null)
        {
            _buttonCanvas.overrideSorting = true;
            _buttonCanvas.sortingLayerName = TutorialController.RendererSortingData.LayerName;
            _buttonCanvas.sortingOrder = TutorialController.RendererSortingData.Order;
        }
        // Clearing the handle marks no render-up as pending for RenderDownInternal.
        _renderUpCoroutine = null;
    }

    private IEnumerator RenderDownInternal()
    {
        if (_renderUpCoroutine != null)
        {
            yield return _renderUpCoroutine;
        }
        yield return new WaitForEndOfFrame();
        base.RenderDown();
        if (_buttonGraphicRaycaster != null)
        {
            Destroy(_buttonGraphicRaycaster);
        }
        if (_buttonCanvas != null)
        {
            Destroy(_buttonCanvas);
        }
        _buttonCanvas = null;
        _buttonGraphicRaycaster = null;
        _renderDownCoroutine = null;
    }
}
