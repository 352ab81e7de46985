/*
 * Names each board effect and tags it with an integer INDEX, which either reuses a CrackType code
 * or is a plain number of its own. The static fields act as templates: init makes a copy that
 * carries the item, variant and place, while the template keeps nulls. addEffect asks
 * Catalogue.effectsHelper for the effect's prefab and instantiates it under a target. playSound
 * builds its path from the name, so a copy sounds the same as its template.
 */
using Assets.Match3.Scripts.Utilities;
using Math3Bridge.DataManagers;
using Math3Bridge.Utilities;
using UnityEngine;

namespace Assets.Match3.Scripts.Constants
{
    /// <summary>
    /// An effect of the board: its name, and its index, which for the animations of a removed piece
    /// is the matching CrackType code. init gives a copy that carries the item, variant and place
    /// it plays for.
    /// </summary>
    public class EffectType
    {
        /// <summary>
        /// Several effects share a CrackType code: APPEAR with BOMB_EXPLOSION, APPEAREANCE with
        /// MOVE_TO_TARGET, DISAPPEAR with POP_COIN, LIGHT_RAY with DESTROYER_EXPLOSION, and RAINBOW
        /// with DESTROY_ALL. INDEX therefore does not single out an effect, but name does, since no
        /// two names here are the same.
        /// </summary>
        public static readonly EffectType ANIMALIZE = new EffectType("ANIMALIZE", CrackType.COLLECT_LINE);
        public static readonly EffectType APPEAR = new EffectType("APPEAR", CrackType.BOMB_EXPLOSION);
        public static readonly EffectType APPEAREANCE = new EffectType("APPEAREANCE", CrackType.MOVE_TO_TARGET);
        /// <summary>
        /// The plain numbers run from 9 to 37, one per effect, in the alphabetical order of the
        /// names.
        /// </summary>
        public static readonly EffectType BLOW_0 = new EffectType("BLOW_0", 9);
        public static readonly EffectType BLOW_180 = new EffectType("BLOW_180", 10);
        public static readonly EffectType BLOW_270 = new EffectType("BLOW_270", 11);
        public static readonly EffectType BLOW_90 = new EffectType("BLOW_90", 12);
        public static readonly EffectType BOMB_EXPLOSION = new EffectType("BOMB_EXPLOSION", CrackType.BOMB_EXPLOSION);
        public static readonly EffectType BOMB_TO_SUN_TRAIL = new EffectType("BOMB_TO_SUN_TRAIL", 13);
        public static readonly EffectType BOUNCE = new EffectType("BOUNCE", 14);
        public static readonly EffectType CLICK = new EffectType("CLICK", 15);
        public static readonly EffectType CRACK = new EffectType("CRACK", CrackType.CRACK);
        public static readonly EffectType DESTROYER_EXPLOSION = new EffectType("DESTROYER_EXPLOSION", CrackType.DESTROYER_EXPLOSION);
        public static readonly EffectType DESTROYER_EXPLOSION_END = new EffectType("DESTROYER_EXPLOSION_END", 16);
        public static readonly EffectType DESTROY_ALL = new EffectType("DESTROY_ALL", CrackType.DESTROY_ALL);
        public static readonly EffectType DISAPPEAR = new EffectType("DISAPPEAR", CrackType.POP_COIN);
        public static readonly EffectType END_LEVEL = new EffectType("END_LEVEL", 17);
        public static readonly EffectType EXPLODE = new EffectType("EXPLODE", CrackType.EXPLODE);
        public static readonly EffectType FLASH = new EffectType("FLASH", 18);
        public static readonly EffectType JOIN_HORIZONTAL = new EffectType("JOIN_HORIZONTAL", 19);
        public static readonly EffectType JOIN_VERTICAL = new EffectType("JOIN_VERTICAL", 20);
        public static readonly EffectType LIGHT_RAY = new EffectType("LIGHT_RAY", CrackType.DESTROYER_EXPLOSION);
        public static readonly EffectType MATCH_1 = new EffectType("MATCH_1", 21);
        public static readonly EffectType MIX = new EffectType("MIX", 22);
        public static readonly EffectType MOVE_TO_COINS = new EffectType("MOVE_TO_COINS", 23);
        public static readonly EffectType MOVE_TO_FIELD = new EffectType("MOVE_TO_FIELD", 24);
        public static readonly EffectType MOVE_TO_SUN = new EffectType("MOVE_TO_SUN", 25);
        public static readonly EffectType MOVE_TO_TARGET = new EffectType("MOVE_TO_TARGET", CrackType.MOVE_TO_TARGET);
        public static readonly EffectType POPUP_BOMB_COMBO = new EffectType("POPUP_BOMB_COMBO", 26);
        public static readonly EffectType POPUP_BOMB_STACK = new EffectType("POPUP_BOMB_STACK", 27);
        public static readonly EffectType POPUP_FIVE_MATCHES_STACK = new EffectType("POPUP_FIVE_MATCHES_STACK", 28);
        public static readonly EffectType POPUP_FOUR_MATCHES_STACK = new EffectType("POPUP_FOUR_MATCHES_STACK", 29);
        public static readonly EffectType POPUP_MANY_TARGETS_STACK = new EffectType("POPUP_MANY_TARGETS_STACK", 30);
        public static readonly EffectType POPUP_RED_BOMB = new EffectType("POPUP_RED_BOMB", 31);
        public static readonly EffectType POPUP_RESHUFFLE = new EffectType("POPUP_RESHUFFLE", 32);
        public static readonly EffectType POPUP_THREE_MATCHES_STACK = new EffectType("POPUP_THREE_MATCHES_STACK", 33);
        public static readonly EffectType POPUP_TWO_SUNS_STACK = new EffectType("POPUP_TWO_SUNS_STACK", 34);
        public static readonly EffectType POP_COIN = new EffectType("POP_COIN", CrackType.POP_COIN);
        public static readonly EffectType RAINBOW = new EffectType("RAINBOW", CrackType.DESTROY_ALL);
        public static readonly EffectType REMOVE = new EffectType("REMOVE", 35);
        public static readonly EffectType SHAKE = new EffectType("SHAKE", 36);
        public static readonly EffectType TIMER_TICK = new EffectType("TIMER_TICK", 37);

        /// <summary>
        /// The name is copied by init and builds the sound path in playSound.
        /// </summary>
        public readonly string name;
        public readonly int INDEX;
        /// <summary>
        /// These are null on every static template and are set only through init, since the setters
        /// are private.
        /// </summary>
        public GameItemData data { get; private set; }
        public string variant { get; private set; }
        public Point position { get; private set; }

        /// <summary>
        /// The constructor is private, so the only effects are these templates and the copies init
        /// makes of them.
        /// </summary>
        private EffectType(string name, int index)
        {
            this.name = name;
            INDEX = index;
        }

        /// <summary>
        /// Each call returns a new object and leaves the template untouched. For example,
        /// CRACK.init(item) gives an effect named "CRACK" with CRACK's INDEX and that item, while
        /// CRACK.data stays null. No equality is overridden, so the copy is not == CRACK; compare
        /// by name or INDEX instead. Any argument left out becomes null, even when init is called
        /// on a copy.
        /// </summary>
        public EffectType init(GameItemData data = null, string variant = null, Point position = null)
        {
            return new EffectType(name, INDEX) { data = data, variant = variant, position = position };
        }

        /// <summary>
        /// The effect's own object, placed on the target, or null when the effect has none.
        /// </summary>
        public DisplayObject addEffect(DisplayObject target)
        {
            // When there is no helper, or the helper has no prefab for this effect, the method
            // returns null rather than throwing.
            var prefab = Catalogue.effectsHelper != null ? Catalogue.effectsHelper.getEffect(this) : null;
            // The instance becomes a child of the target and keeps the prefab's local offset,
            // because worldPositionStays is false. The target must not be null once a prefab is
            // found.
            return prefab == null ? null : Object.Instantiate(prefab, target.transform, false);
        }

        public void playSound()
        {
            // For example, EXPLODE plays "Match3/EXPLODE".
            SoundManager.PlaySound("Match3/" + name);
        }
    }
}
