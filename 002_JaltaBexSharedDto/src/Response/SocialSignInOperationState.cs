/*
 * Social sign-in results numbered 0 to 3, running from Done to UserNotFound.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum SocialSignInOperationState
    {
        Done = 0,
        NotValid,
        SocialIdNotFound,
        UserNotFound
    }
}
