/*
 * Builds an inventory window with one filter toggle per subtype in a fixed list. On selection it
 * shows that subtype's localized tab title and clears the slot container. InitButtons puts every
 * button in a shared ToggleGroup and routes each toggle change to OnValueChanged, which reads the
 * active toggle's subtype and passes it to SelectFilter.
 */
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Client.Managers;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Packs;
using JaltaBex.Shared.StaticData.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowInventoryController : AnimWindowController
{
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private GameObject _buttonPrefab;
    [SerializeField] private ToggleGroup _toggleGroup;
    [SerializeField] private RectTransform _buttonsContainer;
    [SerializeField] private RectTransform _content;
    [SerializeField] private TextMeshProUGUI _subTypeText;
    
    private Inventory _inventory;
    /// <summary>
    /// The order here sets the button order, and the first entry starts selected and becomes
    /// _currentSubtype.
    /// </summary>
    private readonly StaticSubtypes[] _buttonSubtypeses = {StaticSubtypes.Paper, StaticSubtypes.Plastic, StaticSubtypes.Tin, StaticSubtypes.Glass, StaticSubtypes.Seed};
    private StaticSubtypes _currentSubtype;
    
    private void InitButtons()
    {
        var first = true;

        _currentSubtype = _buttonSubtypeses.First();
        foreach (var subtype in _buttonSubtypeses)
        {
            var obj = Instantiate(_buttonPrefab);
            obj.transform.SetParent(_buttonsContainer, false);
            var buttonController = obj.GetComponent<InventoryFilterButtonController>();
            buttonController.Init(subtype);

            var toggle = obj.GetComponent<Toggle>();
            // Only the first button starts on, so the group begins with exactly one active toggle.
            toggle.isOn = first;
            toggle.group = _toggleGroup;
            toggle.onValueChanged.AddListener(OnValueChanged);
            
            first = false;
        }
    }

    private void OnValueChanged(bool value)
    {
        // A switch inside the group fires for the toggle turning off as well as the one turning
        // on, and only the "on" call goes further.
        if (!value)
        {
            return;
        }

        var currentToggle = _toggleGroup.ActiveToggles().FirstOrDefault();
        if (currentToggle)
        {
            SelectFilter(currentToggle.GetComponent<InventoryFilterButtonController>().Subtype);
        }
    }

    public void SelectFilter(StaticSubtypes subType)
    {
        _currentSubtype = subType;
        // The key is built from the enum name, so Glass reads "inventory_Glass_tab.title".
        _subTypeText.text = LocaleManager.InstanceGetString($"inventory_{subType}_tab.title");
        InitSlots();
    }

    private void InitSlots()
    {
        _content.transform.ClearChildren();
    }

    private GameObject CreateSlot()
    {
        var obj = Instantiate(_itemPrefab);
        obj.transform.SetParent(_content, false);

        return obj;
    }

    public override void Dispose()
    {
        base.Dispose();
        _inventory = null;
    }
}
