/*
 * A swipe step with no tutorial button. It looks up the second hill of the first alley in the
 * first park, and completes at once if there is no such hill or that hill is already completed.
 * Otherwise it waits for that hill's OnComplete to become ready. Becoming ready opens WindowSwipe
 * with Passed as its callback, and passing completes the step.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;

public class TutorialStepSwipeToFirstHill : TutorialStep
{
    private JaltaBex.Shared.Bl.Hill _blHill;

    public TutorialStepSwipeToFirstHill(bool isComplete) : base("TutorialStepSwipeToFirstHill", isComplete, TutorialButtonTypes.None)
    {
    }

    protected override void Initialize()
    {
        // The hill is looked up before base.Initialize, so _blHill is already set when base
        // initialization runs.
        GetHill();
        base.Initialize();
        if (_blHill == null || _blHill.IsCompleted)
        {
            Complete();
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();
        if (!IsComplete && _blHill != null)
        {
            _blHill.OnComplete += OnHillComplete;
        }
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();
        if (_blHill != null)
        {
            _blHill.OnComplete -= OnHillComplete;
        }
    }

    protected override void Passed()
    {
        base.Passed();
        Complete();
    }

    protected override void Ready()
    {
        base.Ready();
        // WindowSwipe receives StaticStep and this step's Passed, which in turn calls Complete.
        WindowsStorage.ShowWindow<WindowSwipe>(false)
            .Initialize(StaticStep, Passed);
    }

    private void GetHill()
    {
        Park park = GameManager.Instance.playerBl.ParkManager.Parks.First();
        if (park == null || park.Alleys.Count <= 0) return;

        Alley alley = park.Alleys[0];
        if (alley.Hills.Count <= 2) return;

        _blHill = alley.Hills[1];
    }

    private void OnHillComplete(object sender, EventArgs eventArgs)
    {
        Ready();
    }
}
