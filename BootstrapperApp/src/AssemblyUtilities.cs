/*
 * Reads the running assembly file's version resource and returns it as a Version object.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace BootstrapperApp
{
    class AssemblyUtilities
    {
        public static Version GetInstallerVersion
        {
            get
            {
                // Throws if FileVersion is missing or is not in a form that Version can parse.
                return new Version(
                    FileVersionInfo.GetVersionInfo(
                        Assembly.GetExecutingAssembly().Location).FileVersion);
            }
        }
    }
}
