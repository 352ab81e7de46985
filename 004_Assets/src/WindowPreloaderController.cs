/// <summary>
/// Covers the screen while the client waits for the server.
/// </summary>
public class WindowPreloaderController : BaseWindowController
{
    public override void Dispose()
    {
    }
}
