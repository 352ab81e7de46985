/*
 * Get and set pair for the level, implemented by Player, Technology and Worker over their Level
 * field.
 */
namespace JaltaBex.Shared.Dto.Entity
{
    public interface ILevel
    {
        int GetLevel();

        void SetLevel(int level);
    }
}
