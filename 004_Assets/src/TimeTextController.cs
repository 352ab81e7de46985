/*
 * Shows time in a text field; the countdown format is picked in Awake from the Format enum's
 * number.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TimeTextController : MonoBehaviour
{
	public TextMeshProUGUI TimeTextField;

	public TimeFormat Format;

	private readonly Dictionary<int, string> _timesFormats = new Dictionary<int, string>
	{
		{0, @"mm\:ss"},
		{1, @"hh\:mm\:ss"},
		{2, @"dd \d hh\:mm\:ss"}
	};

	private string _currentFormat;

	private void Awake()
	{
		_currentFormat = _timesFormats[(int) Format];
	}

	public void UpdateTimer(float second)
	{
		// Truncates to whole seconds and uses TimeSpan's default format: 3725.9 shows as 01:02:05.
		TimeTextField.text = TimeSpan.FromSeconds(Math.Truncate(second)).ToString();
	}

	public void UpdateTimer(DateTime? timeTo, DateTime currentTime)
	{
		if (timeTo == null || timeTo <= currentTime)
		{
			return;
		}

		TimeSpan timeSpan = timeTo.Value - currentTime;
		// Mmss drops hours, so 1 h 2 min 5 s shows as 02:05; a reached or null target leaves the
		// last text.
		TimeTextField.text = timeSpan.ToString(_currentFormat);
	}

	public enum TimeFormat
	{
		Mmss,
		HhMmSs,
		DdHhMmSs
	}
}
