using System.Collections.Generic;
using Math3Bridge.Utilities;

namespace Assets.Match3.Scripts.Managers
{
    /// <summary>
    /// Where the collectables of a level can go: the free cells by column, and the place found
    /// for each collectable.
    /// </summary>
    public class CalculationResult
    {
        public readonly Dictionary<CollectableItem, Point> items =
            new Dictionary<CollectableItem, Point>();

        public List<List<int>> freeCells;
    }
}
