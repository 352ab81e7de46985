/*
 * Repeating timer that never reports complete, so Timers keeps it until it is removed by id. Each
 * time game time passes the deadline, the deadline moves one delay forward and endAction fires.
 * E.g. delay 0.2 started at 10.0: a tick at 10.25 fires and sets the deadline to 10.4.
 */
using UnityEngine;

public class EndlessTimer : BaseTimer
{
    public float endDateTime;
    public float delay;
    public Timers.OnTimerHandler endAction;

    public EndlessTimer(float delay, Timers.OnTimerHandler updateAction = null)
        : base(null, null)
    {
        this.delay = delay;

        endDateTime = Time.time + delay;
        endAction = updateAction;
    }


    #region implemented abstract members of baseTimer

    public override bool complete
    {
        get { return false; }
    }

    #endregion

    #region implemented abstract members of BaseTimer

    protected override bool updateImp()
    {
        if (Time.time > endDateTime)
        {
            endDateTime += delay;

            if (endAction != null)
            {
                endAction(sender);
            }

            return false;
        }

        return false;
    }

    #endregion
}
