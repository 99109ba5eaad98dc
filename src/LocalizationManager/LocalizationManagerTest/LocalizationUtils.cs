/*
 * String helpers that split '~'-delimited text into keys and detect space-only strings.
 */
using System.Collections.Generic;

namespace Brarorix.Concept.Global.Localization
{
    public static class LocalizationUtils
    {
        /// <summary>
        /// Example: "~a~ ~b~" yields "a", " " and "b". The empty pieces at the ends and between
        /// adjacent '~' are dropped.
        /// </summary>
        public static void SpliTextOnKeys(this string text, List<string> listToFill, bool exceptWhiteSpaces)
        {
            foreach (var str in text.Split('~'))
            {
                if (string.IsNullOrEmpty(str))
                    continue;

                if (exceptWhiteSpaces && str.StringIsWhiteSpaces())
                    continue;

                listToFill.Add(str);
            }
        }

        public static bool StringIsWhiteSpaces(this string str)
        {
            // Trims only the space character, so tabs or newlines count as content.
            if (str.Trim(' ').Length == 0)
                return true;

            return false;
        }
    }
}
