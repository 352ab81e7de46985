/*
 * Building upgrade results running from Done (0) to WrongParameterValue (4).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum BuildingUpgradeOperationState
    {
        Done = 0,
        ResourcesNotEnough,
        CantUpgradeBuilding,
        UpgradeInProgress,
        WrongParameterValue
    }
}
