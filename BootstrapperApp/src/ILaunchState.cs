/*
 * Holds the options the bootstrapper was launched with: the WiX launch action, display mode and
 * relation type, plus flags and strings for extra switches. The nullable override values separate
 * an option that was not given (null) from one that was explicitly set to false.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApp
{
    public interface ILaunchState
    {
        bool FixedDisplayState { get; }
        bool NoCancel { get; }
        bool LocalNetworkMode { get; }
        bool DisableAutoUpdate { get; }
        string DeletePrinterHistoryOpt { get; }
        string UpdateSetupCodeOpt { get; }
        bool SkipChecks { get; }
        bool IsRelaunch { get; }
        bool? AnonTrackingOverrideValue { get; }
        bool? PersonalTrackingOverrideValue { get; }
        bool? SharedTrayImagesOverrideValue { get; }
        string ParentUsername { get; }
        LaunchAction Action { get; }
        Display Display { get; }
        RelationType Relation { get; }
    }
}
