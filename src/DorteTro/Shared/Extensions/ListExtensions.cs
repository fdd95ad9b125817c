/*
 * List helpers for wrap-around neighbours, integer ranges, in-place Fisher–Yates shuffling with
 * one shared Random, and bracketed formatting. Next and Previous find the entry's index, then let
 * NextIndex and PreviousIndex wrap it at the ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DorteTro.Shared.Extensions
{

    public static class ListExtensions
    {
        public static T Next<T>(this List<T> list, T entry)
        {
            // IndexOf gives the first match, so with duplicates the neighbour of the first copy is
            // returned; a missing entry gives -1, which NextIndex turns into 0.
            int index = list.IndexOf(entry);
            return list[NextIndex(list, index)];
        }

        public static T Previous<T>(this List<T> list, T entry)
        {
            // A missing entry gives -1, which PreviousIndex turns into -2, and indexing with that
            // throws.
            int index = list.IndexOf(entry);
            return list[PreviousIndex(list, index)];
        }

        public static int NextIndex(this IList list, int index)
        {
            // With Count 3, index 2 wraps to 0 and index 0 goes to 1.
            return (index == list.Count - 1) ? 0 : index + 1;
        }

        public static int PreviousIndex(this IList list, int index)
        {
            // With Count 3, index 0 wraps to 2.
            return (index == 0) ? list.Count - 1 : index - 1;
        }

        public static List<int> GetRange(int start, int exclusiveEnd)
        {
            List<int> range = new List<int>();
            // start >= exclusiveEnd gives an empty list; GetRange(2, 5) gives [2, 3, 4].
            for (int i = start; i < exclusiveEnd; i++)
            {
                range.Add(i);
            }
            return range;
        }

        public static List<int> GetRange(int exclusiveEnd)
        {
            return GetRange(0, exclusiveEnd);
        }

        static System.Random rng = new System.Random();

        public static void Shuffle(this IList list)
        {
            int n = list.Count;
            // Each pass swaps slot n with a random k in [0, n], so every permutation is equally
            // likely as far as the generator allows.
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                object value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        // Shuffles a list in place; as the closest match for a List<T> it wins over
        // System.Linq's Shuffle<T>, which returns a shuffled copy.
        public static void Shuffle<T>(this List<T> list)
        {
            Shuffle((IList)list);
        }

        public static string ToFormattedString(this IList list)
        {
            string separator = string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            foreach (var entry in list)
            {
                // The separator is empty only for the first entry, so [1, 2, 3] has no leading
                // comma; an empty list gives "[]".
                sb.Append(string.Format("{0}{1}", separator, entry));
                separator = ", ";
            }
            sb.Append("]");

            return sb.ToString();
        }
    }

}
