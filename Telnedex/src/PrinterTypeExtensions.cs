/*
 * Converts printer types to and from their enum identifiers and reports which types are installed.
 * Three dictionaries are built lazily and thread-safely on first use: enum to name, name to enum,
 * and enum to an installed flag. A type counts as installed when a folder named after it exists
 * under "modelers" in the directory an environment variable gives. If that setting is missing or
 * invalid, the installed lookup throws. Name lookups are exact and case-sensitive, and the parsing
 * methods differ in how they treat unknown names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NLog;
using Telnedex.Model;

namespace Telnedex
{
    public static class PrinterTypeExtensions
    {
        static readonly Logger PrinterTypesLog = LogManager.GetLogger("PrinterTypes");


        static readonly Lazy<Dictionary<PrinterType, string>> PrinterTypeMapping = new Lazy<Dictionary<PrinterType, string>>(InitMapping, LazyThreadSafetyMode.ExecutionAndPublication);
        /// <summary>
        /// Lazy with a value factory caches an exception the factory throws. Once the install check
        /// fails, every later IsInstalled or CheckIfInstalled call rethrows it without reading the
        /// environment again.
        /// </summary>
        static readonly Lazy<Dictionary<PrinterType, bool>> PrinterTypeInstalled = new Lazy<Dictionary<PrinterType, bool>>(InitInstalled, LazyThreadSafetyMode.ExecutionAndPublication);

        static readonly Lazy<Dictionary<string, PrinterType>> ReversePrinterTypeMapping =
            new Lazy<Dictionary<string, PrinterType>>(ReverseMapping, LazyThreadSafetyMode.ExecutionAndPublication);

        static Dictionary<string, PrinterType> ReverseMapping()
        {
            var dict = new Dictionary<string, PrinterType>();

            foreach (string name in Enum.GetNames(typeof(PrinterType)))
            {
                PrinterType val = (PrinterType)Enum.Parse(typeof(PrinterType), name);
                dict[name] = val;
            }

            return dict;
        }

        static string GetName(PrinterType type)
        {
            return Enum.GetName(typeof(PrinterType), type);
        }

        static Dictionary<PrinterType, string> InitMapping()
        {
            var dict = new Dictionary<PrinterType, string>();

            foreach (PrinterType val in Enum.GetValues(typeof(PrinterType)))
            {
                string name = GetName(val);
                dict[val] = name;
            }

            return dict;
        }

        /// <summary>
        /// Throws NotInstalledPrinterType for a type whose folder is absent. An integer cast to the
        /// enum that is not a member has no key and throws KeyNotFoundException.
        /// </summary>
        public static void CheckIfInstalled(this PrinterType type)
        {
            if (!PrinterTypeInstalled.Value[type])
            {
                throw new NotInstalledPrinterType(type);
            }
        }

        public static bool IsInstalled(this PrinterType type)
        {
            return PrinterTypeInstalled.Value[type];
        }

        static Dictionary<PrinterType, bool> InitInstalled()
        {
            string installDir = Environment.GetEnvironmentVariable("STRATADIR");
            if (String.IsNullOrEmpty(installDir))
            {
                PrinterTypesLog.Error("STRATADIR is not defined");
                throw new ApplicationException("No directory structure defined");
            }
            DirectoryInfo installDirInfo = new DirectoryInfo(installDir);
            if (!installDirInfo.Exists)
            {
                PrinterTypesLog.Error("STRATADIR invalid directory:" + installDir);
                throw new ApplicationException("Invalid directory structure");
            }

            var typeMap = new Dictionary<PrinterType, bool>();
            foreach (PrinterType val in Enum.GetValues(typeof(PrinterType)))
            {
                // Example: for hana the folder checked is the install directory, then modelers,
                // then hana.
                string printerDir = Path.Combine(installDirInfo.FullName, "modelers", GetName(val));
                typeMap[val] = new DirectoryInfo(printerDir).Exists;
            }

            return typeMap;
        }

        public static string Name(this PrinterType type)
        {
            string name = PrinterTypeMapping.Value[type];
            if (name == null || String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Undefined name for printer type: " + type.ToString());
            }
            return name;
        }

        /// <summary>
        /// The dictionary's default comparer is case-sensitive, so "HANA" is not found and throws
        /// ArgumentException. A null name throws ArgumentNullException from ContainsKey.
        /// </summary>
        public static PrinterType ToPrinterType(this string typeName)
        {
            if (!ReversePrinterTypeMapping.Value.ContainsKey(typeName))
            {
                throw new ArgumentException("Undefined name for printer type: " + typeName);
            }

            return ReversePrinterTypeMapping.Value[typeName];
        }

        public static string ToUnmString(this PrinterType type)
        {
            return Name(type);
        }

        /// <summary>
        /// Unlike ToPrinterType, an unknown name falls back to hana instead of throwing.
        /// </summary>
        public static PrinterType Parse(string printerType)
        {
            return ReversePrinterTypeMapping.Value.ContainsKey(printerType) ? ReversePrinterTypeMapping.Value[printerType] : PrinterType.hana;
        }

        public static bool IsDefined(string printerType)
        {
            return ReversePrinterTypeMapping.Value.ContainsKey(printerType);
        }

        /// <summary>
        /// The name check runs first, so an unknown name returns false before Enum.Parse could
        /// throw.
        /// </summary>
        public static bool PrinterTypeInDictionary(string printerType, IDictionary<PrinterType, string> dictionary)
        {
            return ReversePrinterTypeMapping.Value.ContainsKey(printerType) && dictionary.ContainsKey((PrinterType)Enum.Parse(typeof(PrinterType), printerType));
        }
    }

}
