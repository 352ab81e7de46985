/*
 * Drives the alley screen. Awake reads the current alley from the game manager, loads its
 * background and one hill view per logic hill, and ties the vertical scroller to those views. Hill
 * views are stored in reverse order, so scroller stage n shows hills[n-1] and the first logic hill
 * sits at the highest stage. While the component is enabled it listens to the scroller and to each
 * hill's completion. A finished hill shows a window and scrolls one stage down; a finished alley
 * runs the pinata, reward and completion windows and then scrolls back to the top stage.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.StaticData.Types;

using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

public class AlleyController : MonoBehaviour
{
    /// <summary>
    /// Raised with the stage number each time the scroller settles on a whole stage. It is static,
    /// so every instance shares it.
    /// </summary>
    public static ProgressChangeEvent OnProgressChange;
    public ScrollTweenController scroller;
    public List<AlleyHillController> hills;
    public Pinata Pinata;
    public Transform BackGroundContainer;

    /// <summary>
    /// Hill view for the last stage the scroller settled on; it is disabled again as soon as the
    /// scroller moves off that stage.
    /// </summary>
    private AlleyHillController _currentStageHill;
    private Alley _alleyManager;
    private ParkLocationViewer _parkLocation;

    private void Awake()
    {
        // Without a game manager no alley is read and nothing is built.
        if (GameManager.Instance == null)
        {
            return;
        }

        _parkLocation = GameManager.Instance.parkLocationViewer;
        _alleyManager = _parkLocation.currentAlley;

        // Covers an alley finished earlier whose reward was not collected: the completion window
        // opens on load and leads into the pinata.
        if (!_alleyManager.IsRewardTaked && _alleyManager.IsCompleted)
        {
            WindowAlleyCompleteAnimController windowComplete = WindowsStorage.ShowWindow<WindowAlleyCompleteAnimController>();
            windowComplete.Init(StaticSubtypes.WINDOW_ALLEY_PINATA_COMPLETE, () => Pinata.Initialize(
                                                                                                     OnPinataCracked));
        }

        InitBackgrounds();
        InitHills();
    }

    private void InitBackgrounds()
    {
        // Cleared first so that running this again does not stack backgrounds.
        BackGroundContainer.ClearChildren();

        if (_alleyManager.BackgroundId == null)
        {
            Debug.LogError("Background id = null");

            return;
        }

        BundleRequirer requirer = BackGroundContainer.GetComponent<BundleRequirer>();

        // The loaded prefab is instantiated under the container inside the callback, so the
        // background appears only once loading delivers it.
        AssetsLoader.LoadAsset($"BackGrounds/{_alleyManager.BackgroundId}", _alleyManager.BackgroundId,
                               back =>
                               {
                                   Instantiate(back, BackGroundContainer);
                               }, requirer);
    }

    public void ScrollToCurrentHill(Action callback)
    {
        // Uses the same reverse mapping as InitHills: with 4 hills, the second hill in the list
        // gives localIndex 2 and progress 3. If no hill matches, progress stays 1.
        int countHills = _alleyManager.Hills.Count;
        int currentHillProgress = 1;
        int localIndex = countHills - 1;
        foreach (JaltaBex.Shared.Bl.Hill hillManager in _alleyManager.Hills)
        {
            if (_alleyManager.CurrentHill == hillManager)
            {
                currentHillProgress = localIndex + 1;

                break;
            }

            --localIndex;
        }

        // The upgrade window opens only after the scroll, at 0.7 seconds per stage, completes. It
        // is opened for the Hill component loaded into that stage's view, and callback is handed
        // on to the window.
        scroller.GoToState(currentHillProgress, 0.7f, 0, _ =>
                                                      {
                                                          Hill hill = GetHillByProgress(currentHillProgress).HillController;
                                                          WindowsStorage.ShowWindow<WindowUpgradeSlotController>().
                                                                         Init(hill, callback);
                                                      });
    }

    /// <summary>
    /// `hills` must have at least as many slots as the alley has hills. The OnComplete
    /// subscriptions are made in OnEnable and removed in OnDisable.
    /// </summary>
    private void InitHills()
    {
        int countHills = _alleyManager.Hills.Count;
        // One scroller stage per hill.
        scroller.stepsTotal = countHills;

        int currentHillProgress = 1;
        int currentFriendsHillProgress = -1;
        int localIndex = countHills - 1;
        foreach (JaltaBex.Shared.Bl.Hill hill in _alleyManager.Hills)
        {
            // Slots are filled from the end: the first logic hill goes to hills[count-1] with
            // progress count, and the last goes to hills[0] with progress 1.
            hills[localIndex].Init(hill, localIndex + 1);
            if (_alleyManager.CurrentHill == hill)
            {
                currentHillProgress = localIndex + 1;
            }

            localIndex--;
        }

        if (currentFriendsHillProgress != -1)
        {
            currentHillProgress = currentFriendsHillProgress;
        }

        // Set directly, with no tween. The scroller's next Update sees the whole number and raises
        // the stage event that enables this hill's view.
        scroller.progressY = currentHillProgress;
        // Disables any previously enabled stage view before the new stage is entered.
        OnScrollerProgressChange(currentHillProgress);
    }

    private void HillCompleteHandler(object sender, EventArgs e)
    {
        // A hill completion that also completes the alley takes the pinata path instead of the
        // single-hill window.
        if (_alleyManager.IsCompleted)
        {
            WindowAlleyCompleteAnimController windowComplete = WindowsStorage.ShowWindow<WindowAlleyCompleteAnimController>();
            windowComplete.Init(StaticSubtypes.WINDOW_ALLEY_PINATA_COMPLETE, () => Pinata.Initialize(
                                                                                                     OnPinataCracked));
        }
        else if (!TutorialController.IsShowing)
        {
            // Skipped while the tutorial is showing. Otherwise, after the window, the scroller
            // moves one stage down toward the next hill after a 3-second delay; GoToState stops at
            // stage 1.
            WindowAlleyCompleteAnimController windowComplete = WindowsStorage.ShowWindow<WindowAlleyCompleteAnimController>();
            windowComplete.Init(StaticSubtypes.WINDOW_ALLEY_HILL_COMPLETE,
                                () => scroller.GoToState((int) scroller.progressY - 1, 0.7f, 3f));
        }
    }

    private void OnPinataCracked()
    {
        // Chain after cracking: reward window, then completion window, then a scroll to the top
        // stage.
        WindowAlleyRewardController windowAlleyReward = WindowsStorage.ShowWindow<WindowAlleyRewardController>();
        windowAlleyReward.Init(_alleyManager, () =>
                                              {
                                                  WindowAlleyCompleteController window =
                                                      WindowsStorage.ShowWindow<WindowAlleyCompleteController>();
                                                  // Given Hills.Count * 0.7, for example 2.8 for 4
                                                  // hills, which matches the 0.7 seconds per stage
                                                  // used by the scroll below.
                                                  window.Init(_alleyManager.Hills.Count * 0.7f);
                                                  // The top stage is Hills.Count, which holds the
                                                  // first logic hill; the scroll starts after a
                                                  // 1-second delay.
                                                  scroller.GoToState(_alleyManager.Hills.Count, 0.7f, 1f);
                                              });
    }

    private AlleyHillController GetHillByProgress(int progress)
    {
        // Progress is 1-based and must lie in 1..hills.Count; progress 1 maps to hills[0].
        return hills[progress - 1];
    }

    private void OnScrollerStageChange(int stage)
    {
        // Called only when the scroller lands exactly on a whole number.
        _currentStageHill = GetHillByProgress(stage);
        _currentStageHill.EnableStage();

        OnProgressChange?.Invoke(stage);
    }

    private void OnScrollerProgressChange(float progress)
    {
        // Runs on each frame the scroll position changes to a fractional value, so DisableStage
        // can be invoked repeatedly for the same view. The field is null until the first stage is
        // reached.
        if (_currentStageHill != null)
        {
            _currentStageHill.DisableStage();
        }
    }

    private void OnEnable()
    {
        scroller.OnProgressStageChange += OnScrollerProgressChange;
        scroller.OnStageChange += OnScrollerStageChange;

        // Awake runs before OnEnable on an active object, so the alley has already been read here.
        foreach (JaltaBex.Shared.Bl.Hill alleyHill in _alleyManager.Hills)
        {
            alleyHill.OnComplete += HillCompleteHandler;
        }
    }

    private void OnDisable()
    {
        scroller.OnProgressStageChange -= OnScrollerProgressChange;
        scroller.OnStageChange -= OnScrollerStageChange;

        // Matches the subscriptions made in OnEnable.
        foreach (JaltaBex.Shared.Bl.Hill alleyHill in _alleyManager.Hills)
        {
            alleyHill.OnComplete -= HillCompleteHandler;
        }
    }
}
