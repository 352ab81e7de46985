/*
 * Item data for one drop entry, with a weight that defaults to 100 and a max value; the copy
 * constructor carries both over.
 */
namespace Math3Bridge.DataManagers {
    public class DropItemData : GameItemData {
        public int max;
        public int weight = 100;

        public DropItemData() {
        }

        public DropItemData(GameItemData data) : base(data) {
        }

        public DropItemData(DropItemData data) : base(data) {
            weight = data.weight;
            max = data.max;
        }
    }
}
