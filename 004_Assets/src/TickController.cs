/*
 * Turns frame time, scaled by the game timer's speed, into roughly once-per-second OnSecTick
 * events carrying the scaled seconds accumulated since the previous event.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using UnityEngine;

public class TickController : MonoBehaviour
{
    public delegate void TickListener(float deltaTickSecs);

    public event TickListener OnSecTick = delegate(float a) { };

    private GameTimer _gameTimer;

    private float _secsInTick = 1;
    private float _deltaTickSecs;
    private float _timeToSec;

    // Update is called once per frame
    private void Update()
    {
        if (GameManager.Instance == null)
        {
            Debug.LogError("GameManager.Instance == null", gameObject);
            return;
        }

        var deltaTime = Time.deltaTime * GameManager.Instance.gameTimer.timeSpeed;
        _timeToSec += deltaTime;
        _deltaTickSecs += deltaTime;

        if (_timeToSec >= _secsInTick)
        {
            // Keeps the overshoot: 0.9 plus a 0.3 frame gives 1.2, so the event receives 1.2 and
            // 0.2 carries into the next second.
            _timeToSec %= _secsInTick;

            OnSecTick(_deltaTickSecs);
            _deltaTickSecs = 0;
        }
    }
}
