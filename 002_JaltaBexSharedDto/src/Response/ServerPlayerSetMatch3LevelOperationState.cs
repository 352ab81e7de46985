/*
 * Results for setting the Match3 level, numbered 0 to 3 with Done first.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerSetMatch3LevelOperationState
    {
        Done = 0,
        PlayerNotFound,
        ResourcesIsNull,
        InvalidMatch3Level
    }
}
