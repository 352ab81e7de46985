/*
 * Loads each window from the prefab under Resources/Windows named after its class, and attaches it
 * to the main canvas when one exists. The window gets its order, is kept in Windows and is
 * announced through OnShowWindow. Close<T> and closeOthers close windows through their own Close,
 * while RemoveWindow drops an entry from the list. The connection and gate windows are only
 * instantiated: they are not kept or announced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Client;
using UnityEngine;

/// <summary>
/// Opens windows from their prefabs under Resources/Windows, keeps those that are showing, and
/// finds and closes them by type.
/// </summary>
public static class WindowsStorage
{
    private static readonly List<BaseWindowController> Windows = new List<BaseWindowController>();

    public static event Action<BaseWindowController> OnShowWindow = window => { };

    private static T Open<T>() where T : MonoBehaviour
    {
        // The prefab's file name must match the class name exactly, as in
        // Windows/WindowShopController.
        return UnityEngine.Object.Instantiate(Resources.Load<T>("Windows/" + typeof(T).Name));
    }

    public static T ShowWindow<T>() where T : BaseWindowController
    {
        return ShowWindow<T>(true);
    }

    /// <summary>
    /// With closeOthers, the windows showing are closed first; otherwise the new one opens over
    /// them.
    /// </summary>
    public static T ShowWindow<T>(bool closeOthers) where T : BaseWindowController
    {
        if (closeOthers)
        {
            // Loops over a copy, so Windows may change while the windows close.
            foreach (var other in Windows.ToList())
                other.Close();
        }
        var window = Open<T>();
        MainUICanvas.Instance?.AddChildWindow(window.gameObject);
        // The order is the count before adding: with two windows showing, the new one gets 2.
        window.WindowOrder = Windows.Count;
        Windows.Add(window);
        OnShowWindow(window);
        return window;
    }

    public static bool IsShowing<T>() where T : BaseWindowController
    {
        // A window that was destroyed but never removed compares equal to null in Unity, so it
        // does not count.
        return Windows.Any(x => x is T && x != null);
    }

    public static void Close<T>() where T : BaseWindowController
    {
        foreach (var window in Windows.OfType<T>().ToList())
            window.Close();
    }

    public static void RemoveWindow(BaseWindowController window)
    {
        Windows.Remove(window);
    }

    public static WindowBoosterRewardController OpenWindowBoosterReward()
    {
        return ShowWindow<WindowBoosterRewardController>(false);
    }

    public static WindowConnectionController OpenWindowConnection()
    {
        // Not kept in Windows, so IsShowing, Close<T> and closeOthers never see it, and
        // OnShowWindow is not raised for it.
        return Open<WindowConnectionController>();
    }

    public static WindowGateController OpenWindowGate()
    {
        return Open<WindowGateController>();
    }

    public static void OpenWindowError(WindowErrorController.ErrorText errorText)
    {
        OpenWindowError(errorText, null);
    }

    public static void OpenWindowError(WindowErrorController.ErrorText errorText, Action closeAction)
    {
        // Error windows open over whatever is showing and close nothing.
        ShowWindow<WindowErrorController>(false).Init(errorText, closeAction);
    }

    public static void OpenWindowErrorInternetUnavailable()
    {
        OpenWindowErrorInternetUnavailable(null);
    }

    public static void OpenWindowErrorInternetUnavailable(Action retryAction)
    {
        ShowWindow<WindowErrorInternetUnavailableController>(false).Init(retryAction);
    }

    public static void OpenWindowErrorReloadApp()
    {
        ShowWindow<WindowErrorReloadAppController>(false).Init(LocaleManager.InstanceGetString("error_reload_app"));
    }

    public static void OpenWindowErrorUpdateApp()
    {
        ShowWindow<WindowErrorUpdateAppController>(false);
    }
}
