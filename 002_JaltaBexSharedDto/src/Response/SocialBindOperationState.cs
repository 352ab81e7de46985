/*
 * Social bind results Done, AllreadyBinded and NotValid, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum SocialBindOperationState
    {
        Done = 0,
        AllreadyBinded,
        NotValid
    }
}
