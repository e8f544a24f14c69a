/*
 * Turns printer information into a MaterialBayConfiguration value. One path takes a printer type
 * and cassette count, and the other takes the enum member's name as text. Both return UNKNOWN when
 * no configuration can be chosen.
 */
using System;
using System.Linq;
using NLog;

namespace FDMStatusTypes
{
    public static class MaterialBayConfigurationExtensions
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The four-cassette case splits on whether the type is in the six-type horizontal group.
        /// Any other count checks the horizontal group, then a five-type vertical group, then falls
        /// back to the over-under layout. For example, hana with 4 cassettes gives
        /// HorizontalFourCanister. Quantum with 4 gives VerticalFourCanister. Quantum with 2 gives
        /// VerticalTwoCanister. A type in neither group with 2 gives
        /// HorizontalTwoCanisterOverUnder.
        /// </summary>
        public static MaterialBayConfiguration Parse(PrinterTypes gender, int numCassettes)
        {
            var ret = MaterialBayConfiguration.UNKNOWN;
            try
            {
                // The inner if/else is complete, so the following else-if binds to this outer
                // count test. A count of 0, 2 or any value other than 4 therefore goes to the
                // two-canister checks.
                if (numCassettes == 4)
                    if (new[]
                        {
                            PrinterTypes.hana, PrinterTypes.kaila, PrinterTypes.paia, PrinterTypes.molokai,
                            PrinterTypes.kapalua, PrinterTypes.lahaina
                        }.Contains(gender))
                    {
                        ret = MaterialBayConfiguration.HorizontalFourCanister;
                    }
                    else
                    {
                        ret = MaterialBayConfiguration.VerticalFourCanister;
                    }

                else if (new[]
                    {
                        PrinterTypes.hana, PrinterTypes.kaila, PrinterTypes.paia, PrinterTypes.molokai,
                        PrinterTypes.kapalua, PrinterTypes.lahaina
                    }.Contains(gender))
                {
                    ret = MaterialBayConfiguration.HorizontalTwoCanister;
                }
                else if (new[]
                    {
                        PrinterTypes.quantum, PrinterTypes.caesara, PrinterTypes.caesarb, PrinterTypes.caesarc,
                        PrinterTypes.caesarx
                    }.Contains(gender))
                {
                    ret = MaterialBayConfiguration.VerticalTwoCanister;
                }
                else
                {
                    ret = MaterialBayConfiguration.HorizontalTwoCanisterOverUnder;
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, ret still holds UNKNOWN, because each assignment happens
                // only at the end of a branch.
                Logger.Error(ex,
                    $"*** Exception in Telnedex.MaterialBayConfigurationExtensions.Parse for gender {gender}, numCassettes={numCassettes}");
            }

            return ret;
        }

        /// <summary>
        /// Enum.IsDefined with a string checks member names only and is case-sensitive. A
        /// differently cased name or a numeric string such as "1" returns UNKNOWN instead of
        /// throwing.
        /// </summary>
        public static MaterialBayConfiguration EnumStringToMaterialBayConfiguration(this string matbayString)
        {
            var ret = MaterialBayConfiguration.UNKNOWN;
            if (Enum.IsDefined(typeof(MaterialBayConfiguration), matbayString))
            {
                ret = (MaterialBayConfiguration)Enum.Parse(typeof(MaterialBayConfiguration), matbayString);
            }

            return ret;
        }
    }
}
