/*
 * Provides a Step coroutine that reruns a step action until the shared StepData reports
 * completion.
 */
using System.Collections;
using UnityEngine;

public class QueueManager : BaseManager
{
    public delegate IEnumerator StepAction(StepData data);

    /// <summary>
    /// The three flags are reset first. The action then repeats until completeIn is set, and after
    /// any run that leaves isPause set, the loop waits until it is cleared.
    /// </summary>
    protected IEnumerator Step(StepAction e, StepData d)
    {
        d.completeIn = false;
        d.isPause = false;
        d.isRetryParent = false;
        while (!d.completeIn)
        {
            yield return e(d);
            if (d.isPause)
            {
                Debug.Log("~~Step | pause");
                yield return new WaitWhile(() => { return d.isPause; });
            }
            else
            {
                Debug.Log("~~Step | resume");
            }
        }
    }
}
