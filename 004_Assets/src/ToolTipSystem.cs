/*
 * Keeps at most one tooltip: Show destroys the current one, instantiates the "ToolTips/ToolTip"
 * prefab from Resources and fills it with the localized text for the key.
 */
using JaltaBex.Client;
using UnityEngine;

public class ToolTipSystem
{
    private static ToolTipController _currentToolTip;

    private const string ToolTipPath = "ToolTips/ToolTip";

    public static void Show(string toolTipKey, Transform goTransform)
    {
        Hide();

        _currentToolTip = Object.Instantiate(Resources.Load(ToolTipPath) as GameObject)
            .GetComponent<ToolTipController>();

        _currentToolTip.Init(LocaleManager.InstanceGetString(toolTipKey), goTransform);
    }

    public static void Hide()
    {
        Debug.Log("Destroy _currentToolTip:" + _currentToolTip);
        // A destroyed tooltip compares equal to null in Unity, so repeated calls do nothing.
        if (_currentToolTip != null) _currentToolTip.Hide();
    }
}
