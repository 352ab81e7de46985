/*
 * Adds and drains fullness on the meter. Time drains each stage at its own rate, so crossing the
 * full width of any stage takes the hungry cooldown in seconds. When the elapsed time outlasts
 * what remains above the current stage's minimum, the leftover seconds recurse into the stage the
 * value has reached.
 */
using System;

namespace JaltaBex.Shared.Bl.Characters
{
    public class Metabolism
    {
        private readonly int _hungryCooldown;
        private readonly Fullnessmeter _fullnessmeter;
        public Metabolism(int hungryCooldown, Fullnessmeter fullnessmeter)
        {
            _hungryCooldown = hungryCooldown;
            _fullnessmeter = fullnessmeter;
        }

        /// <summary>
        ///  Шкала сытости
        /// </summary>
        public Fullnessmeter Fullnessmeter
        {
            get
            {
                return _fullnessmeter;
            }
        }

        /// <summary>
        ///  Насытить. 
        /// </summary>
        public void Feed(int value)
        {
            // Goes through the Fullness setter, so clamping, the stage update and full-flag events
            // all apply.
            _fullnessmeter.Fullness += value;
        }



        /// <param name="seconds">Секунд прошло</param>
        public void TimeSpend(double seconds)
        {
            if (seconds < 0)
            {
                throw new ArgumentException(string.Format("Количество секунд должно быть болльше 0. Передано {0}", seconds));
            }

            // Draining stops once fullness is at or below zero.
            if(_fullnessmeter.Fullness <= 0)
                return ;

            //Столько пунктов сытости меняется за единицу времени.
            var fullnessForSecond = (_fullnessmeter.Stage.Max - _fullnessmeter.Stage.Min) / _hungryCooldown;

            //мы не тратим сытость, если сытость меньше чем минимум текущей фазы
            var fullness = _fullnessmeter.Fullness - _fullnessmeter.Stage.Min;

            //Сколько пунктов сытости слезет за указанное время.
            var wasted = seconds*fullnessForSecond;

            // Take green 70..100, yellow 30..70 and a cooldown of 300, so green drains at 0.1 per
            // second. At fullness 80 with 200 seconds, 20 points would be wasted but only 10
            // remain above 70. So 10 points drain in 100 seconds, and 70 now maps to yellow.
            // Yellow drains at 40/300 per second, so the remaining 100 seconds take about 13.3
            // more, leaving about 56.7.
            if (wasted > fullness)
            {
                var time = fullness/fullnessForSecond;
                _fullnessmeter.Fullness -= fullness;
                var newTime = seconds - time;

                TimeSpend(newTime);
            }
            else
            {
                _fullnessmeter.Fullness -= wasted;
            }
        }
    }
}
