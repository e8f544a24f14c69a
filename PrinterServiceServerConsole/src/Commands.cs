/*
 * Turns command-line arguments into a command/tag record, and keeps per-tag reference counts that
 * decide when the main server instance may quit. FromArguments builds a CommandRecord. ToBytes and
 * FromBytes turn that record into an eight-byte form so another process can pass it through shared
 * memory. Commands.Process then applies each received record under a lock and reports whether no
 * tags remain. A RUN record switches counting off for the rest of the object's life, so after it
 * Process never asks to quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace PrinterServiceServerConsole
{
    public struct CommandRecord
    {
        /// <summary>
        /// Size of one serialized record: the command and the tag are each written as a 4-byte int,
        /// so 8 bytes. The shared-memory buffer is created with exactly this size.
        /// </summary>
        public static readonly int RECORD_SIZE = 2 * System.Runtime.InteropServices.Marshal.SizeOf(typeof(int));

        public CommandRecord(Command cmd, int pid)
        {
            this._cmd = cmd;
            this._pid = pid;
        }

        public Command Cmd => this._cmd;
        public int Pid => this._pid;

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();

            sb.Append("(");

            return ToString(sb);
        }

        string ToString(System.Text.StringBuilder sb)
        {
            sb.Append(this._cmd);

            sb.Append(", ");

            sb.Append(this._pid);

            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Writes the command as an int and then the tag, both little-endian as BinaryWriter writes
        /// them, giving RECORD_SIZE bytes. FromBytes reads them back in the same order.
        /// </summary>
        public byte[] ToBytes()
        {
            using (var ms = new System.IO.MemoryStream())
            {
                using (var writer = new System.IO.BinaryWriter(ms))
                {
                    writer.Write((int)this._cmd);
                    writer.Write(this._pid);

                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Reads two ints in the order ToBytes wrote them. Fewer than eight bytes makes ReadInt32
        /// throw, while an int outside the enum still casts to a Command without error.
        /// </summary>
        public static CommandRecord FromBytes(byte[] bytes)
        {
            using (var ms = new System.IO.MemoryStream(bytes))
            {
                using (var reader = new System.IO.BinaryReader(ms))
                {
                    var cmd = reader.ReadInt32();
                    var pid = reader.ReadInt32();

                    return new CommandRecord((Command)cmd, pid);
                }
            }
        }
        public Command _cmd;
        public int _pid;
    }

    internal class Commands
    {
        private readonly bool _firstInstance;
        private bool _shouldHandleCommands = true;
        /// <summary>
        /// Reference count per tag: START adds one, STOP takes one away, and the tag is deleted
        /// instead of reaching zero.
        /// </summary>
        private readonly Dictionary<int, int> _commands = new Dictionary<int, int>();
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        public CommandRecord InitialParameters { get; set; }

        public static readonly CommandRecord RUN = new CommandRecord(Command.RUN, -1);

        public Commands(CommandRecord prms, bool firstInstance)
        {
            this.InitialParameters = prms;
            this._firstInstance = firstInstance;
        }

        /// <summary>
        /// Applies one record and returns true when the server should quit. Example: START 5 twice
        /// leaves count 2. STOP 5 drops it to 1 and returns false. A second STOP 5 removes the tag
        /// and returns true if no other tag is held.
        /// </summary>
        public bool Process(CommandRecord prms)
        {
            var should_quit = false;

            lock (this)
            {
                var keepHandling = prms.Cmd != Command.RUN;

                // The flag can only go from true to false. After any RUN record, later START and
                // STOP records are ignored and the map stays empty.
                this._shouldHandleCommands &= keepHandling;

                if (!this._shouldHandleCommands)
                {
                    this._commands.Clear();
                }
                else if (prms.Cmd == Command.START)
                {
                    if (this._commands.ContainsKey(prms.Pid))
                    {
                        this._commands[prms.Pid] += 1;
                        Logger.Warn("Main instance was already started with tag " + prms.Pid +
                            ".  Increased ref count to " + this._commands[prms.Pid]);
                    }
                    else
                    {
                        Logger.Info("Initialized start count for " + prms.Pid);
                        this._commands[prms.Pid] = 1;
                    }
                }
                else if (prms.Cmd == Command.STOP)
                {
                    if (!this._commands.ContainsKey(prms.Pid))
                    {
                        Logger.Warn("Command was not started with tag " + prms.Pid + ".  Ignoring request " + prms);
                    }
                    else
                    {
                        var count = this._commands[prms.Pid];

                        if (count > 1)
                        {
                            this._commands[prms.Pid] -= 1;
                            Logger.Warn("Main instance was started multiple times with tag " + prms.Pid +
                                ".  Decreased ref count " + count + " -> " + this._commands[prms.Pid]);
                        }
                        else
                        {
                            this._commands.Remove(prms.Pid);
                        }
                    }
                }

                // Never true after a RUN, so such a server is not stopped by STOP records. A STOP
                // for an unknown tag on an empty map still returns true.
                should_quit = this._shouldHandleCommands && this._commands.Count == 0;

                Logger.Info("Command:" + prms + " is-main-instance:" + this._firstInstance + " handleCommands:" +
                    this._shouldHandleCommands + " quit:" + should_quit);

                return should_quit;
            }
        }

        static bool ShouldDisableErrorTracker(string[] args)
        {
            return args.Contains("--disable-raygun") || args.Contains("--disable-errortracker");
        }

        /// <summary>
        /// No arguments give RUN with tag -1. Otherwise the first argument picks the command and
        /// the optional second is the tag. -dynamic is START plus the dynamic flag, and any other
        /// first argument throws ArgumentException.
        /// </summary>
        public static CommandRecord FromArguments(string[] args, out bool dynamic, out bool disableErrorTracker)
        {
            dynamic = false;
            disableErrorTracker = ShouldDisableErrorTracker(args);

            if (args.Length < 1)
            {
                return RUN;
            }

            var pid = -1;

            if (args.Length > 1)
            {
                // On a non-numeric tag TryParse sets pid to 0, not -1, so "-start abc" yields
                // START with tag 0.
                int.TryParse(args[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out pid);
            }

            Command cmd;
            switch (args[0])
            {
                case "-stop":
                    cmd = Command.STOP;
                    break;
                case "-start":
                    cmd = Command.START;
                    break;
                case "-dynamic":
                    cmd = Command.START;
                    dynamic = true;
                    break;
                case "-run":
                    cmd = Command.RUN;
                    break;
                default:
                    throw new ArgumentException("Unknown argument:" + args[0]);
            }
            return new CommandRecord(cmd, pid);
        }
    }

    public enum Command
    {
        RUN,
        START,
        STOP,
    }
}
