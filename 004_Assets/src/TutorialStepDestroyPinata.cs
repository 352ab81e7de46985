/*
 * DestroyPinata step bound to the last hill of the first alley in the first park. It completes
 * when that hill is already completed at check time, when no hill was found, or when this step is
 * passed. While the step is incomplete, the hill's OnComplete event makes it ready. Shadows are
 * forced off at top and bottom.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using System;
using System.Linq;

public class TutorialStepDestroyPinata : TutorialStep
{
    private JaltaBex.Shared.Bl.Hill _blHill = null;

    public TutorialStepDestroyPinata(bool isComplete)
        : base("TutorialStepDestroyPinata", isComplete, TutorialButtonTypes.DestroyPinata)
    {
        this.ForceOffShadowOnTop = true;
        this.ForceOffShadowOnBottom = true;
        this.GetHill();
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();
        if (this._blHill == null || this._blHill.IsCompleted)
        {
            Complete();
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();
        // Only an incomplete step with a hill attaches the handler, so a step created already
        // complete never listens to the hill.
        if (!IsComplete && this._blHill != null)
        {
            this._blHill.OnComplete += OnHillComplete;
        }
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();
        if (this._blHill != null)
        {
            this._blHill.OnComplete -= OnHillComplete;
        }
    }

    protected override void Passed()
    {
        base.Passed();
        Complete();
    }

    private void GetHill()
    {
        var park = GameManager.Instance.playerBl.ParkManager.Parks.First();
        if (park == null || park.Alleys.Count <= 0)
        {
            return;
        }

        var alley = park.Alleys[0];
        if (alley.Hills.Count <= 0)
        {
            return;
        }

        // LastOrDefault picks the final hill. The count check above means the result is not null
        // here.
        this._blHill = alley.Hills.LastOrDefault();
    }

    private void OnHillComplete(object sender, EventArgs eventArgs)
    {
        Ready();
    }
}
