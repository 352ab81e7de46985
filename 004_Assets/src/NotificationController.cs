/*
 * Reschedules local push notifications around app pauses: every pause change first clears all
 * pending ones, and going to the background schedules fresh reminders for the free AR try and for
 * full lives. Each reminder is delayed until its target time, measured against the game timer's
 * current time. Resuming only clears them.
 */
using JaltaBex.Client;
using UnityEngine;
using Notifications;

public class NotificationController : MonoBehaviour
{

	void OnApplicationPause(bool pauseStatus)
	{
	    NotificationManager.Instance.ClearAllLocalNotifications();
		if (pauseStatus)
		{
		    SetNotifications();
		}
	}

    private void SetNotifications()
    {
        // Until the game manager reports inited, nothing is scheduled at all.
        if (!GameManager.Instance.inited) return;
        SetArNotification(LocaleManager.InstanceGetString("push_ar.title"),
            LocaleManager.InstanceGetString("push_ar_1.desc"));
        SetLivesNotication(LocaleManager.InstanceGetString("push_m3.title"),
            LocaleManager.InstanceGetString("push_m3_1.desc"));
    }

    private void SetArNotification(string title, string message)
    {
        var augumentTryDateTime = GameManager.Instance.AugmentManager.AugumentFreeTryTime;
        // With no free-try time there is no AR reminder.
        if (!augumentTryDateTime.HasValue) return;
        ScheduleLocalNotification(title, message, GetSecondByDate(augumentTryDateTime.Value));
    }

    private void SetLivesNotication(string title, string message)
    {
        var livesDateTime = GameManager.Instance.Match3Controller.TimeToFullLives;
        // With no full-lives time there is no lives reminder.
        if (!livesDateTime.HasValue) return;
        ScheduleLocalNotification(title, message, GetSecondByDate(livesDateTime.Value));
    }

    private int GetSecondByDate(System.DateTime date)
    {
        // The delay is taken from the game timer's clock, not the device clock, and the cast
        // truncates toward zero, so a date 642.9 seconds ahead gives 642.
        var localTime = GameManager.Instance.gameTimer.currentDateTime;
        // A time already in the past gives no delay, not a negative one; a date 90 seconds ago
        // gives 0.
        return (int) System.Math.Max((date - localTime).TotalSeconds, 0);
    }

    private void ScheduleLocalNotification(string title, string message, int delayInSeconds)
    {
		Debug.Log (title+">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>delayInSeconds:"+delayInSeconds);
        NotificationManager.Instance.ScheduleLocalNotification(title, message, delayInSeconds);
    }
}
