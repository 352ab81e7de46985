/*
 * Exposes the game timer's current date to shared code as its time reader and controller.
 */
using System;
using JaltaBex.Shared.Bl;
using UnityEngine;

public class TimeKeeper: ITimeController, ITimeReader {
    private GameTimer _gameTimer;

    public TimeKeeper(GameTimer gameTimer) {
        _gameTimer = gameTimer;
    }

    public DateTime Time => _gameTimer.currentDateTime;

    public void Set(DateTime time) {
        Debug.Log("TimeKeeper.Set not implemented");
    }
}
