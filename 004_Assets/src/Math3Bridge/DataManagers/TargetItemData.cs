/*
 * Item data for a level target. amount and complete default to -1; the copy constructor copies
 * amount and residue, so a copy's complete stays at -1.
 */
namespace Math3Bridge.DataManagers {
    public class TargetItemData : GameItemData {
        public int amount = -1;
        public int complete = -1;
        public bool residue;

        public TargetItemData() {
        }

        public TargetItemData(GameItemData data) : base(data) {
        }

        public TargetItemData(TargetItemData data) : base(data) {
            amount = data.amount;
            residue = data.residue;
        }
    }
}
