/*
 * Static registry of BaseTimer objects, ticked from this component's Update. addTimer returns an
 * id for later removal, and pauseAll stops all ticking at once. Game time keeps running while
 * paused, so a SimpleTimer past its end completes on the first tick after resumeAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timers : MonoBehaviour
{
    public delegate void OnTimerHandler(object sender);

    public delegate void OnTimerProgressHandler(float progress, object sender);


    /// <summary>
    /// Every BaseTimer constructed takes the next value, whether or not it is ever added.
    /// </summary>
    public static int idCount = 13;

    public static List<BaseTimer> listTimers = new List<BaseTimer>();

    public static int addTimer(BaseTimer baseTimer, object sender)
    {
        listTimers.Add(baseTimer);
        baseTimer.sender = sender;

        return baseTimer.id;
    }

    public static void remove(int id)
    {
        BaseTimer baseTimer;
		
        for (int i = listTimers.Count - 1; i >= 0; i--)
        {
            baseTimer = listTimers[i];
            // Also drops any null entries found along the way.
            if (baseTimer == null || baseTimer.id == id)
            {
                listTimers.Remove(baseTimer);
            }
        }
    }

    public double sinceStartGame()
    {
        return Time.unscaledTime * 1000;
    }


    private static bool _isPause;

    public static void pauseAll()
    {
        _isPause = true;
    }

    public static void resumeAll()
    {
        _isPause = false;
    }

    private static Dictionary<string, float> _references = new Dictionary<string, float>();

    /// <summary>
    /// Converts seconds to whole milliseconds, e.g. 1.2346 becomes 1235.
    /// </summary>
    public static float convert(float value)
    {
        return (float) Math.Round(value * 1000);
    }

    public static string convertToString(float value)
    {
        return convert(value).ToString();
    }

    public static float getTime(string reference, float stop = 1000, string name = "", float hash = 0)
    {
        return 0;
    }

    public static void resetTime(string reference, float hash = 0)
    {
    }

    public void Update()
    {
        if (_isPause)
        {
            return;
        }

        // Walking backward keeps RemoveAt from skipping entries. A completed timer is removed yet
        // still updated once on this pass, which is where SimpleTimer fires endAction.
        for (int i = listTimers.Count - 1; i >= 0; i--)
        {
            var baseTimer = listTimers[i];
            if (baseTimer.complete)
            {
                listTimers.RemoveAt(i);
            }

            baseTimer.update();
        }
    }
}
