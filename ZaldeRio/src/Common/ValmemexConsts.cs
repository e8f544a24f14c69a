/*
 * Holds the VALMEMEX database location, JSON key names and small enums used on the VALMEMEX side.
 */
namespace ZaldeRio.Common
{
    using System;
    using System.IO;

    public class ValmemexConsts
    {
        /// <summary>
        /// Ends in a backslash and sits under the same application-data folder as the other stores;
        /// Path.Combine below appends db.json to it.
        /// </summary>
        public static readonly string ValmemexDbFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Brisavia\ZalneVikPrint\GCPrint\VALMEMEX\";
        public static readonly string ValmemexDbFileName = "db.json";
        public static readonly string ValmemexDbPath = Path.Combine(ValmemexDbFolderPath, ValmemexDbFileName);
        public static readonly string PRINTER_ID = "printerId";
        public static readonly string VALMEMEX_ID = "id";
        public static readonly string BRISAVIA_FULL_NAME = "Brisavia";
        public enum ThicknessType { Validated, StartParamExist, NotRecomanded, Incompatible }
        public enum PrintModes { SD, HD }
        /// <summary>
        /// Only Default = 0 is defined, which matches the 0 that CustomResponse falls back to when
        /// there is no error code.
        /// </summary>
        public enum ValmemexApiErrors
        {
            Default = 0,
        }
    }
}
