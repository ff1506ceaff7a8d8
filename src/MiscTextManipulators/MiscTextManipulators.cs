/*
 * Finds matching closing characters and splits text, treating bracket groups and quoted strings as
 * single units. FindNext does the matching, and SmartSplit uses it to skip groups while searching
 * for the separator; a missing closer raises CorrespondingCharNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static PABCSystem.PABCSystem;

namespace MiscTextManipulators
{
    public static class MiscTextManipulators
    {
        /// <summary>
        /// Searches i1..i2 inclusive for ch, jumping over quoted strings and, unless ch is a quote,
        /// over bracket groups. ch is tested before those cases, so a search for a quote stops at
        /// the next quote. For (a(b)) searched from index 1, the inner group is skipped to index 4
        /// and index 5 is returned.
        /// </summary>
        public static int FindNext(string self, int i1, int i2, char ch)
        {
            int start = i1;
            while (i1 <= i2)
            {
                if (self[i1] == ch)
                    return i1;
                switch (self[i1])
                {
                    case '\"':
                        i1 = FindNext(self, i1 + 1, i2, '\"');
                        break;
                    case '(' when ch != '\"':
                        // Nested '(' inside the group recurse the same way, so nesting is matched;
                        // inside quotes a bracket is plain text.
                        i1 = FindNext(self, i1 + 1, i2, ')');
                        break;
                    default:
                        break;
                }
                i1++;
            }
            throw new CorrespondingCharNotFoundException(self, ch, start, i2);
        }

        /// <summary>
        /// Splits at separators found outside brackets and quotes into at most c pieces. The
        /// default -1 becomes -2 after the decrement and never equals the count, so it means no
        /// limit. Adjacent separators give empty pieces: a  b split on one space yields a, an empty
        /// string and b.
        /// </summary>
        public static string[] SmartSplit(string self, string str = " ", int c = -1)
        {
            if (self == "" || c == 0)
                return new string[1]
                {
                    ""
                };

            if (c == 1)
                return new string[1]
                {
                    self
                };
            c--;
            var inds = new List<int>();

            {
                for (int i = 0; i + str.Length <= self.Length; i++)
                {
                    if (PABCSystem.PABCSystem.Range(0, str.Length - 1).All((k)=> self[i + k] == str[k]))
                    {
                        inds.Add(i);
                        if (inds.Count == c)
                            break;
                    }
                    else if (self[i] == '(')
                        i = FindNext(self, i + 1, self.Length - 1, ')');
                    else if (self[i] == '"')
                        i = FindNext(self, i + 1, self.Length - 1, '"');
                }
            }
            if (inds.Count == 0)
                return new string[1]
                {
                    self
                };
            var a = new string[inds.Count + 1];
            a[0] = self.Remove(inds[0]);
            a[a.Length - 1] = self.Substring(inds[inds.Count - 1] + str.Length);

            {
                for (int i = 0; i <= inds.Count - 2; i++)
                {
                    a[i + 1] = self.Substring(inds[i] + str.Length, inds[i + 1] - inds[i] - str.Length);
                }
            }
            return a;
        }
    }
    /// <summary>
    /// The message names the character, the whole text and the fragment that was searched.
    /// </summary>
    public sealed class CorrespondingCharNotFoundException : Exception
    {
        
        
        internal CorrespondingCharNotFoundException(string text, char ch, int i1, int i2): base(string.Format("Соответствующий знак \"{0}\" не найден в строке \"{1}\", в фрагменте \"{2}\"",ch,text,text.Substring(i1,i2 - i1 + 1))){  }
    }
}
