/*
 * Wraps the Burn engine calls: detect, plan an action, apply under a parent window, log, quit,
 * plus string variable access by name.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace BootstrapperApp
{
    public interface IBootstrapperEngine
    {
        void Apply(IntPtr hwndParent);
        void Detect();
        void Log(LogLevel level, string message);
        void Plan(LaunchAction action);
        void Quit(int exitCode);
        string this[string name] { get; set; } //indexer
    }
}
