/*
 * Plain mutable holders for character arrays and boolean switches; nothing here fills, sizes or
 * checks them.
 */
using System;

namespace Tool.Models
{
    internal class CharacterSet
    {
        /// <summary>
        /// Every array starts null until assigned, so readers must check before indexing.
        /// </summary>
        public char[] Chars { get; set; }
        public char[] Keys { get; set; }
        public char[] LeftChars { get; set; }
        public char[] LeftCharsExtended { get; set; }
        public char[] RightChars { get; set; }

        public char[] RightCharsExtended { get; set; }

        public char[] RightCharsAlt { get; set; }

        public char[] FirstAlphabet { get; set; }

        public char[] SecondAlphabet { get; set; }

        public char[] ThirdAlphabet { get; set; }

        public bool UseGroups { get; set; }

        public bool UseDuplicates { get; set; }
    }


    /// <summary>
    /// ToggleFlags repeats the UseGroups and UseDuplicates switches of CharacterSet, but the two
    /// classes are separate and nothing copies values between them.
    /// </summary>
    internal class ToggleFlags
    {
        public bool UseGroups { get; set; }

        public bool UseDuplicates { get; set; }
    }
    internal class StartState
    {
        /// <summary>
        /// Start begins false and Type begins at 0 on a new instance.
        /// </summary>
        public bool Start { get; set; }


        public int Type { get; set; }
    }
}
