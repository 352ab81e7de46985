/*
 * Window for building the next stage of a hill's current slot. Init looks up the slot, adds one
 * toggle per stage option, and sets up the price button and the stage's task dialogs. Picking an
 * option previews it on the hill; the price button applies the choice, sends an analytics event
 * and plays a stars animation. Close removes the preview, shows again the navigation buttons
 * hidden in Init, and runs the callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.StaticData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowUpgradeSlotController : AnimWindowController
{
    public ToggleGroup ToggleGroup;
    public TextMeshProUGUI TaskText;
    public RectTransform ContentSlots;
    public GameObject SlotPrefab;
    public PriceAmountObjectController PriceButton;
    public DialoguesPanel DialoguesPanelController;
    
    private List<SlotStageItem> _slotStageItems;
    private JaltaBex.Shared.Bl.Slot _slot;
    private SlotStage _slotStage;
    private Hill _hill;
    private Action _callBack;

    public void Init(Hill hill, Action callBack)
    {
        GlobalsCityController.Instance.NavigateButtonsController.Hide();

        _hill = hill;

        _callBack = callBack;

        // The slot is read from the player's park data by the hill's static id, and its NextStage
        // supplies the options, price and dialogs.
        _slot = GetSlot();
        _slotStage = _slot.NextStage;

        InitLocales(_slotStage.TaskId);
        InitSlots(_slotStage.Options);
        PriceButton.Init(_slotStage.Price.ToDto(), ButtonClick);
        DialoguesPanelController.Init(_slotStage.TaskDialogs);
    }

    private JaltaBex.Shared.Bl.Slot GetSlot()
    {
        return GameManager.Instance.playerBl.ParkManager.GetHillById(_hill.StaticId).CurrentSlot;
    }

    private void InitLocales(string id)
    {
        TaskText.text = LocaleManager.InstanceGetString(id);
    }

    private void InitSlots(List<string> options)
    {
        ContentSlots.transform.ClearChildren();
        _slotStageItems = new List<SlotStageItem>();
        foreach (var option in options)
        {
            SlotStageItem slotStageItem = Instantiate(SlotPrefab,ContentSlots,false).GetComponent<SlotStageItem>();
            // Selecting any option makes the price button visible.
            slotStageItem.Init(option, _hill, _slot.Number,()=> {PriceButton.gameObject.SetActive(true);});
            slotStageItem.ToggleButton.group = ToggleGroup;
            _slotStageItems.Add(slotStageItem);
        }
    }

    private int GetSelectedSlotIndex()
    {
        for (int i = 0; i < _slotStageItems.Count; i++)
        {
            if (_slotStageItems[i].Selected)
            {
                return i;
            }
        }
        // Throws when no toggle is on, so ButtonClick needs an option to be selected.
        throw new Exception("GetSelectedSlotIndex Erorr");
    }

    public void ScreenClick()
    {
        DialoguesPanelController.ClickToNextDialog();
        if (DialoguesPanelController.IsLastDialog == true)
        {
            Close();
        }
    }

    public void ButtonClick()
    {
        // The slot number and CurrentOption used below are read after ChangeStage, and _slotStage
        // is still set here because Close clears it only afterwards.
        _slot.ChangeStage(GetSelectedSlotIndex(),GameManager.Instance.playerBl.Steward );

        // The star count comes from the first price resource; First throws if the price has none.
        float starsAmount = _slotStage.Price.Resources.First().Amount;
       
        AnalyticService.SendEvent("Add Structure", _slot.CurrentOption);

        GlobalsCityController.Instance.StarsController.PlayCollectAnimation(_hill.GetSlotTransformByNumber(_slot.Number), null, true,
            (int)starsAmount);

        Close();
    }

    public override void Close(bool isAnimate = false)
    {
        _slotStage = null;

        if (_hill != null)
        {
            _hill.DestroyPreview();
        }

        if (GlobalsCityController.Instance != null)
        {
            GlobalsCityController.Instance.NavigateButtonsController.Show();
        }

        if (_callBack != null)
        {
            _callBack();
            // Cleared after the call so the callback runs at most once, even if Close is called
            // again.
            _callBack = null;
        }
        base.Close(isAnimate);
    }
}
