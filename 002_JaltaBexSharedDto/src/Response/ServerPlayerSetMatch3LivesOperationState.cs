/*
 * Results for setting Match3 lives, numbered 0 to 3 with Done first.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerSetMatch3LivesOperationState
    {
        Done = 0,
        PlayerNotFound,
        ResourcesIsNull,
        InvalidMatch3Lives
    }
}
