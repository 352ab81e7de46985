/*
 * Holds a weighted drop entry for a level, with a weight (default 100) and a max. It uses the base
 * overload that creates no renderer and passes no cell, so it has no icon, and its data getter
 * copies the current values.
 */
using Assets.Match3.Scripts.Utilities;
using Math3Bridge.Utilities;
using Math3Bridge.DataManagers;

namespace Assets.Match3.Scripts.Managers
{
    public class DropItem : GameItem
    {
        public int max;
        public int weight = 100;
        protected bool rendered;

        public DropItem(Level level, DropItemData data)
            : base(level, null, data, false)
        {
            if (data == null)
            {
                return;
            }
            weight = data.weight;
            max = data.max;
        }

        public new DropItemData data
        {
            get
            {
                return new DropItemData(base.data) { max = max, weight = weight };
            }
        }
    }
}
