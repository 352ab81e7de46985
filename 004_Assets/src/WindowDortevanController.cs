using UnityEngine;

/// <summary>
/// Tells of the charity that the game supports, with the way to its news.
/// </summary>
public class WindowDortevanController : AnimWindowController
{
    private const string NewsUrl = "https://news.charity.example/articles/mobile-ar-game/";

    public void MoreClick()
    {
        Application.OpenURL(NewsUrl);
    }
}
