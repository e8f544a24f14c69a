// Stand-in for WiX v3 BootstrapperCore's enumerations (Burn engine values a bootstrapper application reads and sets).
namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public enum LaunchAction { Install, Uninstall, Modify, Repair }

    public enum Display { None, Passive, Full }

    public enum RelationType { None, Upgrade }

    public enum RelatedOperation { None, Downgrade }

    public enum LogLevel { Standard, Verbose, Error }

    public enum PackageState { Absent, Present, Obsolete }

    public enum RequestState { None, Absent, Present, Repair }

    public enum ActionState { None, Install, Uninstall, Repair }

    public enum Result { None, Cancel, Download }

    public enum ApplyRestart { None }

    public enum InstallMessage { ActionStart }
}
