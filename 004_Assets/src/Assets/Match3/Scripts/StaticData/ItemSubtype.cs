/*
 * Integer subtype codes for level objects, grouped by range: cells 0 to 6, actors 12 to 19, items
 * 21 to 44, then one free actor code and one animation code. The names at the end either repeat
 * item codes under other names or add codes 45 to 48 of their own.
 */
using UnityEngine;

namespace Assets.Match3.Scripts.StaticData
{
    class ItemSubtype
    {
        //cell
        public const int DISABLE = 0;
        public const int CELL_NONE = 1;
        public const int CELL_ACTIVE = 2;
        public const int CELL_TRANSPORT = 3;
        public const int CELL_CONDUCTOR = 4;
        public const int CELL_FINISHER = 5;
        public const int CELL_BACKGROUND = 6;
        //actor
        public const int ACTOR_PROTECT = 12;
        /// <summary>
        /// Codes 17 and 20 are skipped, so no constant in this class has those values.
        /// </summary>
        public const int ACTOR_TELEPORT = 13;
        public const int ACTOR_COLLECTOR = 14;
        public const int ACTOR_WALL = 15;
        public const int ACTOR_SPAWN = 16;
        public const int ACTOR_TELEPORT_IN = 18;
        public const int ACTOR_ALLOW_COLLECTABLE = 19;
        //item
        public const int ITEM_JOIN = 21;
        public const int ITEM_BREAKE = 22;
        public const int ITEM_EXPLOSIVE = 23;
        public const int ITEM_EMITTER = 24;
        public const int ITEM_DESTROYER = 25;
        public const int ITEM_WALL = 26;
        public const int ITEM_UNDESTRUCTIBLE = 27;
        public const int ITEM_MOVE = 28;
        public const int ITEM_FIXED = 29;
        public const int ITEM_TRANSPARENT = 30;       
        public const int ITEM_CONTAINER = 31;
        public const int ITEM_RANDOM = 32;
        public const int ITEM_REFRESH = 33;
        public const int ITEM_DESTROEBLE = 34;
        public const int ITEM_COLLECTABLE = 35;
        public const int ITEM_REGENERATE = 36;
        public const int ITEM_ABSOLUTE = 37;
        public const int ITEM_UNTOUCHABLE = 38;
        public const int ITEM_STEPS_ADD = 39;
        public const int ITEM_TIME_ADD = 40;
        public const int ITEM_FINISHER = 41;
        public const int ITEM_TRANSPORT = 42;
        public const int ITEM_COINS_ADD = 43;
        public const int ITEM_AUTO_EXPANTION = 44;
        //free actor
        public const int COLLECTABLE_FREE_ACTOR = 50;
        //animation
        public const int ITEM_NOT_ANIMATED = 60;

        // The names that the level logic reads: codes above, or group and kind codes of their own.
        public const int GROUND = ITEM_JOIN;
        /// <summary>
        /// An alias and its item code are equal constants, so they can't both be case labels in one
        /// switch.
        /// </summary>
        public const int STEP = ITEM_STEPS_ADD;
        public const int TIMER = ITEM_TIME_ADD;
        public const int FINISHER = ITEM_FINISHER;
        public const int COIN = ITEM_COINS_ADD;
        public const int EXPANDER = ITEM_AUTO_EXPANTION;
        /// <summary>
        /// Codes 45 to 48 lie between the item codes and 50, so they match none of the codes above.
        /// </summary>
        public const int TARGET = 45;
        public const int FORCE = 46;
        public const int BOMB = 47;
        public const int PROMO_BOMB = 48;
    }
}
