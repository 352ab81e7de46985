/*
 * Base for components that switch among numbered states: each frame, Update applies _currentState
 * through ChangeState once when it differs from the last applied state and is valid, then runs
 * OnUpdate.
 */
using UnityEngine;
using Spine.Unity;

public abstract class StatesController : MonoBehaviour
{
    [SerializeField]
    protected int            _currentState;
    protected int _prevState;

    protected abstract bool IsValidState(int stateId);

    protected abstract void ChangeState(int stateId);

    protected void Update()
    {
        if ((_currentState != _prevState) && IsValidState(_currentState))
        {
            _prevState = _currentState;
            ChangeState(_currentState);
        }
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {

    }
}
