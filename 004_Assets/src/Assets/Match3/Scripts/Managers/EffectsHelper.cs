/*
 * Registers itself in Catalogue on Awake so gameplay code can reach it. Its invoke methods turn
 * event counts into popups through Transition.popup, and getEffect maps effect types to the trail
 * and explosion objects assigned on the component's public fields.
 */
using Assets.Match3.Scripts.Utilities;
using Assets.Match3.Scripts.StaticData;
using Assets.Match3.Scripts.ValueObjects;
using Math3Bridge.Utilities;
using Assets.Match3.Scripts.Constants;

namespace Assets.Match3.Scripts.Managers
{
    public class EffectsHelper : UnityEngine.MonoBehaviour
    {
        public const int COIN = 0;
        public const int STEPS_TO_BOMP = 1;
        public const int MOVE_TO_TARGET = 2;
        public const int BOMB_TO_SUN = 3;

        public DisplayObject coinTrail;
        public DisplayObject stepsToBombTrail;
        public DisplayObject moveToTargetTrail;
        public DisplayObject bombToSunTrail;
        public DisplayObject removedByBomb;
        public DisplayObject swapRight;
        public DisplayObject swapBottom;
        public DisplayObject swapLeft;
        public DisplayObject swapTop;
        public DisplayObject destroyerTrail;
        public DisplayObject destroyerTrailEnd;

        /// <summary>
        /// A plain assignment, so if several instances wake, the last one stays registered.
        /// </summary>
        public void Awake()
        {
            Catalogue.effectsHelper = this;
        }

        public void invokeReshuffleEvent()
        {
            this.showPopup(EffectType.POPUP_RESHUFFLE);
        }

        /// <summary>
        /// Only totals of 3, 4 and 5 show a popup; every other amount shows nothing.
        /// </summary>
        public void invokeMatchesTotalEvent(int amount)
        {
            switch (amount)
            {
                case 3:
                    this.showPopup(EffectType.POPUP_THREE_MATCHES_STACK);
                    return;
                case 4:
                    this.showPopup(EffectType.POPUP_FOUR_MATCHES_STACK);
                    return;
                case 5:
                    this.showPopup(EffectType.POPUP_FIVE_MATCHES_STACK);
                    return;
                default:
                    return;
            }
        }

        public void invokeMatchesEvent(int amount, Point position)
        {
        }

        public void invokeTwoSunsEvent(Point position)
        {
            // The popup type is initialised with the event's position before it is shown.
            this.showPopup(EffectType.POPUP_TWO_SUNS_STACK.init(null, null, position));
        }

        /// <summary>
        /// Only size 7 produces a popup.
        /// </summary>
        public void invokeBombCreationEvent(int size, Point position)
        {
            switch (size)
            {
                case 7:
                    this.showPopup(EffectType.POPUP_RED_BOMB.init(null, null, position));
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Shows the popup only for exactly 5, not for larger amounts.
        /// </summary>
        public void invokeBombExplosionEvent(int amount)
        {
            if (amount == 5)
            {
                this.showPopup(EffectType.POPUP_BOMB_STACK);
            }
        }

        /// <summary>
        /// Shows the popup only for exactly 11.
        /// </summary>
        public void invokeCompleteTargetsEvent(int amount)
        {
            if (amount == 11)
            {
                this.showPopup(EffectType.POPUP_MANY_TARGETS_STACK);
            }
        }

        /// <summary>
        /// Amounts above 20 share the label "20Plus", amounts from 2 to 20 show the number, and 1
        /// or less shows nothing. For example, 25 gives "20Plus" and 7 gives "7".
        /// </summary>
        public void invokeBombsComboEvent(int amount, Point position)
        {
            if (amount > 20)
            {
                this.showPopup(EffectType.POPUP_BOMB_COMBO.init(null, "20Plus", position));
            }
            else if (amount > 1)
            {
                this.showPopup(EffectType.POPUP_BOMB_COMBO.init(null, amount.ToString(), position));
            }
        }

        private void showPopup(EffectType type)
        {
            Transition.popup(type);
        }

        /// <summary>
        /// Matches on name rather than on reference, so any EffectType with the same name selects
        /// the same object. The BLOW angles go clockwise from the top (0 top, 90 right, 180 bottom,
        /// 270 left), and any unmapped type returns null.
        /// </summary>
        public DisplayObject getEffect(EffectType type)
        {
            DisplayObject effect = null;
            if (type.name == EffectType.MOVE_TO_COINS.name)
            {
                effect = this.coinTrail;
            }
            else if (type.name == EffectType.MOVE_TO_TARGET.name)
            {
                effect = this.moveToTargetTrail;
            }
            else if (type.name == EffectType.BOMB_EXPLOSION.name)
            {
                effect = this.removedByBomb;
            }
            else if (type.name == EffectType.BOMB_TO_SUN_TRAIL.name)
            {
                effect = this.bombToSunTrail;
            }
            else if (type.name == EffectType.BLOW_0.name)
            {
                effect = this.swapTop;
            }
            else if (type.name == EffectType.BLOW_90.name)
            {
                effect = this.swapRight;
            }
            else if (type.name == EffectType.BLOW_180.name)
            {
                effect = this.swapBottom;
            }
            else if (type.name == EffectType.BLOW_270.name)
            {
                effect = this.swapLeft;
            }
            else if (type.name == EffectType.DESTROYER_EXPLOSION.name)
            {
                effect = this.destroyerTrail;
            }
            else if (type.name == EffectType.DESTROYER_EXPLOSION_END.name)
            {
                effect = this.destroyerTrailEnd;
            }
            return effect;
        }
    }
}
