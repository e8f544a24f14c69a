/*
 * Decides whether a named program is installed per user or per machine by looking for its known
 * file under the per-user folder first, then under the fixed Program Files folder. ProgramPaths
 * maps each recognised display name to a path relative to either root. InstalledProgram calls
 * IsPerMachineInstall with a registry DisplayName and treats any exception as per user.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WindowsInstallHelper
{
    class InstallationContextHelper
    {
        private static readonly string PerMachineInstallPath = @"C:\Program Files\Brisavia";
        /// <summary>
        /// If LocalAppData is unset, this is just "\Programs\Brisavia", which points at the current
        /// drive root.
        /// </summary>
        private static readonly string PerUserInstallPath = Environment.GetEnvironmentVariable("LocalAppData") + @"\Programs\Brisavia";
        /// <summary>
        /// Keys must equal the registry DisplayName exactly, since the dictionary compares
        /// case-sensitively. Each value is joined to either install root with a backslash.
        /// </summary>
        private static readonly Dictionary<string, string> ProgramPaths = new Dictionary<string, string>() 
        {
            { "Printer Service", @"PrinterService\PrinterServiceServerConsole.exe"},
            { "geometry-core", @"GeometryCore\converter.exe"},
            { "InsightCore", @"InsightCore\nt\insight.exe"},
            { "InsightCoreDev", @"InsightCoreDev\nt\insight.exe"},
            { "PeldenorInsightDev", @"PeldenorInsightDev\nt\insight.exe"},
            { "FDMBuildService", @"FDMBuildService\FDMBuildServiceServerConsole.exe"},
            { "PeldenorBuildService", @"PeldenorBuildService\ZalneVikPrintFDMBuildService.exe"},
            { "PolyJet API Service", @"PolyJet API Service\PolyJetService.exe"},
            { "ZalneVik Print Data Service", @"ZalneVikPrint\DataService\gc_print_data_service.exe" },
            { "ZalneVik Print", @"ZalneVikPrint\ZalneVikPrint.exe" },
            { "InstallUtility", @"ZalneVikPrint\version.json" },
            { "ZalneVik Additional FDM Printers", @"ZalneVikPrint\components\FDMUnreleasedPrinters\manifest.json" },
        };

        public static bool IsPerMachineInstall(string programName)
        {
            if (!ProgramPaths.TryGetValue(programName, out var value))
            {
                throw new Exception($"{programName} is an invalid program name");
            }

            // The per-user copy is checked first, so a program whose file exists under both roots
            // counts as per user.
            string path = $@"{PerUserInstallPath}\{value}";
            if (File.Exists(path)) 
            {
                return false;
            }
            
            path = $@"{PerMachineInstallPath}\{value}";
            if (File.Exists(path))
            {
                return true;
            }

            // Reached for a known name whose file exists under neither root.
            throw new Exception($"{programName} is neither a per-user or per-machine installed program");
        }
    }
}
