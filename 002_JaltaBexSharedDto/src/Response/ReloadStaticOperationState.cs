/*
 * Static reload results Done, InvalidKey and VersionNotChanged, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ReloadStaticOperationState
    {
        Done = 0,
        InvalidKey,
        VersionNotChanged
    }
}
