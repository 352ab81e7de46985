/*
 * Builds a garden selection list by creating one ItemPrefab instance per garden under Content.
 * Each GardenMenuItem reports its click back, and the window forwards the chosen garden to the
 * caller's callback and closes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using JaltaBex.Shared.Bl;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Clicks arrive through the EventSystem, so the item needs a raycast target to receive
/// OnPointerClick.
/// </summary>
public class GardenMenuItem : MonoBehaviour, IPointerClickHandler
{
    private Garden _garden;
    private Action<Garden> _callBackAction;

    public void Init(Garden garden, Action<Garden> callBackAction)
    {
        _garden = garden;
        _callBackAction = callBackAction;
    }

    /// <summary>
    /// Init must have run first; the callback is invoked without a null check.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        _callBackAction(_garden);
    }

    private void OnDestroy()
    {
        _callBackAction = null;
        _garden = null;
    }
}

public class WindowGardensMenuController : BaseWindowController
{
    public GameObject ItemPrefab;
    public RectTransform Content;

    private List<Garden> _gardens;
	private Action<Garden> _callBackAction;
	
	
	public void Init(List<Garden> gardens, Action<Garden> callBackAction)
	{
		_gardens = gardens;
		_callBackAction = callBackAction;

		foreach (var garden in _gardens)
		{
			var itemObj = Instantiate(ItemPrefab);
			// Passing false keeps the prefab's local layout instead of its world position when it
			// is parented under Content.
			itemObj.transform.SetParent(Content, false);

			// The prefab must carry a GardenMenuItem component.
			var menuItem = itemObj.GetComponent<GardenMenuItem>();
			menuItem.Init(garden, OnMenuItemClick);
		}
	}

	public override void Dispose()
	{
		_callBackAction = null;
		_gardens = null;
	}

	/// <summary>
	/// The caller's callback runs before the window closes.
	/// </summary>
	private void OnMenuItemClick(Garden blGarden)
	{
		if (_callBackAction != null)
		{
			_callBackAction(blGarden);
		}

		Close();
	}
}
