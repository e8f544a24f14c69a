/*
 * Captures how the WiX bootstrapper was launched. The constructor parses the command-line switches
 * once into read-only properties, next to the action, display mode and relation type the engine
 * supplies. Each argument is tested by a case-insensitive substring match, so a switch counts
 * wherever it appears inside an argument. For the same option, a later argument overrides an
 * earlier one. BootstrapperEngine passes each call and each string-variable access unchanged to
 * the WiX Engine, behind an interface.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Management;
using System.Windows;

namespace BootstrapperApp
{
    public class LaunchState : ILaunchState
    {
        public bool FixedDisplayState { get; private set; }
        public bool NoCancel { get; private set; }
        public bool LocalNetworkMode { get; private set; }
        public bool DisableAutoUpdate { get; private set; }
        /// <summary>
        /// Holds "none", "all" or "clear" from the matching switch, or null when none of the three
        /// is given; UpdateSetupCodeOpt follows the same scheme.
        /// </summary>
        public String DeletePrinterHistoryOpt { get; private set; }
        public String UpdateSetupCodeOpt { get; private set; }
        public bool SkipChecks { get; private set; }
        public bool IsRelaunch { get; private set; }
        /// <summary>
        /// Null means no override switch was given; true and false come from the On and Off
        /// switches.
        /// </summary>
        public Nullable<bool> AnonTrackingOverrideValue { get; private set; }
        public Nullable<bool> PersonalTrackingOverrideValue { get; private set; }
        public Nullable<bool> SharedTrayImagesOverrideValue { get; private set; }
        public LaunchAction Action { get; private set; }
        public Display Display { get; private set; }
        public RelationType Relation { get; private set; }
        /// <summary>
        /// Set only by "/relaunch", from the argument that follows it; otherwise it stays null.
        /// </summary>
        public string ParentUsername { get; private set; }

        /// <summary>
        /// Parsing touches only the switch-based properties, so its order against the three engine
        /// values does not matter.
        /// </summary>
        public LaunchState(string[] cmdArgs, LaunchAction action, Display display, RelationType relation)
        {
            ParseCommandLineArgs(cmdArgs);
            Action = action;
            Display = display;
            Relation = relation;
        }

        private void ParseCommandLineArgs(String[] args)
        {
            // Initialize values to prior behavior, in case they are left out of the command line.
            FixedDisplayState = false;
            NoCancel = false;
            LocalNetworkMode = false;
            SkipChecks = false;
            IsRelaunch = false;
            // DisableAutoUpdate and ParentUsername are not reset here and keep their defaults,
            // false and null, unless a switch sets them.
            DeletePrinterHistoryOpt = null;
            UpdateSetupCodeOpt = null;
            AnonTrackingOverrideValue = null;
            PersonalTrackingOverrideValue = null;
            SharedTrayImagesOverrideValue = null;

            for (int i = 0; i < args.Length; ++i)
            {
                // Called from the UI 
                if (args[i].IndexOf("/relaunch", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    IsRelaunch = true; // Get parent username first thing when relaunching
                    // Consumes the next argument as the username; because i now points at it, the
                    // remaining checks in this pass test the username text, not "/relaunch".
                    ParentUsername = args[++i];
                }
                // These checks are separate ifs, so one argument containing several switch names
                // sets each of them.
                if (args[i].IndexOf("/fixedDisplayState", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    FixedDisplayState = true;
                }
                if (args[i].IndexOf("/noCancel", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    NoCancel = true;
                }
                if (args[i].IndexOf("/localNetworkMode", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    LocalNetworkMode = true;
                }
                if (args[i].IndexOf("/disableAutoUpdate", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    DisableAutoUpdate = true;
                }
                if (args[i].IndexOf("/skipchecks", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    SkipChecks = true;
                }
                // Within a group the first match wins. Across arguments the last one wins: e.g.
                // "/noDeletePrinterHistory /clearDeletePrinterHistory" ends as "clear".
                if (args[i].IndexOf("/noDeletePrinterHistory", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    DeletePrinterHistoryOpt = "none";
                }
                else if (args[i].IndexOf("/canDeletePrinterHistory", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    DeletePrinterHistoryOpt = "all";
                }
                else if (args[i].IndexOf("/clearDeletePrinterHistory", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    DeletePrinterHistoryOpt = "clear";
                }
                if (args[i].IndexOf("/noSetupCodeOrLicenseUpdate", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    UpdateSetupCodeOpt = "none";
                }
                else if (args[i].IndexOf("/canSetupCodeOrLicenseUpdate", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    UpdateSetupCodeOpt = "all";
                }
                else if (args[i].IndexOf("/clearSetupCodeOrLicenseUpdate", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    UpdateSetupCodeOpt = "clear";
                }
                // Called from the Command Line
                else if (args[i].IndexOf("/forceAnonTrackingOn", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    AnonTrackingOverrideValue = true;
                }
                else if (args[i].IndexOf("/forceAnonTrackingOff", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    AnonTrackingOverrideValue = false;
                }
                else if (args[i].IndexOf("/forcePersonalTrackingOn", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    PersonalTrackingOverrideValue = true;
                }
                else if (args[i].IndexOf("/forcePersonalTrackingOff", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    PersonalTrackingOverrideValue = false;
                }
                else if (args[i].IndexOf("/forceSharedTrayImagesOn", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    SharedTrayImagesOverrideValue = true;
                }
                else if (args[i].IndexOf("/forceSharedTrayImagesOff", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    SharedTrayImagesOverrideValue = false;
                }
            }
        }
    }

    /// <summary>
    /// Holds the Engine given at construction and adds no checks, logging or state of its own.
    /// </summary>
    public class BootstrapperEngine : IBootstrapperEngine
    {
        Engine Engine;

        public BootstrapperEngine(Engine engine)
        {
            Engine = engine;
        }
        public void Apply(IntPtr hwndParent)
        {
            Engine.Apply(hwndParent);
        }
        public void Detect()
        {
            Engine.Detect();
        }
        public void Log(LogLevel level, string message)
        {
            Engine.Log(level, message);
        }
        public void Plan(LaunchAction action)
        {
            Engine.Plan(action);
        }
        public void Quit(int exitCode)
        {
            Engine.Quit(exitCode);
        }
        /// <summary>
        /// Reads and writes the engine's string variables by name; a missing name behaves as the
        /// WiX StringVariables collection defines.
        /// </summary>
        public string this[string name]
        {
            get
            {
                return Engine.StringVariables[name];
            }
            set
            {
                Engine.StringVariables[name] = value;
            }
        }
    }
}
