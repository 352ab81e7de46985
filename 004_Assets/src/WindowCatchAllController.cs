/*
 * Catch result window: Init points its canvas at the given UI camera, then fills the description
 * from the key ObjectId plus _AR.desc, along with the object's icon and the amount cast to int.
 * The take button runs the completion handler, if there is one, and closes.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowCatchAllController : AnimWindowController
{
	[SerializeField]
	private Image _windowCatchImage;
	[SerializeField]
	private TextMeshProUGUI _windowCatchDesc;
	[SerializeField]
	private TextMeshProUGUI _windowCatchAmount;

    private System.Action _completeHandler;
	public void Init(AmountObject amountObject, System.Action completeHandler, Camera uiCamera)
	{
	    GetComponent<Canvas>().worldCamera = uiCamera;

        _completeHandler = completeHandler;
		_windowCatchDesc.text = LocaleManager.InstanceGetString (amountObject.ObjectId + "_AR.desc");
		SpriteLoader.SetSprite(amountObject.ObjectId, _windowCatchImage, "common/icons/objectsicons");
		_windowCatchAmount.text = StringUtils.GetAmountString((int)amountObject.Amount) ;
	}

    public void ClickTake()
    {
        _completeHandler?.Invoke();
        Close(false);
    }
}
