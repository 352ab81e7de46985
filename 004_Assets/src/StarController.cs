/*
 * Shows the player's stars. Start loads the icon, writes the current count without a tween, and
 * subscribes to the wallet's star event. Each change plays a sound only when stars rose, restarts
 * a jump of the icon, and tweens the text. OnDestroy stops the jump and unsubscribes.
 */
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.StaticData.Types;
using UnityEngine;
using UnityEngine.UI;

public class StarController : MonoBehaviour
{
    public Image IconImage;
    public NumericTweenTextController TextTweenController;

    Wallet _walletManager;
    int _previousValue;
    Vector3 _startPosition;

    void Start()
    {
        _walletManager = GameManager.Instance.playerBl.Wallet;
        _startPosition = IconImage.transform.localPosition;

        SpriteLoader.SetSprite(StaticObjects.Stars.ToString(), IconImage, "common/icons/objectsicons");

        // The cast truncates fractional stars to a whole number.
        var data = (int)_walletManager.Stars;

        TextTweenController.SetTextForce(data);

        _previousValue = data;
        _walletManager.OnStarsChange += OnStarChange;
    }

    void OnStarChange(Wallet sender = null, float currentAmount = 0)
    {
        var data = (int)_walletManager.Stars;
        // Only increases play the sound; a drop still animates the icon and updates the text.
        if (data > _previousValue)
            SoundManager.PlaySound("count_crystal");
        // The running jump is killed first, so repeated changes do not stack and the icon always
        // lands on its start position.
        IconImage.transform.DOKill();
        IconImage.transform.DOLocalJump(_startPosition, 10, 1, 0.75f).SetEase(Ease.OutBounce);

        TextTweenController.setText((int)_walletManager.Stars);
        _previousValue = data;
    }

    void OnDestroy()
    {
        IconImage.transform.DOKill();
        _walletManager.OnStarsChange -= OnStarChange;
    }
}
