using System;

namespace BribeVo
{
    public static class ListExtension
    {
        // Seeding from the current millisecond means only 1000 distinct sequences, and calls
        // within the same millisecond shuffle identically.
        public static void Shuffle<T>(this System.Collections.Generic.IList<T> list)
        {
            list.Shuffle(DateTime.Now.Millisecond);
        }

        /// <summary>Shuffles in the order the seed gives, so a stored seed repeats it.</summary>
        public static void Shuffle<T>(this System.Collections.Generic.IList<T> list, int seed)
        {
            var random = new Random(seed);
            var n = list.Count;
            // Fisher-Yates shuffle: each position n swaps with a random index from 0 to n. Lists
            // of zero or one item stay unchanged.
            while (n > 1)
            {
                n--;
                var k = random.Next(n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
