/*
 * Shows the time left until a target as three zero-padded units, choosing weeks, days or hours as
 * the largest by size.
 */
using System;
using TMPro;
using UnityEngine;

public class TimeUniversalTextController : MonoBehaviour
{
	public TextMeshProUGUI TimeTextField;

	private void SetTimerText(TimeSpan timeSpan)
	{
		if (timeSpan.TotalDays >= 7)
		{
			// Example: 10 days 5 hours gives 01w 03d 05h; below a week but at least a day, 1 day 2
			// h 3 min gives 01d 02h 03m.
			TimeTextField.text = string.Format("{0:00}w {1:00}d {2:00}h",
				Math.Floor(timeSpan.TotalDays / 7),
				timeSpan.Days % 7,
				timeSpan.Hours);
			return;
		}

		if (timeSpan.TotalDays >= 1)
		{
			TimeTextField.text = string.Format("{0:00}d {1:00}h {2:00}m",
				timeSpan.Days,
				timeSpan.Hours,
				timeSpan.Minutes);
			return;
		}

		TimeTextField.text = string.Format("{0:00}h {1:00}m {2:00}s",
			timeSpan.Hours,
			timeSpan.Minutes,
			timeSpan.Seconds);
	}

	public void UpdateTimer(DateTime? timeTo, DateTime currentTime)
	{
		if (timeTo == null || timeTo <= currentTime)
		{
			return;
		}

		TimeSpan timeSpan = timeTo.Value - currentTime;
		SetTimerText(timeSpan);
	}
}
