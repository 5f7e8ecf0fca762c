using System;

namespace BribeVo
{
    public static class ListExtension
    {
        public static void Shuffle<T>(this System.Collections.Generic.IList<T> list)
        {
            // Seeding from the current millisecond means only 1000 distinct sequences, and calls
            // within the same millisecond shuffle identically.
            var random = new Random(DateTime.Now.Millisecond);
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
