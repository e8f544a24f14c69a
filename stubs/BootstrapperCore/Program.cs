// Stand-in for the Burn bundle executable: loads the managed bootstrapper application that
// BootstrapperCore.config beside it names, as Burn's managed host does, and runs it with the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>
    /// Usage: BootstrapperCore.exe [/uninstall|/repair|/modify] [/passive|/quiet] [/log file] [Name=value]... [application args]
    /// Name=value sets an engine variable; everything else is handed to the application.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;

            var config = XDocument.Load(Path.Combine(folder, "BootstrapperCore.config"));
            string assemblyName = config.Descendants("host").Single().Attribute("assemblyName").Value;
            var assembly = Assembly.LoadFrom(Path.Combine(folder, assemblyName + ".dll"));
            var applicationType = assembly.GetCustomAttribute<BootstrapperApplicationAttribute>().BootstrapperApplicationType;
            var application = (BootstrapperApplication)Activator.CreateInstance(applicationType);

            var packageIds = XDocument.Load(Path.Combine(folder, "BootstrapperApplicationData.xml"))
                .Descendants().Where(e => e.Name.LocalName == "WixPackageProperties")
                .Select(e => e.Attribute("Package").Value);

            var action = LaunchAction.Install;
            var display = Display.Full;
            string logPath = Path.Combine(Path.GetTempPath(), $"{assemblyName}_{DateTime.Now:yyyyMMddHHmmss}.log");
            var variables = new Dictionary<string, string>();
            var applicationArgs = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i].TrimStart('/', '-').ToLowerInvariant();
                switch (arg)
                {
                    case "uninstall": action = LaunchAction.Uninstall; break;
                    case "repair": action = LaunchAction.Repair; break;
                    case "modify": action = LaunchAction.Modify; break;
                    case "passive": display = Display.Passive; break;
                    case "quiet": case "q": case "silent": display = Display.None; break;
                    case "log": case "l": logPath = args[++i]; break;
                    default:
                        int equals = args[i].IndexOf('=');
                        if (equals > 0 && !args[i].StartsWith("/") && !args[i].StartsWith("-"))
                        {
                            variables[args[i].Substring(0, equals)] = args[i].Substring(equals + 1);
                        }
                        else
                        {
                            applicationArgs.Add(args[i]);
                        }
                        break;
                }
            }

            var engine = new Engine(application, packageIds, logPath);
            foreach (var variable in variables)
            {
                engine.StringVariables[variable.Key] = variable.Value;
            }
            application.Engine = engine;
            // The relation is always None here, whereas Burn reports a relation such as Upgrade
            // when a related bundle launches this one.
            application.Command = new Command(action, display, RelationType.None, applicationArgs.ToArray());

            var engineThread = new Thread(engine.RunEngineLoop) { IsBackground = true };
            engineThread.Start();
            engine.Log(LogLevel.Standard, $"Loading {applicationType.FullName} from {assembly.Location}: {action}, {display}");
            try
            {
                application.RunApplication();
            }
            catch (Exception e)
            {
                engine.Log(LogLevel.Error, "Bootstrapper application failed: " + e);
                if (engine.ExitCode == -1)
                {
                    engine.Quit(1603);
                }
            }
            engine.Log(LogLevel.Standard, "Exit code " + engine.ExitCode);
            return engine.ExitCode;
        }
    }
}
