/*
 * Runs one tween request for a DisplayObject. The target position, scale, delay, optional bezier
 * path, animator parameter and effect are stored on construction and applied when execute runs.
 * execute can postpone itself by timeOffset, finish at once when there is no object, jump straight
 * to the target when time is zero, or start DOTween move and scale tweens alongside a Timers timer
 * of the same length. Two callbacks report back: timeCompleteListener when the movement time ends
 * and delayCompleteListener when the delay ends. AParameter<T> writes one typed value into the
 * Animators found under the object.
 */
using DG.Tweening;
using Math3Bridge.Utilities;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Match3.Scripts.Utilities
{
class HoldTween
{
	public DisplayObject displayObject;
	/// <summary>
	/// A coordinate or scale left null keeps the transform's current value for that axis; y is
	/// negated when applied.
	/// </summary>
	public double? x;
	public double? y;
	public double? z;
	public double? scaleX;
	public double? scaleY;
	public double time;
	public double delay;
	public UnityEvent completeHandler;
	public UnityEvent startHandler;
	public object ease;
	public Point bezier;
	public AParameter parameter;
	public bool queue;
	public bool global;
	public Assets.Match3.Scripts.Constants.EffectType effect;
	public float timeOffset;
	public UnityEvent<float> progressHandler;
	public bool doKill;
	public HoldTween(DisplayObject displayObject, double? x, double? y, double? z, double? scaleX, double? scaleY, double time, double delay, UnityEvent startHandler = default, UnityEvent completeHandler = default, object ease = default, Point bezier = default, AParameter parameter = default, bool queue = false, bool global = false, Assets.Match3.Scripts.Constants.EffectType effect = default, float timeOffset = 0, UnityEvent<float> progressHandler = default, bool doKill = true)
	{
		this.displayObject = displayObject;
		this.x = x;
		this.y = y;
		this.scaleX = scaleX;
		this.scaleY = scaleY;
		this.time = time;
		this.delay = delay;
		this.completeHandler = completeHandler;
		this.startHandler = startHandler;
		this.ease = ease;
		this.bezier = bezier;
		this.parameter = parameter;
		this.queue = queue;
		this.global = global;
		this.z = z;
		this.effect = effect;
		this.timeOffset = timeOffset;
		this.progressHandler = progressHandler;
		this.doKill = doKill;
	}
	/// <summary>
	/// Listener order depends on the case. With no object both fire synchronously, time first. With
	/// zero time the time listener fires synchronously before the delay is handled. Otherwise each
	/// fires from its own timer.
	/// </summary>
	public void execute(Action<HoldTween> timeCompleteListener, Action<HoldTween> delayCompleteListener)
	{
		DisplayObject effectObject = null;
		// A positive offset postpones the whole run, and zeroing it before re-entering stops the
		// second call from postponing again.
		if (timeOffset > 0)
		{
			Timers.OnTimerHandler offsetHandler = delegate (object sender) {
				this.timeOffset = 0;
				this.execute(timeCompleteListener, delayCompleteListener);
			};
			Timers.addTimer(new SimpleTimer(this.timeOffset, offsetHandler, null, null), "executeHoldTween1");
			return;
		}
		// effectObject is captured here but assigned further down, so this handler disposes
		// whatever effect was added by the time it runs, reactivating it first if hidden.
		Timers.OnTimerHandler timerHandler = delegate (object sender) {
			Timers.resetTime("timerHandler");
			if (effectObject != null)
            {
				if (effectObject.gameObject.activeSelf == false)
                {
					effectObject.gameObject.SetActive(true);
                }
				effectObject.dispose();
			}
			if (this.completeHandler != null)
			{
				this.completeHandler.Invoke();
			}
			if (timeCompleteListener != null)
			{
				timeCompleteListener(sender as HoldTween);
			}
			Timers.getTime("timerHandler", 5, "", 0);
		};
		Timers.OnTimerHandler delayHandler = delegate (object sender) {
			float num = UnityEngine.Random.Range(1f, 2f);
			Timers.resetTime("delayHandler", num);
			if (delayCompleteListener != null)
			{
				delayCompleteListener(sender as HoldTween);
			}
			Timers.getTime("delayHandler", 5f, null, num);
		};
		Timers.OnTimerProgressHandler progressHandler = delegate (float progress, object sender) {
			if (this.progressHandler != null)
			{
				this.progressHandler.Invoke(progress);
			}
		};
		// Objects flagged alert call Debug.Break, which pauses the editor, and execution then
		// continues.
		if (displayObject != null && displayObject.alert)
		{
			Debug.Break();
		}
		// With no object, both callbacks fire immediately and no tween or timer is created.
		if (displayObject == null)
		{
			timerHandler(this);
			delayHandler(this);
			return;
		}
		displayObject.gameObject.SetActive(true);
		if (startHandler != null)
		{
			startHandler.Invoke();
		}
		// Starting from the current transform values in the chosen space keeps unspecified axes
		// where they are.
		Vector3 pos;
		if (this.global)
        {
			pos = new Vector3(displayObject.transform.position.x, displayObject.transform.position.y, displayObject.transform.position.z);
		} else {
			pos = new Vector3(displayObject.transform.localPosition.x, displayObject.transform.localPosition.y, displayObject.transform.localPosition.z);
		}
		Vector3 scale = new Vector3(displayObject.transform.localScale.x, displayObject.transform.localScale.y, displayObject.transform.localScale.z);
		if (this.x != null)
		{
			pos.x = (float)(double)this.x;
		}
		if (this.y != null)
		{
			// A y of 100 yields a transform y of -100.
			pos.y = -(float)(double)this.y;
		}
		if (this.z != null)
        {
			pos.z = (float)(double)this.z;
		}
		if (this.scaleX != null)
		{
			scale.x = (float)(double)this.scaleX;
		}
		if (this.scaleY != null)
		{
			scale.y = (float)(double)this.scaleY;
		}
		if (parameter != null)
		{
			runAnimation(displayObject, parameter);
		}
		// The effect is added before any timer starts, so timerHandler can dispose it.
		if (effect != null)
		{
			effectObject = effect.addEffect(displayObject);
			effect.playSound();
		}
		Tweener tweener;
		// Zero time jumps to the target and runs completion synchronously, which also disposes the
		// effect just added.
		if (time == 0)
		{
			if (this.global)
            {
				displayObject.transform.position = pos;
            }
			else
            {
				displayObject.transform.localPosition = pos;
			}
			displayObject.transform.localScale = scale;
			timerHandler(this);
		}
		else
		{
			// DOKill stops tweens already targeting the transform, so an earlier move or scale
			// does not keep running alongside this one.
			if (doKill)
            {
				displayObject.transform.DOKill();
			}
			if (this.global)
			{
				if (bezier != null)
				{
					// A three-point Catmull-Rom path: the current local position, the bezier point
					// at the target's z, then the target.
					Vector3[] path = new Vector3[] {
						displayObject.transform.localPosition,
						new Vector3(bezier.x, bezier.y, pos.z),
						pos
					};
					tweener = displayObject.transform.DOLocalPath(path, (float)time, PathType.CatmullRom, PathMode.Ignore, 2);
				}
				else
				{
					tweener = displayObject.transform.DOMove(pos, (float)time);
				}
			} else
            {
				if (bezier != null)
                {
					Vector3[] path = new Vector3[] {
						displayObject.transform.localPosition,
						new Vector3(bezier.x, bezier.y, pos.z),
						pos
					};
					tweener = displayObject.transform.DOLocalPath(path, (float)time, PathType.CatmullRom, PathMode.Ignore, 2);
				} else
                {
					tweener = displayObject.transform.DOLocalMove(pos, (float)time);
				}
			}
			// ease must hold an EaseFunction or a boxed Ease; any other value, including null,
			// fails the cast.
			bool isEaseFunction = ease is EaseFunction;
			if (isEaseFunction)
            {
				tweener.SetEase((EaseFunction)ease);
            } else
            {
				tweener.SetEase((Ease)ease);
			}

			// The tweener variable is reused: the move tween keeps its ease, and the scale tween
			// gets the same one.
			tweener = displayObject.transform.DOScale(scale, (float)time);
			if (isEaseFunction)
            {
				tweener.SetEase((EaseFunction)ease);
            }
			else
            {
				tweener.SetEase((Ease)ease);
			}
			// Completion comes from this timer, not from the tween, and the timer also feeds
			// progressHandler.
			Timers.addTimer(new SimpleTimer((float)time, timerHandler, null, progressHandler), "executeHoldTween2");
		}
		// The delay runs independently of time: with delay 0.5 and time 1, the delay listener
		// fires at 0.5 and the time listener at 1.
		if (delay > 0)
		{
			Timers.addTimer(new SimpleTimer((float)delay, delayHandler, null, null), this);
		}
		else
		{
			delayHandler(this);
		}
	}
	/// <summary>
	/// Depth-first over DisplayObject children, with children handled before the parent; an
	/// inactive object cuts off its whole subtree.
	/// </summary>
	private void runAnimation(DisplayObject displayObject, AParameter parameter)
	{
		if (!displayObject.gameObject.activeInHierarchy)
		{
			return;
		}
		for (int i = 0; i < displayObject.numChildren; i++)
		{
			DisplayObject child = displayObject.transform.GetChild(i).gameObject.GetComponent<DisplayObject>();
			if (child != null)
			{
				this.runAnimation(child, parameter);
			}
		}
		Animator animator = displayObject.GetComponent<Animator>();
		if (animator != null)
		{
			parameter.exec(animator);
		}
	}
}
class AParameter<T> : AParameter
{
	public T value;
	public AParameter(string name, T value) : base(name)
	{
		this.value = value;
	}
	/// <summary>
	/// Only int, bool and float are handled, and any other T sets nothing. The cast through object
	/// unboxes the generic value, so AParameter&lt;bool&gt;(name, true) calls SetBool(name, true).
	/// </summary>
	public override void exec(Animator animator)
	{
		if (typeof(T) == typeof(int))
		{
			animator.SetInteger(this.name, (int) (object) this.value);
			return;
		}
		if (typeof(T) == typeof(bool))
		{
			animator.SetBool(this.name, (bool) (object) this.value);
			return;
		}
		if (typeof(T) == typeof(float))
		{
			animator.SetFloat(this.name, (float) (object) this.value);
		}
	}
}
/// <summary>
/// Adds nothing to UnityEvent&lt;float&gt;.
/// </summary>
class ProgressEvent : UnityEvent<float>
{
}
}
