using System;
using System.Collections.Generic;
using System.Globalization;

namespace SolneDex.Bubble.Data
{
    /// <summary>
    /// Reads the game's plain-text data under Resources/: a row is a line's words, and blank lines
    /// and lines starting with '#' are skipped. A word that does not read throws a FormatException.
    /// </summary>
    public static class DataText
    {
        public static IEnumerable<string[]> Rows(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && !words[0].StartsWith("#"))
                {
                    yield return words;
                }
            }
        }

        /// <summary>The row's words after its first, which must be exactly count.</summary>
        public static string[] Args(string[] row, int count)
        {
            if (row.Length != count + 1)
            {
                throw new FormatException("'" + row[0] + "' takes " + count + " value(s)");
            }
            return row[1..];
        }

        public static int Int(string word)
        {
            int value;
            if (!int.TryParse(word, NumberStyles.None, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException("'" + word + "' is not a number");
            }
            return value;
        }

        /// <summary>An enum value by its name; numbers and unknown names are refused.</summary>
        public static T Name<T>(string word) where T : struct, Enum
        {
            T value;
            if (char.IsDigit(word[0]) || !Enum.TryParse(word, out value) || !Enum.IsDefined(typeof(T), value))
            {
                throw new FormatException("'" + word + "' is not a " + typeof(T).Name);
            }
            return value;
        }
    }
}
