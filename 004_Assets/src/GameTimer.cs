/*
 * Keeps a game clock that starts at a given date and runs at a set speed from the real time of
 * Init. Each second tick from the attached TickController raises the pre-tick, tick and post-tick
 * events in that order, all with one timestamp. TimeKeeper exposes this clock to shared code.
 */
using System;
using UnityEngine;

public class GameTimer {
    private TickController _tickController;
    private float _initTimeSinceStartup;
    private TimeKeeper _timeKeeper;

    public TickController TickController {
        get {
            return _tickController;
        }
        // Unsubscribes from the old controller before the swap, so replacing it doesn't double the
        // ticks.
        set {
            if (_tickController != null) {
                _tickController.OnSecTick -= SecTickHandler;
            }

            _tickController = value;

            if (_tickController != null) {
                _tickController.OnSecTick += SecTickHandler;
            }
        }
    }

    public float timeSpeed => _timeSpeed;
    public float currentTime => (Time.realtimeSinceStartup - _initTimeSinceStartup) * _timeSpeed;
    /// <summary>
    /// Example: Init at real time 100 s with speed 2; at real time 130 s, currentTime is 60 and the
    /// date is the init date plus one minute.
    /// </summary>
    public DateTime currentDateTime => _initDateTime.AddSeconds(currentTime);
    public TimeKeeper timeKeeper => _timeKeeper;

    public delegate void TimerListener(DateTime currentTime);

    public event TimerListener OnPreTick = delegate { };
    public event TimerListener OnTick = delegate { };
    public event TimerListener OnPostTick = delegate { };

    private DateTime _initDateTime = DateTime.Now;
    private float _timeSpeed = 1;

    public GameTimer() {
        _timeKeeper = new TimeKeeper(this);
    }

    public void Init(DateTime initDateTime, float timeSpeed) {
        _initDateTime = initDateTime;
        _timeSpeed = timeSpeed;
        // Real time at Init; currentTime scales only the real time elapsed since then.
        _initTimeSinceStartup = Time.realtimeSinceStartup;
    }

    private void SecTickHandler(float deltaTickSecs) {
        var currentTime = this.currentDateTime;
        OnPreTick(currentTime);
        OnTick(currentTime);
        OnPostTick(currentTime);
    }
}
