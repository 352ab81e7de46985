/*
 * A window whose OK click opens a fixed store page through Application.OpenURL.
 */
using UnityEngine;

public class WindowLoadingDefaultController : BaseWindowController
{
    public void OnClickOk()
    {     
        Application.OpenURL("market://details?id=com.jalnorio.jalnorio");
    }

    public override void Dispose()
    {
    }
}
