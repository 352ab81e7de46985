/*
 * Queues and runs DisplayObject animations for the match-3 board as ordered groups of HoldTween
 * objects. Each public helper fixes the duration, delay, easing, target position, scale, animator
 * parameter or effect for one kind of animation and passes them to transit. transit either starts
 * the tween at once or holds it in the static _tweens list. A held tween joins the last group
 * unless it asks for a new one, so callers build a sequence first and then call execute, which
 * runs the groups strictly one after another. A group ends when every tween in it with a positive
 * delay has called back, and _running counts the groups in flight.
 */
namespace Assets.Match3.Scripts.Utilities
{
	using System.Collections.Generic;
	using Bridge;
	using Constants;
	using DG.Tweening;
	using DisplayStuff;
	using LevelStuff;
	using Managers;
	using Math3Bridge.Utilities;
	using Newtonsoft.Json;
	using UnityEngine;
	using UnityEngine.Events;

	using Random = UnityEngine.Random;

    /// <summary>
    /// Every member is static, so all callers share one pending queue. Tweens held by different
    /// systems before an execute call land in the same groups, in the order they were held.
    /// </summary>
    internal class Transition
    {
        //animation time sec.
        private const double MOVE_TIME = 0.365;
        //pause before move;
        private const double MOVE_DELAY = 0.15;
        //time to travel from one cell to another
        private const double MOVE_TO_TARGET_SPEED = 10;
		//time to travel between tree and final target
		private const double MOVE_TO_FIELD_SPEED = 4;
        //pause before moving to field
        private const double MOVE_TO_FIELD_DELAY = 0.5f;
        //global move animaion time
        private const double MOVE_GLOBAL_TIME = 1f * 1.5f;
        //global move animation pause
        private const double MOVE_GLOBAL_DELAY = 0 * 1f;
			//time to change state
        private const double EXPLODE_TIME = 1f;
			//time to change state
        private const double EXPLODE_DELAY = 0f;
        //time to change state
        private const double APPEAR_TIME = 0.5f;
        //time to change state
        private const double APPEAR_DELAY = 0.3;
        //time to change state
        private const double SHOVEL_TIME = 2.5f;
        //time to change state
        private const double SHOVEL_DELAY = 0.8;

        //common animation time
        private const double ANIMATION_TIME = 1f;
        //common animation pause
        private const double ANIMATION_DELAY = 0;
        //time to create bomb or power up
        private const double MIX_TIME = 1.2;
        private const double MIX_DELAY = 0;

        //collect line 
        private const double COLLECT_LINE_TIME = 0.4;
        private const double COLLECT_LINE_DELAY = 0 * 1f;

        /// <summary>
        /// Duration for the shake and flash that hint starts immediately, outside any held group.
        /// </summary>
        private const double HINT_TIME = 1f;
        private const double HINT_DELAY = 0 * 1f;

        /// <summary>
        /// join waits out JOIN_DELAY, and because it is positive, execute holds the whole group
        /// until the join tween completes.
        /// </summary>
        private const double JOIN_TIME = 3f;
        private const double JOIN_DELAY = 2f;

        //common animation time
        private const double POPUP_TIME = 2.5;
        //common animation pause
        private const double POPUP_DELAY = 0 * 1f;

        private static bool _inited = false;

        /// <summary>
        /// Outer list is the FIFO of groups; execute always takes index 0, and transit appends to
        /// the last inner list unless a new group is requested.
        /// </summary>
        private static List<List<HoldTween>> _tweens = new List<List<HoldTween>>();
        /// <summary>
        /// Incremented once for each group that has at least one tween with a positive delay, and
        /// decremented when that group's last such tween completes; running reads it.
        /// </summary>
        private static int _running = 0;

        //-------------------------------------------------------------------------
        //
        //  Public methods
        //
        //-------------------------------------------------------------------------
        public static void delay(float time)
        {
            // Puts a pause into the held sequence as two queued groups on a throwaway GameObject.
            // The first has a delay equal to time, so execute waits for it before moving on. The
            // second, with a 0.01 delay, destroys that GameObject when it completes. Since both
            // open new groups, tweens held after this call join the second group.
            var delayCompleteHandler = new UnityEvent();
            var nullObject = new GameObject().AddComponent<DisplayObject>();
            UnityAction delayCompleteAction = () =>
            {
                if (nullObject.gameObject != null)
                {
                    Object.Destroy(nullObject.gameObject);
                }
            };
            delayCompleteHandler.AddListener(delayCompleteAction);
            // Positional arguments fill startHandler through scaleY with null, then time and
            // delay, then bezier and parameter as null and queue as true.
            transit(true, nullObject, null, null, null, null, null, null, null, time, time, null, null, true);
            transit(true, nullObject, null, delayCompleteHandler, null, null, null, null, null, 0.01, 0.01, null, null, true);
        }

		/// <summary>
		/// Holds an animator parameter change for SecondDefault. With zero time and delay it is not
		/// counted in its group's completion, so execute does not wait for it.
		/// </summary>
		public static void setSecondState(DisplayObject displayObject, bool state = true, bool queue = false)
		{
			transit(true, displayObject, parameter: new AParameter<bool>("SecondDefault", state), queue: queue);
		}

        /// <summary>
        /// Animates a beam from a LineRenderer plus a particle effect as two held tweens in the
        /// current group. The line tween resets the line's end point when it starts, widens and
        /// scrolls the line as it progresses, and disposes the line object on completion. The
        /// effect tween stops the particles, fires explodeHandler and, two seconds later through a
        /// timer, disposes the effect and fires completeHandler. number and amount stagger several
        /// beams.
        /// </summary>
        public static void stratchLine(
            LineRenderer line, 
            DisplayObject effect, 
            double posX, 
            double posY, 
            UnityEvent startHandler = null, 
            UnityEvent explodeHandler = null,
            UnityEvent completeHandler = null,
            int number = 0,
            int amount = 0,
            float distance = 0f)
        {
            var lineObject = line.gameObject.GetComponent<DisplayObject>();
            var particles = effect.GetComponent<ParticleSystem>();
            // The effect and the line width start hidden; only the tweens' handlers change them
            // after this.
            effect.gameObject.SetActive(false);
            line.widthMultiplier = 0;
            // Later beams get shorter effect times and longer offsets. With amount 5 and number 2:
            // time = 3 * 0.1 + 1 = 1.3 s and delay = 0.2 s, which is passed as timeOffset to both
            // tweens.
            var time = (amount - number) * 0.1f + 1;
            var delay = number * 0.1f;
            var progressEvent = new ProgressEvent();
            // Copies point 1 so that resetPos keeps its z while x and y come from posX and posY.
            var startPos = line.GetPosition(1);
            startPos.x = (float)posX;
            startPos.y = (float)posY;

            UnityAction<float> progressAction;
            UnityAction completeAction;
            UnityAction resetPos;
            
            var lengthenEvent = new UnityEvent();
            var explodeEvent = new UnityEvent();
            var shortenedEvent = new UnityEvent();

            // Runs from the two-second SimpleTimer started in explodeAction, so disposal of the
            // effect and completeHandler come after the particles have had time to stop.
            var timerCompleteHandler = new Timers.OnTimerHandler((sender) =>
            {
                effect.dispose();
                if (completeHandler != null) {
                    completeHandler.Invoke();
                }
            }); 

            completeAction = () =>
            {
                lineObject.dispose();
            };

            progressAction = progress =>
            {
                // The progress callback can still arrive after the line's GameObject is gone, so
                // it returns before touching the renderer.
                if (line.gameObject == null) {
                    return;
                }
                line.widthMultiplier = progress * 3f;
                // Width grows from 0 to 3, and the texture scrolls in proportion to distance: with
                // distance 10, at progress 1 the offset is -1.
                var offset = -(distance * 0.1f) * progress;
                line.material.mainTextureOffset = new Vector2(offset, 0f);
            };

            // Wired to the line tween's start event, so the end point is set when the tween begins
            // rather than when stratchLine is called.
            resetPos = () =>
            {
                line.SetPosition(1, new Vector3(startPos.x, startPos.y, startPos.z));
            };

            UnityAction explodeAction = () =>
            {
                if (particles.gameObject != null)
                {
                    particles.Stop();
                }
                if (explodeHandler != null) {
                    explodeHandler.Invoke();
                }
                // Registered under the key "stratchLine", with 2 as the timer's duration argument.
                Timers.addTimer(new SimpleTimer(2, timerCompleteHandler), "stratchLine");
            };

            lengthenEvent.AddListener(completeAction);
            progressEvent.AddListener(progressAction);
            shortenedEvent.AddListener(resetPos);
            explodeEvent.AddListener(explodeAction);
            
            // Delay 1 is positive, so this tween gates the group's completion in execute.
            transit(
                true,
				lineObject,
				startHandler: shortenedEvent,
				completeHandler: lengthenEvent,
				time: 1f,
                delay: 1f,
                ease: Ease.OutQuad,
                timeOffset: delay,
                progressHandler: progressEvent);

            // time is used both as duration and as delay, so a larger time also delays the group's
            // end.
            transit(
                true,
				effect,
                completeHandler: explodeEvent,
                time: time,
                delay: time,
                ease: Ease.OutQuad,
                timeOffset: delay);
        }

        public static void shine(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            bool queue = false)
        {
        }

        /// <summary>
        /// Held flash with zero delay. It is left out of the group's completion count, so the next
        /// group can start before it ends. The caller's delay is applied as timeOffset instead.
        /// </summary>
        public static void flash(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            bool queue = false,
            float delay = 0f
            )
        {
            transit(
                true,
                displayObject,
                startHandler: startHandler,
                completeHandler: completeHandler,
                time: 1f,
                delay: 0,
                parameter: new AParameter("Flash"),
                queue: queue,
                effect: effect,
                ease: Ease.OutQuad,
                timeOffset: delay
                );
        }

        /// <summary>
        /// Animates the stage's popup container in global space for 2.5 s. With a zero delay it
        /// does not hold back the group it joins.
        /// </summary>
        public static void popup(
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
            transit(
                true,
                Catalogue.stage.popups,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: POPUP_TIME,
                delay: POPUP_DELAY,
                queue: false,
                @global: true,
                effect: effect
            );
        }

        /// <summary>
        /// Plays a move hint at once, outside the queue. The source item shakes and every other
        /// matched cell with an item and icon flashes. It returns early when the source cell has no
        /// item.
        /// </summary>
        public static void hint(CheckMatchResult match)
        {
            if (match.from.childItem == null)
            {
                return;
            }
            
            // When match.matches is set, match.to is appended to that same list, so the target
            // cell is flashed along with the matched cells.
            var matches = match.matches ?? new List<Cell>();
            if (match.to != null)
            {
                matches.Add(match.to);
            }

            transit(
                false, 
                match.from.childItem.icon.instance,
                time: HINT_TIME,
                parameter: new AParameter("Shake"),
                effect: EffectType.SHAKE.init(match.from.childItem.data)
            );
            foreach (var cell in matches)
            {
                // The source cell is skipped because it already shakes. Every flash effect is
                // initialised from the source item's data, not from the flashed cell's own item.
                if (match.from != cell && cell.childItem != null && cell.childItem.icon != null)
                {
                    transit(
                        false,
                        cell.childItem.icon.instance,
                        time: HINT_TIME,
                        parameter: new AParameter("Flash"),
                        effect: EffectType.FLASH.init(match.from.childItem.data)
                    );
                }
            }
        }

        /// <summary>
        /// Plays the Remove animation for 3 s after a 2 s delay. The positive delay makes its group
        /// wait for it.
        /// </summary>
        public static void join(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
			bool queue = false
        )
        {
            transit(
                true,
                displayObject,
                startHandler: startHandler,
                completeHandler: completeHandler,
                time: JOIN_TIME,
                delay: JOIN_DELAY,
                queue: queue,
                parameter: new AParameter("Remove"),
                effect: effect
            );
        }

        /// <summary>
        /// Zero delay: it does not gate the group's completion.
        /// </summary>
        public static void crack(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
			transit(
				true,
                displayObject,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: 1f,
                delay: 0,
                parameter: new AParameter<bool>("Crack", true),
                effect: effect
            );
        }

        /// <summary>
        /// Starts immediately instead of being held, so it runs regardless of execute.
        /// </summary>
        public static void targetReceive(
            DisplayObject displayObject,
            EffectType effect = null,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
			transit(
				false,
                displayObject,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: 1f,
                delay: 0,
                parameter: new AParameter("TargetReceive"),
                effect: effect
            );
        }

        /// <summary>
        /// Sets BombDestroy for 1 s with zero delay, so the group does not wait for it.
        /// </summary>
        public static void explodeByBomb(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
			transit(
				true,
				displayObject,
				completeHandler: completeHandler,
				startHandler: startHandler,
				time: 1f,
				delay: 0f,
				parameter: new AParameter<bool>("BombDestroy" , true),
				effect: effect
				);
        }

        /// <summary>
        /// posX and posY may be null; they are forwarded unchanged to HoldTween.
        /// </summary>
        public static void collectLine(
            DisplayObject displayObject,
            EffectType effect,
            double? posX,
            double? posY,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
            transit(
                true,
                displayObject,
                completeHandler: completeHandler,
                startHandler: startHandler,
                posX: posX,
                posY: posY,
                time: COLLECT_LINE_TIME,
                delay: COLLECT_LINE_DELAY,
                parameter: new AParameter<bool>("CollectLine", true),
                effect: effect
            );
        }

        /// <summary>
        /// Same timing and parameter as destroyAll. The 0.04 s delay is positive, so the group
        /// waits for this tween.
        /// </summary>
        public static void explodeByDestroyer(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
			bool queue = false
            )
        {
			transit(
				true,
				displayObject,
			    completeHandler: completeHandler,
			    startHandler: startHandler,
			    time: 1f,
				delay: 0.04f,
				parameter: new AParameter<bool>("SunDestroy", true),
				queue: queue,
				effect: effect
				);
        }

        /// <summary>
        /// The 0.04 s delay counts this tween toward its group's completion in execute.
        /// </summary>
        public static void destroyAll(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            bool queue = false
            )
        {
            transit(
                true,
                displayObject,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: 1f,
                delay: 0.04f,
                parameter: new AParameter<bool>("SunDestroy", true),
                queue: queue,
                effect: effect
                );
        }

        /// <summary>
        /// posY is negated like the other global-space moves. Default delay 0 keeps it out of the
        /// group's completion count.
        /// </summary>
        public static void scaleToTarget(
            DisplayObject displayObject,
            double scaleX,
            double scaleY,
            double posY,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
			transit(
				true,
                displayObject,
                posY: -posY * 1f,
                scaleX: scaleX,
                scaleY: scaleY,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: 0.5f,
                @global: true,
                ease: Ease.OutQuad
                );
        }

		/// <summary>
		/// Flies a collected item along a curve toward a world point. It holds still for the first
		/// 0.5 s and then accelerates, and the total time grows with distance.
		/// </summary>
		public static void moveToTargetCollectable(
			DisplayObject displayObject,
			double posX,
			double posY,
			EffectType effect,
			UnityEvent completeHandler = null,
			UnityEvent startHandler = null
			)
		{
			var bezierStart = displayObject.transform.position;
			var bezierEnd = new Vector3((float)posX, (float)posY);
			var dist = Vector2.Distance(bezierStart, bezierEnd);
			// The curve's control point starts at the midpoint and is pulled toward (0, 6.5) with
			// random jitter of up to 1.1 on each axis. With start (-4, 0) and end (4, 8), the
			// midpoint is (0, 4), which becomes (0, 4.75) before jitter.
			var middle = (bezierStart + bezierEnd) / 2;
			var top = new Vector3(0, 6.5f);
			middle.x = Mathf.Lerp(middle.x, top.x, 0.8f) + Random.Range(-1.1f, 1.1f);
			middle.y = Mathf.Lerp(middle.y, top.y, 0.3f) + Random.Range(-1.1f, 1.1f);
			var bezier = new Point(middle.x, middle.y);
			var delay = 0.5f;

			// Custom ease that returns 0 while time is below 0.5 and then t cubed over the
			// remaining span. With a duration of 1.0, at time 0.75 t = 0.5 and the result is
			// 0.125.
			EaseFunction ease = (time, duration, arg3, arg4) =>
			{
				if (time < delay)
                    return 0f;
				var t = (time - delay) / (duration - delay);

                const float START = 1f;
                const float END = 0f;
				return (START - END) * t * t * t + END;
			};

			// The curve uses +posY in world space, while the tween target gets -posY, matching the
			// y sign convention the other global moves pass to HoldTween. Duration is dist / 10 +
			// 0.5, so for dist 5 it is 1.0 s.
			transit(
				true,
				displayObject,
				posX: posX,
				posY: -posY,
				completeHandler: completeHandler,
				startHandler: startHandler,
				time: dist / MOVE_TO_TARGET_SPEED + delay,
				bezier: bezier,
				parameter: new AParameter<bool>("MoveToTarget", true),
				queue: false,
				@global: true,
				effect: effect,
                scaleX: 0.75f,
                scaleY: 0.75f,
				ease: ease
			);
		}

        /// <summary>
        /// Like moveToTargetCollectable but with no hold at the start. x is pulled only 35% toward
        /// the top point, the ease is InCubic, and the time is dist / 10.
        /// </summary>
        public static void moveToTarget(
            DisplayObject displayObject,
            double posX,
            double posY,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
			var bezierStart = displayObject.transform.position;
			var bezierEnd = new Vector3((float)posX, (float)posY);
			var dist = Vector2.Distance(bezierStart, bezierEnd);
			var middle = (bezierStart + bezierEnd) / 2;
			var top = new Vector3(0, 6.5f);
			middle.x = Mathf.Lerp(middle.x, top.x, 0.35f) + Random.Range(-1.1f, 1.1f);
			middle.y = Mathf.Lerp(middle.y, top.y, 0.3f) + Random.Range(-1.1f, 1.1f);
			var bezier = new Point(middle.x, middle.y);

            transit(
                true,
                displayObject,
                posX: posX,
                posY: -posY * 1f,
				scaleX: 0.75f,
				scaleY: 0.75f,
				completeHandler: completeHandler,
                startHandler: startHandler,
                time: dist / MOVE_TO_TARGET_SPEED,
                bezier: bezier,
                parameter: new AParameter<bool>("MoveToTarget", true),
                queue: false,
                @global: true,
                effect: effect,
				ease: Ease.InCubic
                );
        }

        /// <summary>
        /// Moves to the given point with the Mix parameter for 1.2 s. Default delay 0 means the
        /// group does not wait for it.
        /// </summary>
        public static void mix(
            DisplayObject displayObject,
            EffectType effect,
            Point position,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null)
        {
            transit(
                true,
                displayObject,
                posX: position.x,
                posY: (double)-position.y * 1f,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: MIX_TIME,
                parameter: new AParameter("Mix"),
                effect: effect);
        }

        /// <summary>
        /// Same motion and time as mix; only the animator parameter differs.
        /// </summary>
        public static void mixAppear(
            DisplayObject displayObject,
            EffectType effect,
            Point position,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null)
        {
			transit(
				true,
                displayObject,
                posX: position.x,
                posY: (double)-position.y * 1f,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: MIX_TIME,
                parameter: new AParameter("MixAppear"),
                effect: effect);
        }

        public static void remove(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
			bool queue = false
        )
        {
			transit(
				true,
				displayObject,
			    completeHandler: completeHandler,
			    startHandler: startHandler,
				time: 1f,
			    delay: 0,
                parameter: new AParameter("Remove"),
				queue: queue,
				effect: effect);
        }

		public static void createBomb(
            DisplayObject displayObject,
            EffectType effect,
            double? posX = null,
            double? posY = null,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
            transit(
                true,
                displayObject,
                posX: posX,
                posY: posY,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: 1f,
                delay: 0,
                parameter: new AParameter<bool>("MoveToBomb", true),
                effect: effect);
        }

        public static void explode(
            DisplayObject displayObject,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null
            )
        {
			transit(
				true,
                displayObject,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: EXPLODE_TIME,
                delay: EXPLODE_DELAY,
                parameter: new AParameter("Explode"),
                effect: effect);
        }

        /// <summary>
        /// The wind rotation index 0 to 3 picks one of four blow effects. Any other value, or wind
        /// false, leaves the effect null.
        /// </summary>
        public static void moveAside(
            DisplayObject displayObject,
            bool wind,
            int rotation)
        {
            EffectType effect = null;
            if (wind)
            {
                switch (rotation)
                {
                    case 0:
                        effect = EffectType.BLOW_0;
                        break;
                    case 1:
                        effect = EffectType.BLOW_90;
                        break;
                    case 2:
                        effect = EffectType.BLOW_180;
                        break;
                    case 3:
                        effect = EffectType.BLOW_270;
                        break;
                }
            }
            transit(
                true,
                displayObject,
                time: 1f,
                delay: 0,
                parameter: new AParameter("MoveAside"),
                effect: effect
            );
        }

		/// <summary>
		/// Starts immediately and clears Fall, while fall holds a tween that sets it.
		/// </summary>
		public static void bounce(
			DisplayObject displayObject,
			EffectType effect)
		{
			transit(
				false,
				displayObject,
				parameter: new AParameter<bool>("Fall", false),
                effect: effect
			);
		}

        /// <summary>
        /// Held with zero time and delay, so it only changes the Fall parameter and is not waited
        /// on.
        /// </summary>
        public static void fall(
            DisplayObject displayObject,
            EffectType effect = null)
        {
            transit(
                true,
                displayObject,
                parameter: new AParameter<bool>("Fall", true),
                effect: effect,
                ease: Ease.Linear
            );
        }

        /// <summary>
        /// Uses the regular move timing with the Remove parameter. MOVE_DELAY is positive, so the
        /// group waits for it.
        /// </summary>
        public static void waterTeleport(
            DisplayObject displayObject,
            double posX,
            double posY,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null)
        {
			transit(
				true,
				displayObject,
				posX: posX,
				posY: posY,
				completeHandler: completeHandler,
				startHandler: startHandler,
				time: MOVE_TIME,
				delay: MOVE_DELAY,
                parameter: new AParameter("Remove")
				);
        }

        /// <summary>
        /// Runs immediately with zero time, placing the object without entering the queue.
        /// </summary>
        public static void place(
            DisplayObject displayObject,
            double posX,
            double posY,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null)
        {
            transit(
                false,
                displayObject,
                posX: posX,
                posY: posY,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: 0,
                delay: 0);
        }

        /// <summary>
        /// Held with a 0.15 s delay, so execute waits for the move before starting the next group.
        /// </summary>
        public static void move(
            DisplayObject displayObject,
            double posX,
            double posY,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null)
        {
            transit(
                true,
                displayObject,
                posX: posX,
                posY: posY,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: MOVE_TIME,
                delay: MOVE_DELAY
                );
        }

        /// <summary>
        /// Global-space move with posY negated; zero delay keeps it out of the completion count.
        /// </summary>
        public static void moveGlobal(
            DisplayObject displayObject,
            double posX,
            double posY,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            EffectType effect = null)
        {
			transit(
				true,
				displayObject,
				posX: posX,
				posY: -posY * 1f,
				completeHandler: completeHandler,
				startHandler: startHandler,
				time: MOVE_GLOBAL_TIME,
				@global: true,
                effect: effect);
        }

        /// <summary>
        /// Like moveGlobal but also sets z to -9 and the MoveToSun parameter.
        /// </summary>
        public static void moveToSun(
            DisplayObject displayObject,
            double posX,
            double posY,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            EffectType effect = null)
        {
			transit(
				true,
				displayObject,
				posX: posX,
				posY: -posY * 1f,
				posZ: -9,
				parameter: new AParameter("MoveToSun"),
				completeHandler: completeHandler,
				startHandler: startHandler,
				time: MOVE_GLOBAL_TIME,
				@global: true,
                effect: effect);
        }

        /// <summary>
        /// delay is 10% longer than time, for example time 0.4 gives delay 0.44, and the delay
        /// makes the group wait.
        /// </summary>
        public static void moveLocal(
            DisplayObject displayObject,
            double posX,
            double posY,
            float time,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            EffectType effect = null)
        {
            transit(
                true,
                displayObject,
                posX: posX,
                posY: -posY * 1f,
                completeHandler: completeHandler,
                startHandler: startHandler,
                time: time,
                delay: time * 1.1f,
                effect: effect);
        }

        /// <summary>
        /// Only toggles the MoveToField parameter. With no time or delay it is not waited on.
        /// </summary>
        public static void moveToFieldAnimation(
            DisplayObject displayObject,
            bool value,
            UnityEvent startHandler = null)
        {
            transit(
                true,
                displayObject,
                startHandler: startHandler,
                parameter: new AParameter<bool>("MoveToField", value));
        }

        /// <summary>
        /// Moves an item in local space from its current spot to a grid cell along a curve that
        /// bows to one side. speed scales the travel time rather than the velocity.
        /// </summary>
        public static void moveToField(
            DisplayObject displayObject,
            double posX,
            double posY,
            EffectType effect,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            float speed = 1.0f)
        {
            UnityAction completeAction = () =>
            {
                if (completeHandler != null) {
                    completeHandler.Invoke();
                }
            };

            var completeEvent = new UnityEvent();
            completeEvent.AddListener(completeAction);

            // Converts cell coordinates to local units. Both the curve and the tween target use
            // these scaled values.
            posX *= Catalogue.ITEM_SIZE_X;
            posY *= Catalogue.ITEM_SIZE_Y;
            
            var start = new Point(displayObject.transform.localPosition.x, displayObject.transform.localPosition.y);
            // The first point is half the offset to the target (target y is -posY). The second
            // shifts the midpoint by half of that offset turned sideways. From (0, 0) to a scaled
            // target of (4, 0), the half offset is (2, 0) and the control point is (2, -1).
            var bez = new Point(((float)posX - start.x) / 2f, (-start.y - (float)posY) / 2f);
            bez = new Point(start.x + bez.x + bez.y / 2f, start.y + bez.y - bez.x / 2f);
            var dist = start.substract(new Point((float)posX, -(float)posY)).length;

            // Duration is dist / 4 * speed + 0.3; for dist 4 and speed 1 that is 1.3 s. The 0.5 s
            // delay makes the group wait for it.
            transit(
                true,
                displayObject,
                posX: posX,
                posY: posY,
				startHandler: startHandler,
                completeHandler: completeEvent,
                time: dist / MOVE_TO_FIELD_SPEED * speed + 0.3f,
                delay: MOVE_TO_FIELD_DELAY,
                bezier: bez,
                parameter: new AParameter<bool>("MoveToField", true),
                queue: false,
				@global: false,
                effect: effect,
                ease: Ease.InQuad
                );
        }

        /// <summary>
        /// Always opens its own group, so the crack runs only after the previously held groups have
        /// finished.
        /// </summary>
        public static void detonate(
            DisplayObject displayObject,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null)
        {
			transit(
				true,
				displayObject,
				startHandler: startHandler,
				completeHandler: completeHandler,
				time: 1f,
				delay: 0,
                parameter: new AParameter<bool>("Crack", true),
				queue: true
				);
        }

        public static void appear(
            DisplayObject displayObject,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            bool queue = false,
            EffectType effect = null)
        {
			transit(
				true,
                displayObject,
                startHandler: startHandler,
                completeHandler: completeHandler,
                time: APPEAR_TIME,
                delay: 0,
                parameter: new AParameter("Appear"),
                queue: queue,
                effect: effect);
        }

        public static void emerge(
            DisplayObject displayObject,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            bool queue = false,
            EffectType effect = null)
        {
			transit(
				true,
				displayObject,
				startHandler: startHandler,
				completeHandler: completeHandler,
				time: APPEAR_TIME,
				delay: 0,
                parameter: new AParameter("Emerge"),
				queue: queue,
				effect: effect);
        }

        /// <summary>
        /// Unlike appear, it waits APPEAR_TIME before starting, and that positive delay makes the
        /// group wait for it.
        /// </summary>
        public static void drown(
            DisplayObject displayObject,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            bool queue = false,
            EffectType effect = null)
        {
			transit(
				true,
				displayObject,
				startHandler: startHandler,
				completeHandler: completeHandler,
                time: APPEAR_TIME,
                delay: APPEAR_TIME,
                parameter: new AParameter("Drown"),
				queue: queue,
				effect: effect);
        }

        /// <summary>
        /// Same as appear except for a 0.3 s delay, which also makes its group wait for it.
        /// </summary>
        public static void appearLong(
            DisplayObject displayObject,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            bool queue = false,
            EffectType effect = null)
        {
			transit(
				true,
				displayObject,
				startHandler: startHandler,
				completeHandler: completeHandler,
				time: APPEAR_TIME,
				delay: APPEAR_DELAY,
                parameter: new AParameter("Appear"),
				queue: queue,
				effect: effect);
        }

        /// <summary>
        /// Opens its own group, and its 0.8 s delay holds the sequence until this tween completes.
        /// </summary>
        public static void useShovel(
            DisplayObject displayObject,
            UnityEvent completeHandler = null,
            UnityEvent startHandler = null,
            EffectType effect = null)
        {
            transit(
                true,
                displayObject,
                startHandler: startHandler,
                completeHandler: completeHandler,
                time: SHOVEL_TIME,
                delay: SHOVEL_DELAY,
                parameter: new AParameter<bool>("Crack", true),
                queue: true,//special
                effect: effect);
        }

        /// <summary>
        /// Opens a new group holding a hidden placeholder whose positive delay keeps the group
        /// open. Held tweens added after this join that group until another queued tween is added.
        /// The placeholder disposes itself on completion.
        /// </summary>
        public static void addNewQueue(double delay)
        {
            var displayObject = new GameObject().AddComponent<DisplayObject>();
            displayObject.gameObject.SetActive(false);

            UnityAction delayCompleteAction = () =>
            {
                displayObject.dispose();
            };
            var delayCompleteHandler = new UnityEvent();
            delayCompleteHandler.AddListener(delayCompleteAction);
            transit(true, displayObject, null, delayCompleteHandler, null, null, null, null, null, delay, delay, null, null, true);
        }

        //-------------------------------------------------------------------------
        //
        //  Private methods
        //
        //-------------------------------------------------------------------------
        private static void transit(
            bool hold, 
            DisplayObject displayObject, 
            UnityEvent startHandler = null, 
            UnityEvent completeHandler = null, 
            double? posX = null, 
            double? posY = null, 
            double? posZ = null, 
            double? scaleX = null, 
            double? scaleY = null,
            double time = 0, 
            double delay = 0, 
            Point bezier = null, 
            AParameter parameter = null, 
            bool queue = false, 
            bool @global = false,
            EffectType effect = null,
            object ease = null,
            float timeOffset = 0f,
            UnityEvent<float> progressHandler = null,
            bool doKill = true)
        {
            if (!_inited) {
                _inited = true;
            }

            // A null target is dropped silently, so its handlers never fire.
            if (displayObject == null) {
                return;
            }

            // Objects flagged with alert pause the Unity editor when an animation is requested for
            // them.
            if (displayObject.alert == true) {
                Debug.Break();
            }

            // ease can be an Ease value or an EaseFunction; OutQuad is used when none is given.
            if(ease == null) {
                ease = Ease.OutQuad;
            }

            var tween = new HoldTween(displayObject,
                posX,
                posY,
                posZ,
                scaleX,
                scaleY,
                time,
                delay, 
                startHandler,
                completeHandler, 
                ease,
                bezier, 
                parameter,
                queue,
                @global,
                effect,
                timeOffset,
                progressHandler,
                doKill);
            if (hold)
            {
                List<HoldTween> list;
                // queue true, or an empty list, starts a new group. Otherwise the tween joins the
                // newest group, even one made by an earlier queued call.
                if(tween.queue || _tweens.Count == 0) {
                    list = new List<HoldTween>();
                    _tweens.Add(list);
                } else {
                    list = _tweens[_tweens.Count - 1];
                }
                list.Add(tween);
            }
            else
            {
                // Unheld tweens start now with no callbacks, so they never affect delayCounter or
                // _running.
                tween.execute(null, null);
            }
        }

        //-------------------------------------------------------------------------
        //
        //  Getters / Setters
        //
        //-------------------------------------------------------------------------
        public static bool running {
            // True while at least one group with timed tweens is still waiting for completions.
            get {
                return _running > 0;
            }
        }

        //-------------------------------------------------------------------------
        //
        //  Static methods
        //
        //-------------------------------------------------------------------------
        public static bool execute(UnityEvent completeHandler = null, UnityEvent finalHandler = null)
        {
            // Runs the oldest held group. When its timed tweens finish, it calls itself again for
            // the next group, until the queue is empty. completeHandler fires only when the last
            // group ends through a completion callback. finalHandler also fires when the queue is
            // empty or ends on a group with no timed tweens. Returns true when a group is now
            // waiting on completions.
            var delayCounter = 0;

            // Only logged; the call still proceeds, so two sequences can run over the same queue.
            if (running)
            {
                Debug.Log("Transition is already running.");
            }

            var finish = new System.Action(() => {
                if (finalHandler != null) {
                    finalHandler.Invoke();
                }
            });
            // Order: the final handler runs before the complete handler.
            var end = new System.Action(() => {
                finish();
                if (completeHandler != null) {
                    completeHandler.Invoke();
                }
            });

            System.Action<HoldTween> startAction = tween =>
            {
            };

            // Tweens with no positive delay return here, so only timed tweens move the group
            // toward completion.
            System.Action<HoldTween> completeAction = (tween) =>
            {
                Timers.resetTime("tweenDelayComplete");
                if (tween.delay <= 0)
                {
                    return;
                }
                delayCounter--;
                if (delayCounter > 0)
                {
                    return;
                }
                // The last timed tween has finished. The group leaves the running count, and
                // either the sequence ends or the next group starts from inside this callback.
                _running--;
                if (_tweens.Count == 0)
                {
                    end();
                }
                else
                {
                    execute(completeHandler, finalHandler);
                }
                Timers.getTime("tweenDelayComplete");
            };

            // Empty queue: the final handler fires, but completeHandler does not.
            if (_tweens.Count == 0)
            {
                finish();
                return false;
            }
            // The group is removed before its tweens start, so anything held during their
            // callbacks goes into later groups.
            var list = _tweens[0];
            _tweens.RemoveAt(0);

            // Counting happens before any tween starts, so a tween that completes at once cannot
            // bring the counter to zero early.
            foreach (var tween in list)
            {
                if (tween.delay > 0)
                {
                    delayCounter++;
                }
            }

            if (delayCounter > 0) {
                _running++;
            }

            foreach (var tween in list)
            {
                tween.execute(startAction, completeAction);
            }

            // With no timed tween in the group no completion will ever call back, so the next
            // group starts now; with none left the final handler fires and false tells the caller
            // that no sequence is pending.
            if (delayCounter <= 0)
            {
                if (_tweens.Count > 0) return execute(completeHandler, finalHandler);
                finish();
                return false;
            }

            // At least one timed tween is pending; the rest of the sequence continues from
            // completeAction.
            return true;
        }
    }
}
