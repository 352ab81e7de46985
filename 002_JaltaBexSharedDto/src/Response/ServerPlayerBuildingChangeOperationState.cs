/*
 * Building change results Done, PlayerNotFound and BuildingNotFound, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ServerPlayerBuildingChangeOperationState
    {
        Done = 0,
        PlayerNotFound,
        BuildingNotFound
    }
}
