/*
 * Tip window that shows a localized tip; a click anywhere on it re-initializes the tips controller
 * and then closes the window. The one-argument Init leaves the text already in TipText unchanged.
 */
using DG.Tweening;
using JaltaBex.Client;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WindowTipController : BaseWindowController, IPointerClickHandler
{
    public TextMeshProUGUI TipText;
    private LocalTipsController _tipsController;

    public void OnPointerClick(PointerEventData eventData)
    {
        _tipsController.ReInit();
        Close();
    }

    public void Init(LocalTipsController tipsController)
    {
        _tipsController = tipsController;
    }

    public void Init(LocalTipsController tipsController, string tipId)
    {
        _tipsController = tipsController;
        TipText.text = LocaleManager.InstanceGetString(tipId);
    }

    public override void Dispose()
    {
        _tipsController = null;
    }
}
