/*
 * Initializes Unity Purchasing with the ids of the static data's inapps and keeps the store
 * controller once it reports ready. A purchase requested before then is logged and dropped. Each
 * processed purchase sends its receipt, marked as Google, to the server. OnBuy fires only when the
 * server accepts the payment; a refusal is only logged.
 */
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store for real money: it offers the static data's inapps, and a purchase counts once the
/// server has accepted its payment.
/// </summary>
public class IAPTree : MonoBehaviour, IStoreListener
{
    public UnityEventOnBuy OnBuy = new UnityEventOnBuy();

    private IStoreController _store;

    public void Init()
    {
        UnityPurchasing.Initialize(this, GameManager.Instance.staticStorage.StaticData.Inapps.Select(x => x.Id));
    }

    public void Buy(string inappId)
    {
        if (_store == null)
        {
            Debug.LogError($"IAPTree | store not ready for {inappId}");
            return;
        }
        _store.InitiatePurchase(inappId);
    }

    public void OnInitialized(IStoreController controller)
    {
        _store = controller;
    }

    public void ProcessPurchase(PurchaseEventArgs e)
    {
        var paymentData = new PaymentData { MarketType = MarketType.Google, Receipt = e.receipt };
        GameManager.Instance.netManager.SetPayment(paymentData, response => OnBuy.Invoke(e),
            response => Debug.LogError($"IAPTree | payment of {e.productId} refused: {response.OperationState}"));
    }

    public void OnPurchaseFailed(string productId, string reason)
    {
        Debug.LogError($"IAPTree | purchase of {productId} failed: {reason}");
    }
}
