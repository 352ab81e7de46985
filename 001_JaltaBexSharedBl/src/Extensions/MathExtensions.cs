/*
 * Numeric helpers for tolerant float comparison, degree-minute-second conversion, percentages,
 * arithmetic progression sums, inclusive range checks and rounding to a multiple.
 */
using System;

namespace JaltaBex.Shared.Bl.Extensions
{
	public static class MathExtensions
	{
		public static bool QuiteEquals(this float val1, float val2)
		{
			return Math.Abs(val1 - val2) < .0000001;
		}

		public static double ConvertDegreesMinutesSecondsToDouble(double degrees, double minutes, double seconds)
		{
			return degrees + minutes / 60 + seconds / (60 * 60);
		}

		public static void ConvertDoubleToDegreesMinutesSeconds(double coordinates, out int degrees, out int minutes, out double seconds)
		{
			// Works in whole seconds. For example, 10.5125 gives 37845 seconds, which is 10
			// degrees, 30 minutes and 45 seconds. The sign stays on degrees only, because the
			// remainder is taken as an absolute value.
			var secondsAll = (int) Math.Round(coordinates * 3600);
			degrees = secondsAll / 3600;
			secondsAll = Math.Abs(secondsAll % 3600);
			minutes = secondsAll / 60;

			seconds = secondsAll % 60;
		}

		public static double PercentAt(this double value, double number)
		{
			// A zero divisor returns 0 instead of dividing.
			if (value == 0 || number == 0)
				return 0;

			return value / number * 100;
		}

		public static float PercentAt(this float value, float number)
		{
			if (value == 0 || number == 0)
				return 0;

			return value / number * 100;
		}

		public static double PercentAt(this int value, double number)
		{
			if (value == 0 || number == 0)
				return 0;

			return value / number * 100;
		}

		public static double Percentage(this double value, double percent)
		{
			if (percent == 0 || value == 0)
				return 0;

			return percent / 100 * value;
		}

		public static double Percentage(this int value, double percent)
		{
			if (percent == 0 || value == 0)
				return 0;

			return percent / 100 * value;
		}

		public static double Percentage(this float value, double percent)
		{
			if (percent == 0 || value == 0)
				return 0;

			return percent / 100 * value;
		}

		public static int Progression(this int value, int start = 1, double step = 1)
		{
			// Sum of the first value terms. For example, 4 terms with start 1 and step 1 give (2 +
			// 3) / 2 * 4 = 10, truncated to int.
			return (int)((2 * start + step * (value - 1)) / 2 * value);
		}

		public static bool Between<T>(this T value, T min, T max) where T : IComparable<T>
		{
			return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
		}

		public static int RoundOff(this int i, int number)
		{
			// For example, 17 with 5 gives 3.4, which rounds to 3, so 15. Math.Round rounds halves
			// to even, so 25 with 10 gives 2.5, which rounds to 2, so 20.
			return (int)Math.Round(i / (float)number) * number;
		}
	}
}
