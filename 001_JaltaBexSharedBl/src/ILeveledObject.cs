/*
 * Extends the current-level contract with the level table and an upgrade that takes a steward.
 */
namespace JaltaBex.Shared.Bl
{
    public interface ILeveledObject<T> : ICurrentLevel<T> where T : ObjectLevel
    {
        Level<T> Levels { get; }

        void UpgradeLevel(Steward steward);
    }
}
