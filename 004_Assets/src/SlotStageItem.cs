/*
 * One selectable option of a slot stage. It shows the option's icon from the hill's sprite folder,
 * and when its toggle changes it notifies the owner and asks the hill to preview this option in
 * the numbered slot.
 */
using System;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto;
using JaltaBex.Shared.StaticData;
using UnityEngine;
using UnityEngine.UI;

public class SlotStageItem : MonoBehaviour
{
    public Toggle ToggleButton;
    public Image SlotStageImage;

    private Hill _hill;
    private string _id;
    private int _number;
    private Action _callBack;
    private bool _isOn;

    public void Init(string id, Hill hill, int number, Action callBack)
    {
        _id = id;
        _number = number;
        _hill = hill;
        _callBack = callBack;

        SpriteLoader.SetSprite(id + "_icon", SlotStageImage, "Hills/" + hill.StaticId);

    }


    public string GetId()
    {
        return _id;
    }

    public bool Selected
    {
        get { return ToggleButton.isOn; }
    }

    public void ValueChange(bool isOn)
    {
        // Repeated calls with the same value are ignored, so the callback and preview run only on
        // a real change, whether on or off.
        if (_isOn == isOn)
        {
            return;
        }

        _isOn = isOn;

        if (_callBack != null)
        {
            _callBack();
        } 

        _hill.PreviewSlotOption(_number, _id);
    }
}
