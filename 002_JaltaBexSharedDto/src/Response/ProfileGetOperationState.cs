/*
 * Profile fetch results: Done (0) or ProfileNotFound (1).
 */
namespace JaltaBex.Shared.Dto.Response
{
    public enum ProfileGetOperationState
    {
        Done = 0,
        ProfileNotFound
    }
}
