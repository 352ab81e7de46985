/// <summary>
/// Tells that the board had no move left and was mixed; it closes by itself.
/// </summary>
public class WindowMixMatch3Controller : AnimWindowController
{
    private const float ShowTime = 1.5f;

    public void Init()
    {
        this.After(ShowTime, () => Close(false));
    }
}
