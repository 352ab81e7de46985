/*
 * Lets a 2D sprite act as a tutorial button. While it is rendered on top, its renderer moves to
 * the tutorial's sorting layer and order, and the saved values are restored afterwards. A left
 * mouse press whose 2D raycast hits this object is forwarded as an OnPointerClick message.
 */
using Anima2D;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialSpriteButton : TutorialButton
{
    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    private string _startSortingLayerName;
    private int _startSortingOrder;

    public override void RenderUp()
    {
        base.RenderUp();
        if (_spriteRenderer == null)
        {
            return;
        }
        // The original values are saved so that RenderDown can put them back.
        _startSortingLayerName = _spriteRenderer.sortingLayerName;
        _startSortingOrder = _spriteRenderer.sortingOrder;

        _spriteRenderer.sortingLayerName = TutorialController.RendererSortingData.LayerName;
        _spriteRenderer.sortingOrder = TutorialController.RendererSortingData.Order;
    }

    public override void RenderDown()
    {
        base.RenderDown();

        if (_spriteRenderer == null)
        {
            return;
        }

        _spriteRenderer.sortingLayerName = _startSortingLayerName;
        _spriteRenderer.sortingOrder = _startSortingOrder;
    }

    protected override void Click()
    {
        base.Click();
        // SendMessage calls OnPointerClick on every component of this object that defines it, so
        // sibling click handlers run as they would for a real tap.
        gameObject.SendMessage("OnPointerClick", new PointerEventData(EventSystem.current));
    }


    private void Start()
    {
        if (_spriteRenderer == null)
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Raycast();
        }
    }

    private void Raycast()
    {
        var mousePosition = Camera.main.ScreenPointToRay(Input.mousePosition);
        var hit = Physics2D.Raycast(mousePosition.origin, mousePosition.direction);
        // A miss leaves hit.transform null, which also fails this check.
        if (hit.transform != transform)
        {
            return;
        }
        if (_isRenderedOnTop) Click();
    }
}
