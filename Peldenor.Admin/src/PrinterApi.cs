using System;
using System.Linq;
using Peldenor.Admin.interop;
using Telnedex;
using Telnedex.Model;

namespace Peldenor.Admin
{
    /// <summary>
    /// Provides high-level access to printer admin functions. Pretty much just wraps omegaa/admin/AdminApi.cs.
    /// For setting and reading time of printers only.
    /// </summary>
    public class PrinterApi
    {
        /// <summary>
        /// All calls into the native admin library go through this one instance, and it also serves
        /// as the lock object that serializes them.
        /// </summary>
        private readonly AdminApi _admin;

        /// <summary>
        /// In side-by-side mode the model list is built but not sent, because InitModelerList only
        /// issues the command when side-by-side mode is off.
        /// </summary>
        public PrinterApi(PrinterType[] modelers, bool sideBySideMode = false)
        {
            _admin = new AdminApi(sideBySideMode);

            // Replicate the getModelList function, since we can't call admindll's internal routines (ThemeFiles.cs:getModelList)

            string printerList = string.Join(" ",
                modelers.Select(
                mod => $"{mod.Name()} {"{" + mod.TypeLabel() + "}"}"
              )
            );

            // The list has the form "Name {Label} Name {Label}" with one space between entries; an
            // empty modelers array sends an empty list.
            _admin.InitModelerList(printerList);
        }

        /// <summary>
        /// Side-by-side mode allows us to talk to multiple printers simultaneously, but some of our necessary
        /// interactions with non-side-by-side printers forces us to exclude use of side-by-side mode.
        /// </summary>
        public bool SideBySideMode => _admin.SideBySideMode;

        public void GetPrinterTime(System.Net.IPAddress ip, PrinterType printerType, out DateTime time, out bool hasTimeZone)
        {
            // Every call connects to a printer and then runs several admin commands against shared
            // native state, so the sequence must not interleave with another thread's calls.
            lock (_admin)
            {
                _admin.GetPrinterTime(ip, printerType, out time, out hasTimeZone);
            }
        }

        /// <summary>
        /// Set the timezone for the printer.
        /// Pass null or blank string for olsonTimeZone to have no timezone set (some printers don't support it 
        /// and otherwise will attempt to interpret timeZone information if received in time as a timezone)
        /// </summary>
        public bool SetPrinterTime(System.Net.IPAddress ip, PrinterType printerType, DateTime time, string olsonTimeZone)
        {
            lock (_admin)
            {
                _admin.SetPrinterTime(ip, printerType, time, olsonTimeZone);
                // Failures come out as exceptions from the admin layer, so this only returns true;
                // callers cannot get false from it.
                return true;
            }
        }
    }
}
