/*
 * Orders Field objects by their ToString text, comparing character codes one position at a time,
 * so that a string which is a prefix of another sorts first.
 */
using System.Collections.Generic;

namespace FindObject
{
    class Comparer : IComparer<Field>
    {
        public int Compare(Field first, Field second)
        {
            return Compare(first.ToString(), second.ToString());
        }

        private int Compare(string s1, string s2)
        {
            int index = 0;
            while (index < s1.Length && index < s2.Length && s1[index] == s2[index])
            {
                index++;
            }
            // Past the common prefix: "ab" against "abc" stops at index 2, which equals s1.Length,
            // so the result is -1. Otherwise the first differing character decides.
            if (index == s1.Length && index == s2.Length) return 0;
            if (index == s1.Length) return -1;
            if (index == s2.Length) return 1;
            char c1 = s1[index];
            char c2 = s2[index];
            if (c1 < c2) return -1;
            return 1;
        }
    }
}
