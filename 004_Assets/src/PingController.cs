/*
 * Measures round-trip time to GeneralSettings.PingAddress for any number of callers at once. Check
 * queues a PingListenerData and enables this component; Update then ticks every pending ping each
 * frame, removes and disposes finished ones, and disables itself when none are left. Each listener
 * reports the ping time, or positive infinity when the device has no internet or no reply arrives
 * within 9.9 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PingController : MonoBehaviour
{
    List<PingListenerData> _pings = new List<PingListenerData>();

    void Update()
    {
        // Walks backwards so removing a finished entry doesn't skip the next one.
        for (int i = _pings.Count - 1; i >= 0; i--)
        {
            PingListenerData pingListenerData = _pings[i];
            pingListenerData.Update();
            if (pingListenerData.isComplete == true)
            {
                _pings.Remove(pingListenerData);
                pingListenerData.Dispose();
                pingListenerData = null;
            }
        }

        if (_pings.Count <= 0)
        {
            enabled = false;
        }
    }

    public void Check(PingListener completeHandler)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // With no reachability the handler runs at once, before Check returns, and no ping is
            // sent.
            completeHandler(float.PositiveInfinity);
            return;
        }
        _pings.Add(new PingListenerData(completeHandler));
        enabled = true;
    }
}

public class PingListenerData
{
    static string _pingUrl => GeneralSettings.PingAddress;

    const float _waitingTimeMax = 9.9f;

    float _waitingTime;

    Ping _ping;

    PingListener _completeHandler;

    bool _isComplete;
    public bool isComplete
    {
        get
        {
            return _isComplete;
        }
    }

    public PingListenerData(PingListener completeHandler)
    {
        _completeHandler = completeHandler;
        _ping = new Ping(_pingUrl);
    }

    public void Update()
    {
        if (_ping.isDone)
        {
            _isComplete = true;
            _completeHandler(_ping.time);
        }
        else
        {
            _waitingTime += Time.deltaTime;
            if (_waitingTime > _waitingTimeMax)
            {
                _isComplete = true;
                _completeHandler(float.PositiveInfinity);
            }
            else
            {
                _isComplete = false;
            }
        }
    }

    public void Dispose()
    {
        _ping.DestroyPing();
        _ping = null;
        _completeHandler = null;
    }
}
