/*
 * Shows a price pack's first resource and, on SpendClick, runs the complete callback if the
 * player's steward reports enough for the pack, otherwise the cancel callback and a no-money
 * window for that resource. Init must run before SpendClick.
 */
using System;
using System.Linq;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Client;
using Action = System.Action;

public class PriceAmountObjectController : AmountObjectController
{
	private PricePack _pricePack;

	private Steward _steward;

	private Action _completeFunction;

	private Action _cancelFunction;

	private AmountObject _resource;

	public void Init(PricePack pricePack, Action completeFunction, Action cancelFunction = null)
	{
		// First throws on a pack with no resources, so Resources must hold at least one entry.
		_resource = pricePack.Resources.First();
		Init(pricePack.Resources.First());

		_pricePack = pricePack;
		_steward = GameManager.Instance.playerBl.Steward;
		_completeFunction = completeFunction;
		_cancelFunction = cancelFunction;
	}
	
	private void OnDestroy()
	{
		_resource = null;
	}

	public void SpendClick()
	{
		if (_steward.EnoughtTo(_pricePack))
		{
			if (_completeFunction != null)
			{
				_completeFunction.Invoke();
			}
		}
		else
		{
			if (_cancelFunction != null)
			{
				_cancelFunction.Invoke();
			}

			WindowsStorage.ShowWindow<WindowNoMoneyController>(false).Init(_resource);
		}
	}
}
