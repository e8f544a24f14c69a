// Stand-in for the Burn engine as WiX v3 BootstrapperCore exposes it: variables, logging, and detect, plan,
// apply and quit run one after another on the engine's own thread, raising the application's events.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>
    /// Named values of the bundle. Reading a name that was never set throws, as in Burn.
    /// </summary>
    public sealed class Variables<T>
    {
        private readonly Dictionary<string, T> _values = new Dictionary<string, T>();

        public T this[string name]
        {
            get
            {
                lock (_values)
                {
                    if (!_values.TryGetValue(name, out var value))
                    {
                        throw new KeyNotFoundException("Engine variable not found: " + name);
                    }
                    return value;
                }
            }
            set
            {
                lock (_values)
                {
                    _values[name] = value;
                }
            }
        }

        public bool Contains(string name)
        {
            lock (_values)
            {
                return _values.ContainsKey(name);
            }
        }
    }

    public sealed class Command
    {
        private readonly string[] _args;

        internal Command(LaunchAction action, Display display, RelationType relation, string[] args)
        {
            Action = action;
            Display = display;
            Relation = relation;
            _args = args;
        }

        public LaunchAction Action { get; private set; }
        public Display Display { get; private set; }
        public RelationType Relation { get; private set; }

        /// <summary>
        /// The command-line arguments the engine did not take for itself.
        /// </summary>
        public string[] GetCommandLineArgs()
        {
            return (string[])_args.Clone();
        }
    }

    /// <summary>
    /// No package is really installed: applying a plan only records each package's new state for the
    /// next detect in this session.
    /// </summary>
    public sealed class Engine
    {
        // HRESULT of ERROR_INSTALL_USEREXIT (1602), reported when the application cancels.
        private const int UserExit = unchecked((int)0x80070642);

        private readonly BootstrapperApplication _application;
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Dictionary<string, PackageState> _packages;
        private readonly Dictionary<string, ActionState> _plan = new Dictionary<string, ActionState>();
        private readonly string _logPath;

        internal Engine(BootstrapperApplication application, IEnumerable<string> packageIds, string logPath)
        {
            _application = application;
            // Every package starts out Absent in each run because nothing inspects the machine.
            // Burn's detect reports what is really installed.
            _packages = packageIds.ToDictionary(id => id, id => PackageState.Absent);
            _logPath = logPath;
            StringVariables = new Variables<string>();
            StringVariables["WixBundleLog"] = logPath;
        }

        public Variables<string> StringVariables { get; private set; }

        internal int ExitCode { get; private set; } = -1;

        /// <summary>
        /// Replaces each [Name] with the variable's value; names that are not set become empty.
        /// </summary>
        public string FormatString(string format)
        {
            return Regex.Replace(format ?? "", @"\[(\w+)\]",
                m => StringVariables.Contains(m.Groups[1].Value) ? StringVariables[m.Groups[1].Value] : "");
        }

        public void Log(LogLevel level, string message)
        {
            string line = $"[{DateTime.Now:HH:mm:ss.fff}] {level}: {message}";
            Console.WriteLine(line);
            lock (_queue)
            {
                File.AppendAllText(_logPath, line + Environment.NewLine);
            }
        }

        public void Detect()
        {
            // For each package this raises only DetectPackageComplete, then DetectComplete. Burn
            // first raises DetectBegin and a DetectPackageBegin for each package.
            _queue.Add(() =>
            {
                foreach (var package in _packages)
                {
                    _application.OnDetectPackageComplete(new DetectPackageCompleteEventArgs(package.Key, package.Value));
                }
                _application.OnDetectComplete(new DetectCompleteEventArgs(0));
            });
        }

        public void Plan(LaunchAction action)
        {
            _queue.Add(() =>
            {
                _plan.Clear();
                _application.OnPlanBegin(new PlanBeginEventArgs(_packages.Count));
                foreach (var package in _packages)
                {
                    var begin = new PlanPackageBeginEventArgs(package.Key,
                        action == LaunchAction.Uninstall ? RequestState.Absent
                        : action == LaunchAction.Repair ? RequestState.Repair : RequestState.Present);
                    _application.OnPlanPackageBegin(begin);

                    ActionState execute = ActionState.None;
                    if (begin.State == RequestState.Absent && package.Value != PackageState.Absent)
                    {
                        execute = ActionState.Uninstall;
                    }
                    else if (begin.State == RequestState.Present && package.Value == PackageState.Absent)
                    {
                        execute = ActionState.Install;
                    }
                    else if (begin.State == RequestState.Repair)
                    {
                        execute = ActionState.Repair;
                    }
                    _plan[package.Key] = execute;
                    ActionState rollback = execute == ActionState.Install ? ActionState.Uninstall
                        : execute == ActionState.Uninstall ? ActionState.Install : ActionState.None;
                    _application.OnPlanPackageComplete(new PlanPackageCompleteEventArgs(package.Key, package.Value, begin.State, execute, rollback));
                }
                _application.OnPlanComplete(new PlanCompleteEventArgs(0));
            });
        }

        /// <summary>
        /// The stub ignores hwndParent and never raises ApplyBegin, ExecutePackageBegin or
        /// ExecuteComplete. On cancel, packages already applied keep their new state and no
        /// rollback runs, unlike Burn, which rolls back.
        /// </summary>
        public void Apply(IntPtr hwndParent)
        {
            _queue.Add(() =>
            {
                var executing = _plan.Where(p => p.Value != ActionState.None).ToList();
                int status = 0;

                _application.OnCacheBegin(new CacheBeginEventArgs());
                _application.OnCacheComplete(new CacheCompleteEventArgs(0));
                _application.OnExecuteBegin(new ExecuteBeginEventArgs(executing.Count));
                for (int i = 0; i < executing.Count && status == 0; i++)
                {
                    string id = executing[i].Key;
                    var message = new ExecuteMsiMessageEventArgs(id, InstallMessage.ActionStart, 0, executing[i].Value + " " + id);
                    _application.OnExecuteMsiMessage(message);
                    var progress = new ExecuteProgressEventArgs(id, 100, (i + 1) * 100 / executing.Count);
                    _application.OnExecuteProgress(progress);
                    if (message.Result == Result.Cancel || progress.Result == Result.Cancel)
                    {
                        status = UserExit;
                        break;
                    }
                    _packages[id] = executing[i].Value == ActionState.Uninstall ? PackageState.Absent : PackageState.Present;
                    _application.OnExecutePackageComplete(new ExecutePackageCompleteEventArgs(id, 0, ApplyRestart.None));
                }
                _application.OnApplyComplete(new ApplyCompleteEventArgs(status, ApplyRestart.None));
            });
        }

        public void Quit(int exitCode)
        {
            ExitCode = exitCode;
            _queue.CompleteAdding();
        }

        /// <summary>
        /// Runs queued operations until Quit; an application's handler that throws is logged and the
        /// operation ends there.
        /// </summary>
        internal void RunEngineLoop()
        {
            foreach (var operation in _queue.GetConsumingEnumerable())
            {
                try
                {
                    operation();
                }
                catch (Exception e)
                {
                    Log(LogLevel.Error, "Bootstrapper application handler failed: " + e);
                }
            }
        }
    }
}
