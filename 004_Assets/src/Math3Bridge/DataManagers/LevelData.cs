/*
 * Serializable description of one level: board size, step and time limits, targets, drop table,
 * cells and collectables. sortCells reorders cells so that every cell without the random subtype
 * comes first in its original order, and random cells fill the list from the end backwards. For
 * example, [A, R1, B, R2] becomes [A, B, R2, R1]: A goes to slot 0, R1 to slot 3, B to slot 1 and
 * R2 to slot 2.
 */
using System;
using System.Collections.Generic;
using Assets.Match3.Scripts.DataManagers;
using Assets.Match3.Scripts.StaticData;

namespace Math3Bridge.DataManagers {
    [Serializable]
    public class LevelData {
        public bool shovel = true;
        public List<TargetItemData> targets = new List<TargetItemData>();
        public List<DropItemData> drop = new List<DropItemData>();
        public List<CellData> cells = new List<CellData>();
        public List<CollectableData> collectables = new List<CollectableData>();
        public int x = 3;
        public int y = 3;
        public int time;
        public int steps = 30;
        public double lightning = 1;
        public int backId;
        public int number = 1;
        public string name = "";

        public void sortCells() {
            var temp = new List<CellData>();
            var pos = 0;
            var posAdditional = cells.Count - 1;

            for (var i = 0; i < cells.Count; i++) {
                temp.Add(null);
            }

            foreach (var cell in cells) {
                if (cell.isSubtype(ItemSubtype.ITEM_RANDOM)) {
                    temp[posAdditional] = cell;
                    posAdditional--;
                } else {
                    temp[pos] = cell;
                    pos++;
                }
            }

            cells = temp;
        }
    }
}
