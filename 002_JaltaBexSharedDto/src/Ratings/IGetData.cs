/*
 * Contract for a source that returns the current RatingsData.
 */
namespace JaltaBex.Shared.Dto.Ratings
{
    public interface IGetData
    {
        RatingsData Get();
    }
}
