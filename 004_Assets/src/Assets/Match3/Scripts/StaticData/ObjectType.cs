/*
 * Integer codes 1 to 5 for the kind of a board object.
 */
using Math3Bridge.Cells;

namespace Assets.Match3.Scripts.StaticData
{
    class ObjectType
    {
        public const int ITEM = 1;
        public const int ACTOR = 2;
        public const int CELL = 3;
        public const int SHOVEL = 4;
        public const int COLLECTABLE = 5;
    }
}
