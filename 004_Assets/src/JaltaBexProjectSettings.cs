/// <summary>
/// Global IsDebug switch, false unless some code assigns it. DebugObject reads it on Start.
/// </summary>
public static class JaltaBexProjectSettings
{
    public static bool IsDebug = false;
}
