/*
 * Switches among six building screens by ScreenCityState. Awake maps each state but NONE to its
 * controller and starts on TREE; SetState enables the screen for a new state and NONE disables the
 * current one, while repeating the current state does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public enum ScreenCityState
{
    NONE = 0,
    TREE = 1,
    CLAN = 2,
    METIO = 3,
    ARMY = 4,
    FERTILIZER = 5,
    WATER = 6
}
public class ScreenCityController : MonoBehaviour
{
    public ScreenBuildingController clan;
    public ScreenBuildingController tree;
    public ScreenBuildingController metio;
    public ScreenBuildingController army;
    public ScreenBuildingController fertilizer;
    public ScreenBuildingController water;


    Dictionary<ScreenCityState, ScreenBaseController> _controllerByCityState = new Dictionary<ScreenCityState, ScreenBaseController>();

    ScreenCityState _currentState = ScreenCityState.TREE;
    ScreenBaseController _currentScreen;

    private void Awake()
    {
        _controllerByCityState.Add(ScreenCityState.CLAN, clan);
        _controllerByCityState.Add(ScreenCityState.TREE, tree);
        _controllerByCityState.Add(ScreenCityState.METIO, metio);
        _controllerByCityState.Add(ScreenCityState.ARMY, army);
        _controllerByCityState.Add(ScreenCityState.FERTILIZER, fertilizer);
        _controllerByCityState.Add(ScreenCityState.WATER, water);
        // Matches the TREE start, so the first SetState(NONE) disables the tree screen.
        _currentScreen = tree;
    }

    public void SetState(ScreenCityState state)
    {
        if (_currentState != state)
        {
            // Moving between two non-NONE states only enables the new screen; the old one is
            // disabled through NONE or DisableCuurentScree.
            if (ScreenCityState.NONE != state)
            {
                if (!_controllerByCityState.ContainsKey(state))
                {
                    Debug.Log("state not found: " + state);
                }

                _currentScreen = _controllerByCityState[state];
                // A state mapped to an unassigned field still becomes current, with no screen
                // enabled.
                if (_currentScreen != null)
                {
                    _currentScreen.EnableScreen();
                }
            }
            else
            {
                // NONE keeps _currentScreen set, so a later DisableCuurentScree disables that
                // screen again.
                if (_currentScreen != null)
                {
                    _currentScreen.DisableScreen();
                }
            }

            _currentState = state;
        }
    }

    public void DisableCuurentScree()
    {
        _currentScreen.DisableScreen();
    }
}
