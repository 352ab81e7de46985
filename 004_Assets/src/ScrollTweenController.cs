/*
 * Holds a scroll position, progressY, between stage 1 and stepsTotal and mirrors it into the
 * Animator's PosY float. Drags move it directly, while GoToState and MoveToNearStateBySpeed tween
 * it with DOTween, each killing any running tween first. Update reports every change: a whole
 * value raises OnStageChange and a fractional one raises OnProgressStageChange.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ScrollTweenController : MonoBehaviour
{
	public event Action<float>	OnProgressStageChange	= delegate {};
	public event Action<int>	OnStageChange			= delegate {};

	public float progressY    = 1;
	public float stepTime     = 1;
	public float stepTweenTime = 1;

	[Range(1, 8)]
	public int stepsTotal = 4;

	/// <summary>
	/// Starts at -1 so the first Update always pushes progressY to the animator.
	/// </summary>
	private float              _progressY    = -1;
	private Animator           _animator;
	private Tweener            _tweenerY;
	private ProgressState _progressState;

	private AnimationState _wantAnimationState;

	public void MoveToNearStateBySpeed(Vector2 deltaVector)
	{
		float desiredProgress = progressY;

		if (Mathf.Abs(deltaVector.y) > 1)
		{
			desiredProgress = progressY + 1*Mathf.Sign(deltaVector.y);
		}

		desiredProgress = Mathf.Clamp(desiredProgress, 1, stepsTotal);

		// Example: progressY 2.3 with delta.y 8 aims at 3.3, which rounds to 3. The distance of
		// 0.3 gives 0.3 s with the defaults, which is clamped up to 0.5 s. With |delta.y| at most
		// 1, the position simply snaps to the nearest stage.
		var distance = Mathf.Abs(Mathf.Round(desiredProgress) - desiredProgress);
		var time = distance / stepTime * stepTweenTime;

		time = Mathf.Clamp(time, 0.5f, 10);

		TweenToY(Mathf.Round(desiredProgress), time);
	}

	public void MoveDeltaY(float stepDelta)
	{
		if (_tweenerY != null && _tweenerY.IsActive())
		{
			_tweenerY.Kill();
		}
		progressY += stepDelta;
		progressY = Mathf.Clamp(progressY, 1, stepsTotal);
	}
	public void GoToState(int stateInt, float durationForHill, float delay = 0, Action<int> onComplete = null)
	{
		// Duration scales with the number of stages travelled: from 4 to 1 at 0.7 per hill takes
		// 2.1 s. It is measured to the requested state, before clamping.
		float stepsCountToNextHill = Math.Abs(stateInt - progressY);

		float duration = stepsCountToNextHill * durationForHill;

		if (_tweenerY != null && _tweenerY.IsActive())
		{
			_tweenerY.Kill();
		}

		if (stateInt > stepsTotal)
		{
			stateInt = stepsTotal;
		}

		if (stateInt < 1)
		{
			stateInt = 1;
		}

		_tweenerY = DOTween.To(() => progressY, x => progressY = x, stateInt, duration)
		                   .SetEase(Ease.InQuad)
		                   .SetDelay(delay).OnUpdate(UpdateTweenHandler);

		if (onComplete != null)
		{
			// The callback receives the clamped state.
			_tweenerY.OnComplete(() => onComplete.Invoke(stateInt));
		}
	}

	private void Awake()
	{
		_animator            = GetComponent<Animator>();
		_animator.speed      = 1;
	}

	private void Update()
	{
		if (_progressY == progressY)
		{
			return;
		}

		_progressY = progressY;
		_animator.SetFloat("PosY", _progressY);

		if (_progressY % 1 == 0)
		{
			_progressState = ProgressState.Stage;
			OnStageChange?.Invoke((int)_progressY);
		}
		else
		{
			_progressState = ProgressState.Tween;
			OnProgressStageChange(_progressY);
		}
	}

	private void TweenToY(float progress, float duration)
	{
		if (_tweenerY != null && _tweenerY.IsActive())
		{
			_tweenerY.Kill();
		}

		_tweenerY = DOTween.To(() => progressY, x => progressY = x, progress, duration)
						   .SetEase(Ease.OutQuad).OnUpdate(UpdateTweenHandler);
	}

	private void UpdateTweenHandler()
	{
	}

	public enum ProgressState
	{
		Default,
		Tween,
		Stage
	}
}

[Serializable]
public class AnimationState
{
	public float             StepY;
	public ScreenCityState ScreenCityState;
}
