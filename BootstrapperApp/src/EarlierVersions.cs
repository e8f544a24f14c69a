using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BootstrapperApp
{
    /// <summary>
    /// Finds the PolyJet API Service products Windows Installer has registered on this machine and
    /// removes them. Versions are the Uninstall entries' Version values, (major &lt;&lt; 24) | (minor
    /// &lt;&lt; 16) | build.
    /// </summary>
    public class EarlierVersions
    {
        private const string UninstallRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private List<KeyValuePair<string, int>> _pjApiProducts;

        public event EventHandler<ProcessEventArgs> UninstallCompleteHandler;

        public EarlierVersions()
        {
            Refresh();
        }

        public bool PJAPIInstalled
        {
            get { return _pjApiProducts.Count > 0; }
        }

        public bool OlderPJAPIInstalled(int version)
        {
            return _pjApiProducts.Any(p => p.Value < version);
        }

        /// <summary>
        /// Reads the product codes and versions again from the machine's Uninstall entries.
        /// </summary>
        public void Refresh()
        {
            _pjApiProducts = RegistryCompatabilityHelper.OpenAllSubKeys(UninstallRegistryPath, false, RegistryCompatabilityHelper.ALL_HKLM_REGISTRY_ROOTS)
                .SelectMany(key => key.GetSubKeyNames().Select(name => new { name, subKey = key.OpenSubKey(name) }))
                .Where(k => k.subKey != null && (k.subKey.GetValue("DisplayName") as string) == InstallerStateTable.PJAPIServiceAppName)
                .Select(k => new KeyValuePair<string, int>(k.name, Convert.ToInt32(k.subKey.GetValue("Version", 0))))
                .GroupBy(p => p.Key).Select(g => g.First())
                .ToList();
        }

        /// <summary>
        /// Removes each registered copy with an elevated, quiet msiexec and raises
        /// UninstallCompleteHandler with the last exit code (-1 when msiexec could not run).
        /// </summary>
        public void UninstallOlderPJAPI()
        {
            int exitCode = 0;
            foreach (var product in _pjApiProducts)
            {
                try
                {
                    Log.Standard("Uninstalling " + InstallerStateTable.PJAPIServiceAppName + " " + product.Key);
                    var process = Process.Start(new ProcessStartInfo("msiexec.exe", "/x " + product.Key + " /quiet") { Verb = "runas" });
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                    Log.Standard(" msiexec exited with " + exitCode);
                }
                catch (Exception e)
                {
                    Log.Error("Failed to uninstall " + product.Key + ": ", e);
                    exitCode = -1;
                }
            }
            UninstallCompleteHandler?.Invoke(this, new ProcessEventArgs(exitCode));
        }
    }

    public class ProcessEventArgs : EventArgs
    {
        public ProcessEventArgs(int exitCode)
        {
            ExitCode = exitCode;
        }

        public int ExitCode { get; private set; }
    }
}
