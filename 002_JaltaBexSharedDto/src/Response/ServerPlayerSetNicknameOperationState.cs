/*
 * Results for setting a nickname, numbered 0 to 3 with Done first.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerSetNicknameOperationState
    {
        Done = 0,
        PlayerNotFound,
        ResourcesIsNull,
        InvalidNickname
    }
}
