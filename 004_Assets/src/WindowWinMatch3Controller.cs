using TMPro;
using UnityEngine;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;

/// <summary>
/// A won match-3 level and the coins it brought; closing it leaves the board.
/// </summary>
public class WindowWinMatch3Controller : AnimWindowController
{
    [SerializeField] private TextMeshProUGUI _coinsText;

    private Match3Controller _match3Controller;

    public void Init(Match3Controller controller, AmountObject coins)
    {
        _match3Controller = controller;
        _coinsText.text = ((int) coins.Amount).ToString();
    }

    public void ContinueClick()
    {
        Close(false);
        _match3Controller.CloseMatch3();
    }

    public override void Dispose()
    {
        base.Dispose();
        _match3Controller = null;
    }
}
