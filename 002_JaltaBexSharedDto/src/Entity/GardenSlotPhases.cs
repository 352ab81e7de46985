/*
 * Garden slot phases: Empty is 0, then Plotlet and Plant.
 */
namespace JaltaBex.Shared.Dto.Entity
{
    [System.Serializable]
    public enum GardenSlotPhases
    {
        Empty = 0,
        Plotlet,
        Plant
    }
}
