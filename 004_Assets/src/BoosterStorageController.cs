/*
 * Mirrors the keeper's ActionBoosters as figures under container: enabling subscribes to the
 * keeper's change event and syncs once, every change syncs again, and disabling unsubscribes. A
 * sync removes figures whose booster the keeper no longer lists, handing their reward to
 * rewardStorage, and adds a figure for each new Metio4Booster.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Constants;
using UnityEngine;
using Types = JaltaBex.Shared.StaticData.Types;

public class BoosterStorageController : MonoBehaviour
{
    public GameObject goosePrefab;
    public Transform container;
    public RewardStorageController rewardStorage;


    /// <summary>
    /// Kept in step: each booster here has one controller in the next list whose manager is that
    /// booster.
    /// </summary>
    List<ActionBooster> _activeBoosters = new List<ActionBooster>();
    List<BoosterController> _activeBoosterControllers = new List<BoosterController>();
    private BoosterKeeper _boosterKeeper;

    private void Awake() {
        _boosterKeeper = GameManager.Instance.playerBl.BoosterKeeper;
    }

    /// <summary>
    /// Follows the keeper: a booster that ended loses its figure, one that started gets its own.
    /// </summary>
    private void UpdateBoosters() {
        var boosters = _boosterKeeper.Select<ActionBooster>();
        // ToList copies the matches first, since RemoveBooster changes _activeBoosters while this
        // loop would still be reading it.
        foreach (var booster in _activeBoosters.Where(x => !boosters.Contains(x)).ToList()) {
            RemoveBooster(booster);
        }
        foreach (var booster in boosters.Where(x => !_activeBoosters.Contains(x))) {
            AddBooster(booster);
        }
    }

    private void AddBooster(ActionBooster manager) {
        // Boosters with any other id are not recorded, so each sync finds them new again and skips
        // them.
        if (manager.BoosterId == Types.StaticObjects.Metio4Booster.ToString()) {
            _activeBoosters.Add(manager);
            Debug.Log("AddBooster | id = " + manager.Id + " manager.BoosterId" + manager.BoosterId);

            GameObject boosterGo = Instantiate(goosePrefab, container, false);
            BoosterController boosterController = boosterGo.GetComponent<BoosterController>();
            boosterController.Init(storage:this, manager);
            _activeBoosterControllers.Add(boosterController);
        }
    }
    private void RemoveBooster(ActionBooster manager) {
        _activeBoosters.Remove(manager);

        var boosterController = _activeBoosterControllers.FirstOrDefault(x => x.manager == manager);
        // The reward lookup reads the controller's manager, so it comes before Complete.
        rewardStorage.AddRewardFromBooster(boosterController);

        boosterController.Complete();
        _activeBoosterControllers.Remove(boosterController);
    }

    /// CALLBACKS


    private void OnEnable() {
        _boosterKeeper.OnBoostersValueChange += OnBoosterValueChangeHandler;
        UpdateBoosters();
    }

    private void OnDisable() {
        _boosterKeeper.OnBoostersValueChange -= OnBoosterValueChangeHandler;
    }

    private void OnBoosterValueChangeHandler(BoosterKeeper sender, BoosterValue value) {
        UpdateBoosters();
    }
}
