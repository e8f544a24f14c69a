/*
 * Static helpers that convert between enum types by member name, parse strings into enums,
 * translate between the two tower/purge-part enums, and copy mapped items into a list. Name-based
 * conversions parse without regard to case and report failure with MapperException. TryMap and
 * MapOptional turn that failure into a false result or null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Telnedex.Model.Exceptions;

namespace Telnedex.Model
{
    /// <summary>
    /// Mappers that map between Telnedex BuildMgmt specific messages to entity structures.
    /// </summary>
    public static class TelnedexMappers // not partial
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Steps: take the name, append addString, then strip trimString if the name now ends with
        /// it. For example, A with addString "X" gives "AX", and "AX" with trimString "X" gives
        /// "A". Enum.TryParse also accepts numeric text, so an undefined value whose ToString is
        /// "7" maps to 7 in TOut without error.
        /// </summary>
        public static TOut Map<TIn, TOut>(this TIn typeIn, string addString = "", string trimString = "")
            where TIn : struct
            where TOut : struct
        {
            var enumString = typeIn.ToString();
            if (!string.IsNullOrEmpty(addString))
                enumString += addString;
            if (!string.IsNullOrEmpty(trimString) && enumString.EndsWith(trimString))
                enumString = enumString.Substring(0, enumString.LastIndexOf(trimString));
            TOut typeOut;
            if (!Enum.TryParse(enumString, true, out typeOut))
                throw new MapperException(typeof(TIn), typeof(TOut));
            return typeOut;
        }

        /// <summary>
        /// Unlike MapOptional, empty input is treated as an error, not as an absent value.
        /// </summary>
        public static TOut Map<TOut>(this string typeInStr) where TOut : struct
        {
            if (string.IsNullOrEmpty(typeInStr))
                throw new MapperException(typeof(string), typeof(TOut));
            TOut typeOut;
            if (!Enum.TryParse(typeInStr, true, out typeOut))
                throw new MapperException(typeof(string), typeof(TOut));
            return typeOut;
        }

        public static TOut? MapOptional<TOut>(this string typeInStr) where TOut : struct
        {
            if (string.IsNullOrEmpty(typeInStr))
                return null;
            TOut typeOut;
            return Enum.TryParse(typeInStr, true, out typeOut) ? typeOut : new TOut?();
        }

        /// <summary>
        /// Catches every exception, including MapperException, and leaves typeOut at default(TOut)
        /// on failure.
        /// </summary>
        public static bool TryMap<TIn, TOut>(this TIn typeIn, out TOut typeOut, string addString = "", string trimString = "")
            where TIn : struct
            where TOut : struct
        {
            var bResult = true;
            typeOut = new TOut();
            try
            {
                typeOut = typeIn.Map<TIn, TOut>(addString, trimString);
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Sacrificial and SacTower are the only pair whose names differ. Any value outside the
        /// three cases throws. The reverse Map below must be kept in step with this one.
        /// </summary>
        public static PurgePartType Map(this CmbTowerType ptypeIn)
        {
            switch (ptypeIn)
            {
                case CmbTowerType.None:
                    return PurgePartType.None;
                case CmbTowerType.Purge:
                    return PurgePartType.Purge;
                case CmbTowerType.Sacrificial:
                    return PurgePartType.SacTower;
                default:
                    throw new ArgumentException("Unknown tower type:" + ptypeIn);
            }
        }

        public static CmbTowerType Map(this PurgePartType ptypeIn)
        {
            switch (ptypeIn)
            {
                case PurgePartType.None:
                    return CmbTowerType.None;
                case PurgePartType.Purge:
                    return CmbTowerType.Purge;
                case PurgePartType.SacTower:
                    return CmbTowerType.Sacrificial;
                default:
                    throw new ArgumentException("Unknown tower type:" + ptypeIn);
            }
        }

        // List<T> doesn't have List<T>.ToList<T2>(Func<T, T2> )
        public static void Map<TIn, TOut>(this IEnumerable<TIn> listIn, List<TOut> listOut, Func<TIn, TOut> itemMapper)
        {
            // Appends to listOut without clearing it. Null arguments or an empty source do
            // nothing. Count() may walk a source that isn't a collection once before the foreach
            // walks it again.
            if (listIn == null || listOut == null || listIn.Count() == 0)
                return;

            foreach (var result in listIn)
            {
                listOut.Add(itemMapper(result));
            }
        }
    }
}
