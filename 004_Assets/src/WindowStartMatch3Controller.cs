using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Match3.Scripts.Constants;
using JaltaBex.Client;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using Math3Bridge.DataManagers;
using TMPro;
using UnityEngine;
using AmountObject = JaltaBex.Shared.Dto.Entity.AmountObject;

/// <summary>
/// Before a match-3 level: its number and targets, and the bonus packs to take into it.
/// </summary>
public class WindowStartMatch3Controller : AnimWindowController
{
    [SerializeField] private TextMeshProUGUI _levelText;
    [SerializeField] private BonusPackAmountController _bonusPackPrefab;
    [SerializeField] private RectTransform _bonusPacksContent;
    [SerializeField] private GameObject _taskPrefab;
    [SerializeField] private RectTransform _tasksContent;
    [SerializeField] private GameObject _adButton;

    private readonly List<BonusPackAmountController> _bonusPacks = new List<BonusPackAmountController>();
    private Match3Controller _match3Controller;
    private bool _inMatch3Scene;

    public void Init(Match3Controller controller, LevelData levelData, List<AmountObject> bonusPacks, bool inMatch3Scene)
    {
        _match3Controller = controller;
        _inMatch3Scene = inMatch3Scene;
        _levelText.text = controller.GameLevel.ToString();
        _adButton.SetActive(controller.GameLevel >= GameManager.Instance.AdManager.Match3MinBonusLevel());
        foreach (var target in levelData.targets)
            Instantiate(_taskPrefab, _tasksContent, false).GetComponent<TaskAmountProgressController>().Init(target);
        foreach (var bonusPack in bonusPacks.Where(IsPlacedOnBoard))
        {
            var pack = Instantiate(_bonusPackPrefab, _bonusPacksContent, false);
            pack.Init(bonusPack);
            _bonusPacks.Add(pack);
        }
    }

    /// <summary>
    /// Only a pack whose objects the board places goes into the level; the shovel keeps its own
    /// button there.
    /// </summary>
    private static bool IsPlacedOnBoard(AmountObject bonusPack)
    {
        return GameManager.Instance.staticStorage.Get<Pack>(bonusPack.ObjectId).Objects.All(x =>
            new GameItemData { id = (int) Enum.Parse(typeof(StaticSubtypes), x.ObjectId) }.staticObject.type == ItemType.ADD_TO_FIELD);
    }

    /// <summary>
    /// A video that, watched, adds a pack from the ad's table to the level.
    /// </summary>
    public void ShowAdClick()
    {
        GlobalsController.Instance.AppodealController.ShowRewardedVideoBonusM3(_match3Controller.AddBonusPackByAdView);
    }

    /// <summary>
    /// The chosen packs go into the level, which starts in this board scene or in a new one.
    /// </summary>
    public void PlayClick()
    {
        _match3Controller.SelectedBonusPacks.AddRange(_bonusPacks.Where(x => x.Selected()).Select(x => x.GetBonusPack()));
        if (_inMatch3Scene)
            GlobalsController.Instance.sceneChangerController.Match3ToMatch3(_match3Controller);
        else
            GlobalsController.Instance.sceneChangerController.AlleyToMatch3();
        Close(false);
    }

    public override void Dispose()
    {
        base.Dispose();
        _bonusPacks.Clear();
        _match3Controller = null;
    }
}
