/*
 * Results for setting the tree level, numbered 0 to 3 with Done first.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerSetTreeLevelOperationState
    {
        Done = 0,
        PlayerNotFound,
        ResourcesIsNull,
        InvalidTreeLevel
    }
}
