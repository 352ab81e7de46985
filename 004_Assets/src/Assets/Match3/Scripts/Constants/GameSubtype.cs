/*
 * Gives names to the item subtype codes of the static data. Each GameSubtype wraps one ItemSubtype
 * value in INDEX. The private constructor leaves these fields as the only instances, so a
 * reference comparison between them is an identity check. Direction and ItemType give the board
 * logic named constants for one static-data direction and one static-data kind.
 */
using Assets.Match3.Scripts.StaticData;

namespace Assets.Match3.Scripts.Constants
{
    /// <summary>
    /// A kind of board object by what it does; its INDEX is the subtype code of the static data.
    /// </summary>
    public class GameSubtype
    {
        /// <summary>
        /// Some field names differ from the ItemSubtype they carry: CRACK is ACTOR_PROTECT,
        /// FIXEDDOWN is ACTOR_WALL, LAYER is ACTOR_ALLOW_COLLECTABLE, BASIC is ITEM_JOIN, ICE is
        /// ITEM_MOVE and STATIC is ITEM_NOT_ANIMATED. When mapping, go by the constant passed in,
        /// not by the field's name.
        /// </summary>
        public static readonly GameSubtype NONE = new GameSubtype(ItemSubtype.CELL_NONE);
        public static readonly GameSubtype TRANSPORT = new GameSubtype(ItemSubtype.CELL_TRANSPORT);
        public static readonly GameSubtype FINISHER = new GameSubtype(ItemSubtype.CELL_FINISHER);
        public static readonly GameSubtype BACKGROUND = new GameSubtype(ItemSubtype.CELL_BACKGROUND);
        public static readonly GameSubtype CRACK = new GameSubtype(ItemSubtype.ACTOR_PROTECT);
        public static readonly GameSubtype TELEPORT = new GameSubtype(ItemSubtype.ACTOR_TELEPORT);
        public static readonly GameSubtype COLLECTOR = new GameSubtype(ItemSubtype.ACTOR_COLLECTOR);
        public static readonly GameSubtype FIXEDDOWN = new GameSubtype(ItemSubtype.ACTOR_WALL);
        public static readonly GameSubtype SPAWN = new GameSubtype(ItemSubtype.ACTOR_SPAWN);
        public static readonly GameSubtype TELEPORTIN = new GameSubtype(ItemSubtype.ACTOR_TELEPORT_IN);
        public static readonly GameSubtype LAYER = new GameSubtype(ItemSubtype.ACTOR_ALLOW_COLLECTABLE);
        public static readonly GameSubtype BASIC = new GameSubtype(ItemSubtype.ITEM_JOIN);
        public static readonly GameSubtype CRACKED = new GameSubtype(ItemSubtype.ITEM_BREAKE);
        public static readonly GameSubtype EXPLOSIVE = new GameSubtype(ItemSubtype.ITEM_EXPLOSIVE);
        public static readonly GameSubtype EMITTER = new GameSubtype(ItemSubtype.ITEM_EMITTER);
        public static readonly GameSubtype DESTROYER = new GameSubtype(ItemSubtype.ITEM_DESTROYER);
        public static readonly GameSubtype UNDESTRUCTED = new GameSubtype(ItemSubtype.ITEM_UNDESTRUCTIBLE);
        public static readonly GameSubtype ICE = new GameSubtype(ItemSubtype.ITEM_MOVE);
        public static readonly GameSubtype FIXED = new GameSubtype(ItemSubtype.ITEM_FIXED);
        public static readonly GameSubtype TRANSPARENT = new GameSubtype(ItemSubtype.ITEM_TRANSPARENT);
        public static readonly GameSubtype CONTAINER = new GameSubtype(ItemSubtype.ITEM_CONTAINER);
        public static readonly GameSubtype REFRESH = new GameSubtype(ItemSubtype.ITEM_REFRESH);
        public static readonly GameSubtype DESTROYABLE = new GameSubtype(ItemSubtype.ITEM_DESTROEBLE);
        public static readonly GameSubtype COLLECTABLE = new GameSubtype(ItemSubtype.ITEM_COLLECTABLE);
        public static readonly GameSubtype REGENERATE = new GameSubtype(ItemSubtype.ITEM_REGENERATE);
        public static readonly GameSubtype UNTOUCHABLE = new GameSubtype(ItemSubtype.ITEM_UNTOUCHABLE);
        public static readonly GameSubtype FINISHER_ITEM = new GameSubtype(ItemSubtype.ITEM_FINISHER);
        public static readonly GameSubtype TRANSPORT_ITEM = new GameSubtype(ItemSubtype.ITEM_TRANSPORT);
        public static readonly GameSubtype STATIC = new GameSubtype(ItemSubtype.ITEM_NOT_ANIMATED);

        /// <summary>
        /// This is the only state. A subtype code read from the static data is matched through it.
        /// </summary>
        public readonly int INDEX;

        /// <summary>
        /// Being private, the constructor means only the 29 fields above exist, and no subtype can
        /// be added from outside.
        /// </summary>
        private GameSubtype(int index)
        {
            INDEX = index;
        }
    }

    /// <summary>
    /// Directions of the static data that the logic names.
    /// </summary>
    public static class Direction
    {
        /// <summary>
        /// As a const, the value is copied into each caller at compile time, so a change to
        /// DirectionType.BOTTOM takes effect only when those callers are rebuilt.
        /// </summary>
        public const int DOWN = DirectionType.BOTTOM;
    }

    /// <summary>
    /// Kinds of the static data that the logic names: only items go on the field.
    /// </summary>
    public static class ItemType
    {
        /// <summary>
        /// Like Direction.DOWN, this value is fixed into callers when they are compiled.
        /// </summary>
        public const int ADD_TO_FIELD = ObjectType.ITEM;
    }
}
