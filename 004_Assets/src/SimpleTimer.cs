/*
 * One-shot timer that completes once game time passes endDateTime. endAction fires once, on the
 * tick where Timers removes the timer. Until then it records elapsed over duration as the progress
 * BaseTimer passes to updateAction.
 */
using UnityEngine;

public class SimpleTimer : BaseTimer
{
    public float endDateTime;
    public Timers.OnTimerHandler endAction;

    protected float progressValue;
    protected float duration;

    /// <summary>
    /// duration is given in seconds and stored as an absolute game time in endDateTime.
    /// </summary>
    public SimpleTimer
    (
        float duration,
        Timers.OnTimerHandler endAction = null,
        Timers.OnTimerHandler secondAction = null,
        Timers.OnTimerProgressHandler updateAction = null
    ) : base(updateAction, secondAction)
    {
        this.duration = duration;
        this.endDateTime = Time.time + duration;
        this.endAction = endAction;
    }

    #region implemented abstract members of baseTimer

    public override bool complete
    {
        get { return Time.time > endDateTime; }
    }

    #endregion

    #region implemented abstract members of BaseTimer

    protected override bool updateImp()
    {
        if (complete)
        {
            progressValue = 1;

            if (endAction != null)
            {
                // sender must be set, since its type name is read after the call.
                Timers.resetTime("updateImp");

                endAction(sender);

                Timers.getTime("updateImp", 10, sender.GetType().Name);
            }

            return true;
        }

        // Elapsed time is measured from the first update, not from construction. E.g. duration 2
        // created at 5.0 (end 7.0) but first updated at 5.5 reads 0.5 at 6.5.
        progressValue = (Time.time - startTime) / duration;

        return false;
    }

    protected override float progress()
    {
        return progressValue;
    }

    #endregion
}
