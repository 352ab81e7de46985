/*
 * Shows the player's gold. Start loads the icon, writes the current amount without a tween, and
 * subscribes to the wallet's gold event. Each change plays a sound only when gold rose, restarts a
 * jump of the icon, and tweens the text to the new value. OnDestroy stops the jump and
 * unsubscribes.
 */
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;

using UnityEngine;
using UnityEngine.UI;

public class CoinController : MonoBehaviour
{
    public Image IconImage;
    public NumericTweenTextController TextTweenController;

    private Wallet _walletManager;
    private int _previousValue;
    private Vector3 _startPosition;

    void Start()
    {
        _walletManager = GameManager.Instance.playerBl.Wallet;
        _startPosition = IconImage.transform.localPosition;

        SpriteLoader.SetSprite(JaltaBex.Shared.StaticData.Types.StaticObjects.Gold.ToString(), IconImage, "common/icons/objectsicons");

        // The cast truncates fractional gold, so the text and the sound check compare whole
        // numbers.
        var data = (int)_walletManager.Gold;
        TextTweenController.SetTextForce(data);
        _previousValue = data;

        _walletManager.OnGoldChange += OnGoldChange;
    }

    void OnGoldChange(Wallet sender = null, float currentAmount = 0)
    {
        var data = (int)_walletManager.Gold;
        if (data > _previousValue)
            SoundManager.PlaySound("count_coin");
        // Killing the running jump first keeps repeated changes from stacking, and the jump always
        // lands on the position captured in Start.
        IconImage.transform.DOKill();
        IconImage.transform.DOLocalJump(_startPosition, 10, 1, 0.75f).SetEase(Ease.OutBounce);

        TextTweenController.setText((int)_walletManager.Gold);
        _previousValue = data;
    }

    void OnDestroy()
    {
        IconImage.transform.DOKill();
        // The null check covers destruction before Start has run.
        if (_walletManager != null)
        {
            _walletManager.OnGoldChange -= OnGoldChange;
            _walletManager = null;
        }
    }
}
