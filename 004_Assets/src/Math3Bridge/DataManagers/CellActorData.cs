/*
 * Item data for an actor on a cell, with a target position that defaults to (-1, -1); the copy
 * constructor gives the copy its own Point.
 */
using Math3Bridge.Utilities;

namespace Math3Bridge.DataManagers {
    public class CellActorData : GameItemData {
        public Point targetPos = new Point(-1, -1);

        public CellActorData() {

        }

        public CellActorData(GameItemData data) : base(data) {

        }

        public CellActorData(CellActorData data) : base(data) {
            targetPos = new Point(data.targetPos.x, data.targetPos.y);
        }
    }
}
