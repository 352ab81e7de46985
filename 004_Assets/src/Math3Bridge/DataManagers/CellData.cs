/*
 * Cell data for one board position: grid coordinates, four border flags, an optional actor, a
 * target position and a stacked child chain inherited from CellItemData.
 */
using Math3Bridge.Utilities;

namespace Math3Bridge.DataManagers {
    public class CellData : CellItemData {
        public int x;
        public int y;

        public CellActorData actor;
        public bool borderBottom;
        public bool borderLeft;
        public bool borderRight;
        public bool borderTop;
        public bool colReady;

        public Point targetPos = new Point(-1, -1);

        public CellData() {

        }

        public CellData(CellItemData data) : base(data) {

        }

        /// <summary>
        /// Copies coordinates, target position and actor into new objects, and the base copies id,
        /// level and the child chain. The border flags and colReady keep their defaults.
        /// </summary>
        public CellData(CellData data) : base(data) {
            targetPos = new Point(data.targetPos.x, data.targetPos.y);
            x = data.x;
            y = data.y;
            if (data.actor != null) {
                actor = new CellActorData(data.actor);
            }
        }
    }
}
