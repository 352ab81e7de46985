/*
 * Contract for requests that carry a settable BuildingId string.
 */
namespace JaltaBex.Shared.Dto.Request
{
    public interface IBuildingRequest
    {
        string BuildingId { get; set; }
    }
}
