/*
 * Random helpers built on one generator per thread. Each thread's generator is seeded from a
 * shared generator, which is read under a lock. On top of that come range draws, a uniform pick
 * from a sequence, a percent check, and weighted index picks from an integer line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaBex.Shared.Bl.Extensions
 {
	  public static class RandomExtension
	   {
        static Random _GlobalRng = new Random();

	       /// <summary>
	       /// ThreadStatic gives each thread its own field, starting as null on every thread.
	       /// </summary>
	       [ThreadStatic]
	       static Random _Rng;


	       public static Random Rng
	        {
	            get
	             {
	                if (_Rng == null)
	                 {
	                    int seed;
	                    // Random is not thread-safe, so reads of the shared seed source are
	                    // serialised.
	                    lock (_GlobalRng)
	                     {
	                        seed = _GlobalRng.Next();
	                     }
	                    _Rng = new Random(seed);
	                 }
	                return _Rng;
	             }
	         }

        public static double NextDouble(this Random r, double min, double max)
        {

	        // The result is in [min, max). For example, min 10 and max 20 with a raw draw of 0.25
	        // give 12.5.
	        return min + (r.NextDouble() * (max - min));
        }
	       public static double NextDouble(this Random r, double max)
	       {

	           return  r.NextDouble() * max;
	       }
        /// <summary>
        /// For Random values from range
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="r"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static T GetOne<T>(this Random r, IEnumerable<T> values)
        {
            var count = values.Count();
            // Draws from the calling thread's Rng rather than r. An empty sequence gives index 0,
            // so ElementAt throws.
            int randomOneNumber = Rng.Next(0, count);

            return values.ElementAt(randomOneNumber);
        }
        /// <summary>
        /// Checks whether a random roll hits the given chance
        /// </summary>
        /// <param name="r"></param>
        /// <param name="percent">Chance in percent</param>
        /// <returns></returns>
        public static bool CheckChanse(this Random r, double percent)
        {
            // The roll is in [0, 100). For example, percent 20 hits when the roll is at most 20.
            return (r.NextDouble(100)<= percent);
        }

        static int GetSumLineForRandom(int[] line)
        {
            if (line == null)
                throw new ArgumentNullException("line");

            // Null and empty lines throw, and any negative weight throws with its index.
            if (!line.Any())
                throw new ArgumentException("Empty line", "line");

            var sum = 0;

            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] < 0)
                    throw new ArgumentException(String.Format("Negative value passed on index [{0}], line=[{1}] ", i, string.Join(",", line.Select(x => x.ToString()).ToArray())), "line");

                sum += line[i];
            }

            return sum;
        }

        public static int GetRandomOneOfLineByPercent(this Random r, int[] line)
        {
            var sum = GetSumLineForRandom(line);

            if (sum != 100)
                throw new ArgumentException(string.Format("Sum of line should be a 100. Actual-{0}", sum));

            // Percent lines must sum to exactly 100 before the weighted pick runs. The pick uses
            // the thread's Rng, not r.
            return GetRandomOneOfLineByWeight(Rng, line);
        }

        public static int GetRandomOneOfLineByWeight(this Random r, int[] line)
        {
            var sum = GetSumLineForRandom(line);

            var count = 0;

            // For the line [20, 30, 50], the roll is 1..100: 1 to 20 gives 0, 21 to 50 gives 1,
            // and 51 to 100 gives 2. A zero weight is never chosen.
            int random = Rng.Next(1, sum+1);

            for (int i = 0; i < line.Length; i++)
            {
                count += line[i];

                if (count >= random)
                    return i;
            }

            // Reached only when every weight is zero: the roll is then 1, and the running count
            // never reaches it.
            throw new OperationCanceledException();

        }
	}
}
