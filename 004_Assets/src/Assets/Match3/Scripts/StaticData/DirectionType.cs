/*
 * Integer direction codes: 0 for none, 1 to 4 for top, right, bottom and left in clockwise order,
 * and 10 to 13 for the diagonals.
 */
using Math3Bridge.Utilities;
using Assets.Match3.Scripts.Core;

namespace Assets.Match3.Scripts.StaticData
{
    class DirectionType
    {
        public const int NONE = 0;
        public const int TOP = 1;
        public const int RIGHT = 2;
        public const int BOTTOM = 3;
        public const int LEFT = 4;
        public const int TOP_RIGHT = 10;
        public const int TOP_LEFT = 11;
        public const int BOTTOM_RIGHT = 12;
        public const int BOTTOM_LEFT = 13;
    }
}
