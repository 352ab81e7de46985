/*
 * Guest sign-in results; VersionNotSupported is set to 5, so no member uses 2 to 4.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum GuestSignInOperationState
    {
        Done,
        GuestNotAllowed,
        VersionNotSupported = 5
    }
}
