/*
 * Item data that can hold another CellItemData as a child, forming a chain of stacked items on one
 * cell. Copies duplicate the whole chain, and subtype checks can walk it.
 */
namespace Math3Bridge.DataManagers {
    public class CellItemData : GameItemData {
        public CellItemData child;

        public CellItemData() {

        }

        public CellItemData(GameItemData data) : base(data) {

        }

        public CellItemData(CellItemData data) : base(data) {
            if (data.child != null) {
                child = new CellItemData(data.child);
            }
        }

        /// <summary>
        /// Checks this item's static object first, then recurses down the child chain unless
        /// children is false. For example, a plain cell holding a child of the subtype returns
        /// true, or false when children is false.
        /// </summary>
        public bool isSubtype(int subtype, bool children = true) {
            if (staticObject.isSubtype(subtype)) {
                return true;
            }

            if (children && child != null && child.isSubtype(subtype, true)) {
                return true;
            }

            return false;
        }
    }
}
