/*
 * Action boost results: Done is 0, followed by ActionNotFound and ResourcesNotEnought.
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ActionBoostOperationState
    {
        Done = 0,
        ActionNotFound,
        ResourcesNotEnought
    }
}
