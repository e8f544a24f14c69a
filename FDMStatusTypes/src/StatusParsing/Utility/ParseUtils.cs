/*
 * Parsing helpers that work on a span of a string given as start and length, so no substrings are
 * created. The trim helpers narrow the span by ref and report whether it changed, and
 * TrimStatusValue combines them. FetchMaterialsData loads an embedded JSON resource into a
 * dictionary of material lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FDMStatusTypes.MultiExtruderStatusFile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FDMStatusTypes.StatusParsing.Utility
{
    public class ParseUtils
    {
        public const char Quote = '"';
        public const char OpenBrace = '{';
        public const char CloseBrace = '}';

        /// <summary>
        /// Moves start forward and the end back while the predicate holds. E.g. "  ab " with start
        /// 0, length 5 gives start 2, length 2. A span that is all trimmed ends with length 0 and
        /// start just past the old end.
        /// </summary>
        private static bool Trim(string value, ref int start, ref int length, Func<char, bool> trimPredicate)
        {
            int end = start + length - 1;
            int originalStart = start;

            int newStart = start;
            for (; newStart <= end; newStart++)
            {
                if (!trimPredicate(value[newStart]))
                {
                    break;
                }
            }

            int newEnd = end;
            for (; newEnd >= newStart; newEnd--)
            {
                if (!trimPredicate(value[newEnd]))
                {
                    break;
                }
            }

            bool changed = (newStart != originalStart) || (newEnd != end);

            start = newStart;
            length = newEnd - newStart + 1;

            return changed;
        }

        /// <summary>
        /// start may equal the string length, which is an empty span at the end; a negative length
        /// is not rejected here.
        /// </summary>
        public static void CheckString(string value, int start, int length)
        {
            int size = value.Length;
            if ((start < 0) || (start > size))
            {
                throw new ArgumentException("Start is out of bounds:" + size + " [" + start + ": " + length + ")", "value");
            }

            if (start + length > size)
            {
                throw new ArgumentException("Length is out of bounds:" + size + " [" + start + ": " + length + ")", "value");
            }
        }

        /// <summary>
        /// Strips one matching pair only, and only when both ends match; spans shorter than two
        /// characters are left alone, while a bare pair like "{}" becomes length 0.
        /// </summary>
        private static bool SymmetricTrim(string value, ref int start, ref int length, char startCharToTrim, char endCharToTrim)
        {
            if (length < 2)
            {
                return false;
            }

            if (value[start] == startCharToTrim && value[start + length - 1] == endCharToTrim)
            {
                start++;
                length -= 2;
                return true;
            }

            return false;
        }

        public static bool TrimWhiteSpace(string value, ref int start, ref int length)
        {
            return Trim(value, ref start, ref length, char.IsWhiteSpace);
        }

        public static bool TrimQuotes(string value, ref int start, ref int length)
        {
            return SymmetricTrim(value, ref start, ref length, Quote, Quote);
        }

        public static bool TrimBraces(string value, ref int start, ref int length)
        {
            return SymmetricTrim(value, ref start, ref length, OpenBrace, CloseBrace);
        }

        /// <summary>
        /// Repeats whitespace, quote and brace trimming until a pass changes nothing, so nested
        /// wrappers peel off. E.g. ` "{ x }" ` loses its outer spaces, the quotes and the braces in
        /// the first pass, then the inner spaces in the second, leaving x.
        /// </summary>
        public static bool TrimStatusValue(string value, ref int initialStart, ref int initialLength)
        {
            int oldStart;
            int oldLength;

            int start = initialStart;
            int length = initialLength;

            do
            {
                oldStart = start;
                oldLength = length;

                TrimWhiteSpace(value, ref start, ref length);
                TrimQuotes(value, ref start, ref length);
                TrimBraces(value, ref start, ref length);

            } while (start != oldStart || length != oldLength);

            bool changed = start != initialStart || length != initialLength;

            initialStart = start;
            initialLength = length;

            return changed;
        }

        /// <summary>
        /// Prefixes an underscore when the first character is a digit, e.g. "3d" becomes "_3d". A
        /// single character such as "3" is left unchanged.
        /// </summary>
        public static string KeyWordToKey(string key)
        {
            if ((key.Length > 1) && key.IndexOfAny("0123456789".ToCharArray(), 0, 1) == 0)
            {
                key = "_" + key;
            }

            return key;
        }

        /// <summary>
        /// Scans back from the end over whitespace; if the first other character is toTrim, the
        /// span is cut just before it. E.g. "ab ," gives length 3, that is "ab ", so whitespace
        /// ahead of the removed character stays. Any other character ends the scan with false and
        /// leaves length unchanged.
        /// </summary>
        public static bool TrimCharFromEndIgnoreWhiteSpace(string value, int start, ref int length, char toTrim)
        {
            int end = start + length - 1;
            int here;
            bool result = false;
            for (here = end; here >= start; here--)
            {
                if (result)
                {
                    break;
                }

                char indexChar = value[here];
                if (indexChar == toTrim)
                {
                    result = true;
                }
                else if (!char.IsWhiteSpace(indexChar))
                {
                    break;
                }
            }

            if (result)
            {
                length = here - start + 1;
            }

            return result;
        }

        /// <summary>
        /// Trims the array's characters from last to first, each allowing whitespace between; e.g.
        /// {'a','b'} on "xa b" leaves "x". If any step fails, length is left as it was and false is
        /// returned.
        /// </summary>
        public static bool TrimCharFromEndIgnoreWhiteSpace(string value, int start, ref int length, char[] toTrim)
        {
            int result = length;
            for (int i = toTrim.Length - 1; i >= 0; i--)
            {
                if (!TrimCharFromEndIgnoreWhiteSpace(value, start, ref result, toTrim[i]))
                {
                    return false;
                }
            }

            length = result;
            return true;
        }

        public static Dictionary<string, IList<MaterialRepresentation>> FetchMaterialsData(string file)
        {
            // Reads the resource named "FDMStatusTypes.References." plus file from this assembly.
            // A name that matches no resource gives a null stream, which the StreamReader
            // constructor rejects with an exception.
            using (Stream dictStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FDMStatusTypes.References." + file))
            using (StreamReader dictReader = new StreamReader(dictStream))
            {
                Dictionary<string, IList<MaterialRepresentation>> materialData = new Dictionary<string, IList<MaterialRepresentation>>();

                JObject documentObject = JObject.Parse(dictReader.ReadToEnd());
                foreach (var itemProperties in documentObject.Properties())
                {
                    // Each top-level property of the JSON object must hold an array, which becomes
                    // that key's list of materials.
                    materialData.Add(itemProperties.Name, JsonConvert.DeserializeObject<IList<MaterialRepresentation>>(documentObject[itemProperties.Name].ToString()));
                }

                return materialData;
            }
        }
    }
}
