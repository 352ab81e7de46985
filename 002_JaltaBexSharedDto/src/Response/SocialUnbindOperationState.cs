/*
 * Social unbind results: Done (0) or NotBinded (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum SocialUnbindOperationState
    {
        Done = 0,
        NotBinded
    }
}
