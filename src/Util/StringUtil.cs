/*
 * Static string helpers, most of them extension methods. They replace ranges in strings and
 * StringBuilders, pad strings on the right, and swap straight double quotes with the OPEN_QUOTE
 * and CLOSE_QUOTE characters and back. They also build and split a bracketed list format that can
 * nest, and compute a 64-bit hash. ToXmlEmbeddable and FromXmlEmbeddable form an encode and decode
 * pair, as do MergeFromList and SplitIntoList.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;

namespace Util
{
    public static class StringUtil
    {
        public static readonly char OPEN_QUOTE = '«'; // is actually 171, but Canela Text doesn't have it
        public static readonly char CLOSE_QUOTE = '»'; // is actually 187 but Canela Text doesn't have it
        public static readonly char LIST_ITEM_START = '⌠'; // is actual 8992
        public static readonly char LIST_ITEM_END = '⌡'; // is actually 8993
        /// <summary>
        /// Scratch buffer shared by every BufferWithChar call and cleared at the start of each one.
        /// </summary>
        private static StringBuilder Builder_ = new StringBuilder();

        #region TextMeshPro StringBuilder Range Helpers
        /// <summary>
        /// A handy helper function to replace an arbitrary range in a string with a new value.
        /// </summary>
        /// <param name="text">The existing text</param>
        /// <param name="textRange">Range in text that should be replaced</param> 
        /// <param name="replacement">The replacement text for the replaced characters</param> 
        /// <returns></returns>
        public static string ReplaceTextRange(this string text, RangeInt textRange, string replacement)
        {
            // RangeInt.end is start plus length, so replacing range (2, 3) in "abcdefg" with "X"
            // keeps "ab" and "fg" and gives "abXfg".
            return text.Substring(0, textRange.start) + replacement + text.Substring(textRange.end);
        }

        /// <summary>
        /// A handy helper function to modify an arbitrary range in a stringbuilder with a new value.
        /// </summary>
        /// <param name="text">The existing text</param>
        /// <param name="textRange">Range in text that should be replaced</param> 
        /// <param name="replacement">The replacement text for the replaced characters</param> 
        /// <returns></returns>
        public static void ReplaceTextRange(this StringBuilder text, RangeInt textRange, string replacement)
        {
            // Removing first and then inserting at the same start lets the replacement be longer
            // or shorter than the range.
            text.Remove(textRange.start, textRange.length);
            text.Insert(textRange.start, replacement);

        }
        #endregion

        /// <summary>
        /// Helper method that buffers a given string with a given char that are desired length big
        /// </summary>
        /// <param name="str"></param>
        /// <param name="desiredLength"></param>
        /// <param name="bufferChar"></param>
        /// <returns></returns>
        public static string BufferWithChar(this string str, int desiredLength, char bufferChar = ' ')
        {
            // If the string is shorter than the desired length, we need to buffer it with the bufferChar
            if (str.Length < desiredLength)
            {
                // Setup the necessary components to buffer our string
                Builder_.Clear();
                Builder_.EnsureCapacity(desiredLength);
                // Padding goes on the right. For example, "ab" with desiredLength 5 becomes "ab"
                // followed by three bufferChar characters.
                Builder_.Append(str);

                // Now buffer the strign as needed
                for (int i = str.Length; i < desiredLength; i++)
                {
                    Builder_.Append(bufferChar);
                }

                // Convert our stringbuilder back into a string and return it
                return Builder_.ToString();
            }
            // Otherwise we don't need to do anything becuase the string as passed in was equal to or greater than our min length
            else
            {
                return str;
            }
        }

        /// <summary>
        /// Replaces straight double quotes with OPEN_QUOTE and CLOSE_QUOTE in turn, starting with
        /// an opening one, so a"b"c"d becomes a«b»c«d. Every other character is left as it is.
        /// </summary>
        public static string ToXmlEmbeddable(this string aString)
        {
            // Start by assuming we are getting the opening quote
            bool expectingOpeningQuote = true;
            char[] asArray = aString.ToCharArray();
            int length = asArray.Length;
            for (int i = 0; i < length; i++)
            {
                // If we found a quote we need to replace it with a special character
                if (asArray[i] == '"')
                {
                    // If we are expecting an opening quote, we need to setup the open quote character
                    if (expectingOpeningQuote)
                    {
                        asArray[i] = OPEN_QUOTE;
                    }
                    // Otherwise we are expecting a closing quote
                    else
                    {
                        asArray[i] = CLOSE_QUOTE;
                    }
                    // Update expectingOpeningQuote since we handled whichever quote it was we were expecting
                    expectingOpeningQuote = !expectingOpeningQuote;
                }
            }
            return new string(asArray);
        }

        public static string FromXmlEmbeddable(this string aString)
        {
            // Only the outermost OPEN_QUOTE and CLOSE_QUOTE pair turns back into straight quotes,
            // so «a «b» c» becomes "a «b» c". A CLOSE_QUOTE with no matching opener pushes the
            // count below zero and is left unchanged.
            int numNestings = 0;
            char[] asArray = aString.ToCharArray();
            int length = asArray.Length;
            for (int i = 0; i < length; i++)
            {
                // If we find a open quotes, we need to check to see if they represent a user quote, or part of the xml. Use nesting
                if (asArray[i] == StringUtil.OPEN_QUOTE)
                {
                    // Some thought about using a stack here, but this is faster and equivalent
                    if (numNestings == 0)
                    {
                        asArray[i] = '"';
                    }
                    numNestings++;
                }
                // If we find a closed quote we need to check to see if they represent a user quote, or part of the xml. Use nesting
                else if (asArray[i] == StringUtil.CLOSE_QUOTE)
                {
                    numNestings--;
                    if (numNestings == 0)
                    {
                        asArray[i] = '"';
                    }

                    // Some thought about corrupted data here in the file, but letting that remain is the expected behavior. Just don't corrupt your data
                }
            }
            return new string(asArray);
        }

        /// <summary>
        /// Each top-level item runs from just after its LIST_ITEM_START to its matching
        /// LIST_ITEM_END, and nested items stay in their parent's text. For example, ⌠a⌡⌠b⌠c⌡⌡
        /// splits into "a" and "b⌠c⌡": the first item ends at index 2, so index becomes 4, just
        /// past the next LIST_ITEM_START. An empty string gives an empty list.
        /// </summary>
        public static List<string> SplitIntoList(this string aListFormattedString)
        {
            List<string> fields = new List<string>();
            int numNestings = 0;
            int length = aListFormattedString.Length;
            int index = 1; // Start at index 1 as we know LIST_ITEM_START is the first character in our string
            for (int i = 0; i < length; i++)
            {
                // Each time we find a list item start, we need to note that the list has nestings
                char c = aListFormattedString[i];
                if (c == StringUtil.LIST_ITEM_START)
                {
                    numNestings++;
                }
                // Each time we find a list item end, we need to note that a nesting has closed
                else if (c == StringUtil.LIST_ITEM_END)
                {
                    numNestings--;
                    // If we've reached the end of a top level item, then we can add our field
                    if (numNestings == 0)
                    {
                        // Add the last field
                        string field = aListFormattedString.Substring(index, i - index);
                        fields.Add(field);
                        index = i + 2; // We increment by 2 here so we skip forward past the comma and space that we know should come next
                    }
                }
            }

            // Return our parsed fields in a clean list of strings
            return fields;
        }

        /// <summary>
        /// Wraps each value in LIST_ITEM_START and LIST_ITEM_END with nothing between items, so
        /// ["a", "b"] gives ⌠a⌡⌠b⌡, which SplitIntoList reads back. An empty list gives an empty
        /// string.
        /// </summary>
        public static string MergeFromList(List<string> values)
        {
            string toReturn = "";

            int num = values.Count;
            for (int i = 0; i < num; i++)
            {
                toReturn = $"{toReturn}{StringUtil.LIST_ITEM_START.ToString()}{values[i]}{StringUtil.LIST_ITEM_END.ToString()}";
            }
            return toReturn;
        }

        public static bool IsLetter(this char c)
        {
            return char.IsLetter(c);
        }

        public static ulong CalculateHash(this string read)
        {
            // Starts from a fixed seed, then for each character adds its UTF-16 code and
            // multiplies by a fixed factor. The ulong product wraps on overflow in C#'s default
            // unchecked context. An empty string returns the seed, and the result depends on the
            // order of the characters.
            ulong hashedValue = 3074457345618258791ul;
            for (int i = 0; i < read.Length; i++)
            {
                hashedValue += read[i];
                hashedValue *= 3074457345618258799ul;
            }
            return hashedValue;
        }

        /// <summary>
        /// This null check wrapper allows for checking of both empty strings and null strings through a simple linq call
        /// </summary>
        /// <param name="str">the string to check</param>
        /// <returns>the right bool about empty or null</returns>
        public static bool IsEmptyOrNull(this string str)
        {
            return string.IsNullOrEmpty(str);
        }
        
        public static string SimplifiedCopy(this string str, string parent)
        {
            // Removes every occurrence of parent from str, so "ab-ab" with parent "ab" gives "-".
            // A string equal to parent comes back unchanged rather than empty.
            if (str != parent)
            {
                return str.Replace(parent, "");
            }

            return str;
        }
    }
}
