/*
 * Page indicator. Init creates one toggle per page under Content, and SetCount turns every toggle
 * off, then turns on the one at the given zero-based index.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ToolTipPager : MonoBehaviour {
    public RectTransform Content;
    public GameObject ItemPrefab;
    private Dictionary<int, Toggle> _items;

    private int _maxCount;
    private int _currentCount;

    public void Init(int maxCount) {
        _maxCount = maxCount;
        InitItems();
    }

    private void InitItems() {
        _items = new Dictionary<int, Toggle>();
        for (var i = 0; i < _maxCount; i++) {
            var item = Instantiate(ItemPrefab);
            item.transform.SetParent(Content, false);
            var toggle = item.GetComponent<Toggle>();
            _items.Add(i, toggle);
        }
    }

    private void SelectCurrent() {
        foreach (var toggle in _items.Values) {
            toggle.isOn = false;
        }
        // Init must run first, and the index must lie in 0 to maxCount−1, or this lookup fails.
        _items[_currentCount].isOn = true;
    }

    public void SetCount(int count) {
        _currentCount = count;
        SelectCurrent();
    }
}
