/*
 * Callback contract that receives a RatingsData value when ratings data changes.
 */
namespace JaltaBex.Shared.Dto.Ratings
{
    public interface IDataChangedDuplex
    {
        void OnDataChanged(RatingsData data);
    }
}
