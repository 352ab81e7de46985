/*
 * Entry point results: Done (0) or Maintenance (1).
 */
namespace JaltaBex.Shared.Dto.Response.Ep
{
    public enum EntryPointOperationState
    {
        Done = 0,
        Maintenance
    }
}
