/*
 * Client platforms numbered from 0: Windows, Android, Ios.
 */
namespace JaltaBex.Shared.Dto.Request
{
    public enum Platform
    {
        Windows,
        Android,
        Ios
    }
}
