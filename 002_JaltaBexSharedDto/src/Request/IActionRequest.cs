/*
 * Contract for requests that carry a settable ActionId string.
 */
namespace JaltaBex.Shared.Dto.Request
{
    public interface IActionRequest
    {
        string ActionId { get; set; }
    }
}
