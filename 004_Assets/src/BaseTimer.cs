/*
 * Per-frame timer base that Timers ticks. On the first call, update() stamps the start time. Each
 * call then reports progress and fires secondAction at most once per second of game time.
 * Completion logic is left to the subclass's updateImp.
 */
using UnityEngine;

public abstract class BaseTimer
{
    public int id;

    public Timers.OnTimerProgressHandler updateAction;
    public Timers.OnTimerHandler secondAction;
    public float lastSecondsCount;
    public object sender;

    protected float startTime;

    public abstract bool complete { get; }


    protected BaseTimer(Timers.OnTimerProgressHandler updateAction = null, Timers.OnTimerHandler secondAction = null)
    {
        this.updateAction = updateAction;
        this.secondAction = secondAction;

        id = Timers.idCount++;
    }

    public bool update()
    {
        if (startTime == 0)
        {
            startTime = Time.time;
        }

        if (updateAction != null)
        {
            // progress() runs before updateImp, so the handler gets the value stored on the
            // previous tick. A SimpleTimer's first call therefore sees 0.
            updateAction(progress(), sender);
        }

        if (secondAction != null
            &&
            Time.time - lastSecondsCount >= 1)
        {
            lastSecondsCount = Time.time;
            secondAction(sender);
        }

        return updateImp();
    }

    protected abstract bool updateImp();


    protected virtual float progress()
    {
        return 0;
    }
}
