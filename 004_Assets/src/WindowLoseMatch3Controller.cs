/*
 * Shown when a match-3 level is lost and offers to buy more moves or time. Init picks its texts by
 * whether time ran out, fills in the price and reward from the controller's move pack, and adds
 * one task row per level target. A purchase sets a flag before closing. Without that flag, Close
 * spends a life and opens the restart window.
 */
using Math3Bridge.DataManagers;
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl.Extensions;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Packs;
using TMPro;
using UnityEngine;

public class WindowLoseMatch3Controller : AnimWindowController
{
    [SerializeField] private RewardsController _rewardsController;
    [SerializeField] private GameObject _taskPrefab;
    [SerializeField] private RectTransform _content;
    [SerializeField] private TextMeshProUGUI _buyMoreText;
    [SerializeField] private PriceAmountObjectController _price;

    private Match3Controller _match3Controller;
    private LevelData _levelData;
    private bool _buyMoves;
    private bool _isTimeOuted;

    public override object ManagerObject => null;

    public void Init(Match3Controller controller, LevelData data, bool isTimeOuted)
    {
        _match3Controller = controller;
        _levelData = data;
        _isTimeOuted = isTimeOuted;

        // The time texts are used when the level timed out, and the step texts otherwise.
        SetTitleWindowText = _isTimeOuted
            ? LocaleManager.InstanceGetString("m3.not_enough_time.title")
            : LocaleManager.InstanceGetString("m3.not_enough_steps.title");
        _buyMoreText.text = _isTimeOuted
            ? LocaleManager.InstanceGetString("m3.buy_more_time.title")
            : LocaleManager.InstanceGetString("m3.buy_more_steps.title");

        // BuyMoves is handed to the price control as its callback.
        _price.Init(_match3Controller.MovePackPrice().Price.ToDto(), BuyMoves);
        
        InitTasks();
        
        _rewardsController.Init(_match3Controller.MovePackPrice().Reward.ToDto());
    }

    public void BuyMoves()
    {
        _match3Controller.BuyMoreMoves();
        // Close reads this flag to skip the life loss and the restart window.
        _buyMoves = true;
        Close(false);
    }

    private void InitTasks()
    {
        foreach (var target in _levelData.targets)
        {
            var obj = Instantiate(_taskPrefab);
            obj.transform.SetParent(_content, false);
            var taskController = obj.GetComponent<TaskAmountProgressController>();
            taskController.Init(target);
        }
    }

    public override void Close()
    {
        // The window closes first. Then, unless moves were bought, WasteLive charges a life and
        // the restart window gets the same controller.
        base.Close(false);
        
        if (_buyMoves)
        {
            return;
        }

        _match3Controller.WasteLive();
        
        WindowsStorage.ShowWindow<WindowRestartMatch3Controller>(false).Init(_match3Controller);
    }

    public override void Dispose()
    {
        base.Dispose();
        _match3Controller = null;
        _levelData = null;
        // Reset so a reused window does not treat the next loss as a purchase.
        _buyMoves = false;
    }
}
