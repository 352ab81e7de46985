/*
 * Drives a Spine skeleton from a serialized list of states, each giving an animation, loop flag,
 * speed, flips and timed events. The base StatesController calls ChangeState when the selected
 * index changes; it restarts track 0 and resets the event cursor. OnUpdate then fires each event
 * once the track's normalized time reaches it, walking the list in array order.
 */
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;
using Spine;

public class SpineAnimationStates : StatesController
{
    [System.Serializable]
    public class AnimationEvent
    {
        public float NormalizedTime;
        public UnityEvent Event;
    }

    [System.Serializable]
    public class AnimationState
    {
        public string Animation;
        public bool Loop;
        public float Speed;
        public bool FlipX;
        public bool FlipY;
        public AnimationEvent[] Events;
    }

    [SerializeField]
    private AnimationState[] States;

    [SerializeField]
    private SkeletonAnimation _sk;

    private AnimationState _currState;
    private AnimationEvent _currEvent;
    private int _currEventIndex;

    /// <summary>
    /// Fraction of the current track 0 animation elapsed, or 0 with no entry; e.g. 0.5 s into a 2 s
    /// animation gives 0.25.
    /// </summary>
    protected float _normalizedTime
    {
        get
        {
            TrackEntry entry = _sk.state.GetCurrent(0);
            if (entry == null)
                return 0.0f;
            else
                return entry.AnimationTime/entry.Animation.Duration;
        }
    }

    private void Awake()
    {
        if (_sk == null)
        {
            _sk = GetComponent<SkeletonAnimation>();
        }

        if (_currentState == -1)
        {
            _prevState = -1;
        }
    }

    protected override bool IsValidState(int stateId)
    {
        return (stateId >= 0) && (stateId < States.Length);
    }

    protected override void ChangeState(int state)
    {
        _currState = States[state];
        _currEventIndex = 0;
        // The cursor starts at the first event, or is null when the state has no events.
        _currEvent = _currEventIndex < _currState.Events.Length ? _currState.Events[_currEventIndex] : null;
        _sk.state.ClearTrack(0);
        _sk.state.SetAnimation(0, _currState.Animation, _currState.Loop);
        _sk.timeScale = _currState.Speed;

        Vector3 scale = _sk.transform.localScale;
        // Only the sign of the scale is set and its magnitude kept, so repeated changes never
        // compound; e.g. x = -2 with FlipX false becomes 2.
        scale.x = _currState.FlipX ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        scale.y = _currState.FlipY ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y);
        _sk.transform.localScale = scale;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Past the last event the cursor rests until a looping state's time falls back below that
        // event's, at its next cycle; a state that does not loop stays at its end.
        if ((_currEvent == null) && (_currEventIndex > 0) && (_normalizedTime < _currState.Events[_currEventIndex - 1].NormalizedTime))
        {
            _currEventIndex = 0;
            _currEvent = _currState.Events[0];
        }
        // At most one event fires per frame, in array order, so an event listed before one with an
        // earlier time holds that one back.
        if ((_currEvent != null) && (_normalizedTime >= _currEvent.NormalizedTime))
        {
            UnityEvent eventToCall = _currEvent.Event;
            // The cursor moves on before Invoke, so a listener already sees this event consumed.
            ++_currEventIndex;
            _currEvent = _currEventIndex < _currState.Events.Length ? _currState.Events[_currEventIndex] : null;
            eventToCall.Invoke();
        }
    }
}
