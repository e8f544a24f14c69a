/*
 * Maps each member of enum T from its int value to its name; two members sharing a value make
 * ToDictionary throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PJService.Utils
{
    public class EnumsGenerator
    {
        public static Dictionary<int, string> GetEnumValues<T>()
        {
            return Enum.GetValues(typeof (T)).Cast<T>().ToDictionary(e => Convert.ToInt32(e), e => Enum.GetName(typeof (T), e));
        }
    }
}
