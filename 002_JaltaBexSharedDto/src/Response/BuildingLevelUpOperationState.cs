/*
 * Building level-up results Done, ObjectNotFound and BuildingCantLevelUp, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum BuildingLevelUpOperationState
    {
        Done = 0,
        ObjectNotFound,
        BuildingCantLevelUp
    }
}
