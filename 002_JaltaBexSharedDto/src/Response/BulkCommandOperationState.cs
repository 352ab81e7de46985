/*
 * Bulk command results running from Done (0) to ServerException (4).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum BulkCommandOperationState
    {
        Done = 0,
        SyncError,
        StaticVersionChanged,
        ClientVersionNotSupported,
        ServerException
    }
}
