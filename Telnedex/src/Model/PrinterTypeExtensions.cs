/*
 * Exposes the category properties as extension methods on PrinterType, each looking the type up
 * through PrinterCategory.FromPrinterType; a type with no registered category makes every method
 * here throw KeyNotFoundException.
 */
using System.Dynamic;

namespace Telnedex.Model
{
    public static class PrinterTypeExtensions
    {
        public static string Model(this PrinterType type)
        {
            return PrinterCategory.FromPrinterType(type).Model;
        }

        public static string TypeLabel(this PrinterType type)
        {
            return PrinterCategory.FromPrinterType(type).TypeLabel;
        }

        public static string GenderShortString(this PrinterType type)
        {
            return PrinterCategory.FromPrinterType(type).GenderShortString;
        }

        public static CmbTowerType DefaultTowerType(this PrinterType type)
        {
            return PrinterCategory.FromPrinterType(type).DefaultTowerType;
        }

        public static bool SupportsPurgePart(this PrinterType type)
        {
            return PrinterCategory.FromPrinterType(type).SupportsPurgePart;
        }
    }
}
