/*
 * Plays a list of Spine animations in turn on track 0, moving on after an entry's duration has
 * passed or after it has completed a set number of loops. Start sets the first entry, the Complete
 * event counts repeats, and Update decides each frame when NextAnimation should queue the next
 * entry, wrap to the first, or disable the component.
 */
using UnityEngine;

public class SpineAnimationChain : MonoBehaviour
{
    [System.Serializable]
    public class AnimationData
    {
        public string AnimationName;
        public int Loops;
        public float Duration;
    }

    [SerializeField]
    private AnimationData[] _animations;

    [SerializeField]
    private bool _loopSequence;

    private Spine.Unity.SkeletonAnimation _sk;

    private int _current;
    private int _repeats;
    private float _animationStartTime;

    // Start is called before the first frame update
    void Start()
    {
        _sk = GetComponent<Spine.Unity.SkeletonAnimation>();

        _sk.state.ClearTracks();
        _sk.state.Complete += State_Complete;

        _current = 0;
        // An entry is looped in Spine when it has a loop count or a duration, so it keeps playing
        // until Update advances.
        _sk.state.SetAnimation(0, _animations[_current].AnimationName, (_animations[_current].Loops > 0) ||
            (_animations[_current].Duration > 0.0f));
        _animationStartTime = Time.time;
    }

    private void State_Complete(Spine.TrackEntry trackEntry)
    {
        _repeats++;
    }

    private void NextAnimation()
    {
        _repeats = 0;
        _current++;
        if ((_current >= _animations.Length) && _loopSequence)
        {
            _current = 0;
        }

        if (_current < _animations.Length)
        {
            _animationStartTime = Time.time;
            _sk.state.AddAnimation(0, _animations[_current].AnimationName, (_animations[_current].Loops > 0) ||
                (_animations[_current].Duration > 0.0f), 0.0f);
        }
        else
        {
            // Past the end of a non-looping sequence _current is out of range, and disabling stops
            // Update from indexing with it.
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A positive Duration takes precedence and Loops is then ignored; an entry with neither
        // set never advances.
        if (_animations[_current].Duration > 0.0f)
        {
            if ((Time.time - _animationStartTime) >= _animations[_current].Duration)
            {
                NextAnimation();
            }
            return;
        }
        if (_animations[_current].Loops > 0)
        {
            // Example: Loops 3 advances after the third Complete event, since _repeats was reset
            // to 0 when the entry started.
            if (_repeats >= _animations[_current].Loops)
            {
                NextAnimation();
            }
        }
    }
}
