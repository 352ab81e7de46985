/*
 * Button handler that opens the settings window through WindowsStorage and calls its Init.
 */
using UnityEngine;
using static WindowsStorage;

public class SettingsController : MonoBehaviour
{
    public void SettingsClick()
    {
        ShowWindow<WindowSettingsController>(false).Init();
    }
}
