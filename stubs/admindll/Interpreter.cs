// Stand-in for admindll.dll's command interpreter: runs the admin commands the wrapper sends on the modelers it keeps on disk (no printer is reached).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// A small Tcl-like interpreter: commands split on ';', words are bare, "quoted", {braced} or
    /// [bracketed] (run and replaced by their result). Each modeler added keeps its own clock as an
    /// offset from this machine's; the modelers are kept in the program data folder, so every
    /// process sees the same ones.
    /// </summary>
    internal class Interpreter
    {
        private const string TimeDataFormat = "HH:mm:ss,d MMMM yyyy";

        private class Modeler
        {
            public string Type;
            public TimeSpan ClockOffset;
            public string TimeZone;
            public bool Connected;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _variables = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _globals = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _modes = new Dictionary<string, string>();
        private Dictionary<string, Modeler> _modelers = new Dictionary<string, Modeler>();
        private bool _running;

        public int Main(string[] args)
        {
            lock (_lock)
            {
                _running = true;
                return 0;
            }
        }

        public void Exit()
        {
            lock (_lock)
            {
                _running = false;
            }
        }

        public string Get(string name)
        {
            lock (_lock)
            {
                return _globals.TryGetValue(name, out var value) || _variables.TryGetValue(name, out value) ? value : "";
            }
        }

        public string Evaluate(string script)
        {
            lock (_lock)
            {
                if (!_running)
                {
                    return "admin is not running";
                }
                var file = Path.Combine(Environment.GetEnvironmentVariable("STRATADATADIR") ?? Path.GetTempPath(), "admin", "modelers.json");
                var before = File.Exists(file) ? File.ReadAllText(file) : "{}";
                _modelers = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Modeler>>(before);
                var result = Run(script);
                var after = Newtonsoft.Json.JsonConvert.SerializeObject(_modelers);
                if (after != before)
                {
                    // Written aside and moved in, so another process never reads half a file.
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    var written = file + "." + System.Diagnostics.Process.GetCurrentProcess().Id;
                    File.WriteAllText(written, after);
                    if (File.Exists(file))
                    {
                        File.Replace(written, file, null);
                    }
                    else
                    {
                        File.Move(written, file);
                    }
                }
                return result;
            }
        }

        private string Run(string script)
        {
            var result = "";
            var position = 0;
            while (position < script.Length)
            {
                var words = ParseCommand(script, ref position);
                if (words.Count > 0)
                {
                    result = Execute(words);
                }
            }
            return result;
        }

        private List<string> ParseCommand(string script, ref int position)
        {
            var words = new List<string>();
            while (position < script.Length)
            {
                var c = script[position];
                if (c == ';' || c == '\n')
                {
                    position++;
                    break;
                }
                if (char.IsWhiteSpace(c))
                {
                    position++;
                    continue;
                }
                if (c == '{')
                {
                    words.Add(Enclosed(script, ref position, '{', '}'));
                }
                else if (c == '[')
                {
                    words.Add(Run(Enclosed(script, ref position, '[', ']')));
                }
                else if (c == '"')
                {
                    var end = script.IndexOf('"', position + 1);
                    end = end < 0 ? script.Length : end;
                    words.Add(script.Substring(position + 1, end - position - 1));
                    position = Math.Min(end + 1, script.Length);
                }
                else
                {
                    var start = position;
                    while (position < script.Length && !char.IsWhiteSpace(script[position]) && script[position] != ';')
                    {
                        position++;
                    }
                    words.Add(script.Substring(start, position - start));
                }
            }
            return words;
        }

        private static string Enclosed(string script, ref int position, char open, char close)
        {
            var depth = 0;
            var start = position + 1;
            for (; position < script.Length; position++)
            {
                if (script[position] == open)
                {
                    depth++;
                }
                else if (script[position] == close && --depth == 0)
                {
                    break;
                }
            }
            var text = script.Substring(start, Math.Min(position, script.Length) - start);
            position = Math.Min(position + 1, script.Length);
            return text;
        }

        private string Execute(List<string> words)
        {
            var args = words.Skip(1).ToList();
            switch (words[0])
            {
                case "set":
                    if (args.Count > 1)
                    {
                        return _variables[args[0]] = args[1];
                    }
                    return args.Count == 1 ? Read(args[0]) : Usage("set varName ?newValue?");
                case "setVar":
                    if (args.Count != 2)
                    {
                        return Usage("setVar varName value");
                    }
                    _variables[args[0]] = args[1];
                    return "";
                case "setGlobal":
                    if (args.Count != 2)
                    {
                        return Usage("setGlobal varName value");
                    }
                    _globals[args[0]] = args[1];
                    return "";
                case "varedit":
                    if (args.Count != 3 || args[1] != "-modes")
                    {
                        return Usage("varedit varName -modes list");
                    }
                    _modes[args[0]] = args[2];
                    return "";
                case "vardata":
                    return args.Count == 2 && args[1] == "-modes" && _modes.TryGetValue(args[0], out var modes) ? modes : "";
                case "adminAddPrinter":
                    return AddPrinter(args);
                case "establishConnection":
                    return Connect();
                case "updateAdminStatus":
                    return CurrentModeler(out _);
                case "setAdminModelerTime":
                case "setAdminModelerTimeWithZone":
                    return SetTime(args, words[0] == "setAdminModelerTimeWithZone");
                default:
                    return "invalid command name \"" + words[0] + "\"";
            }
        }

        private static string Usage(string usage)
        {
            return "wrong # args: should be \"" + usage + "\"";
        }

        private string Read(string name)
        {
            switch (name)
            {
                case "usesTimeZone":
                    return CurrentModeler(out var modeler) == "" && modeler.TimeZone != null ? "true" : "false";
                case "adminDuluthTimeData":
                    return CurrentModeler(out modeler) == ""
                        ? DateTime.Now.Add(modeler.ClockOffset).ToString(TimeDataFormat, CultureInfo.InvariantCulture)
                        : "";
                default:
                    return _variables.TryGetValue(name, out var value) ? value : "can't read \"" + name + "\": no such variable";
            }
        }

        /// <summary>
        /// adminAddPrinter name type address - address - : the type must be one of the modeler types
        /// set by "varedit modelerType -modes", the address an IP address.
        /// </summary>
        private string AddPrinter(List<string> args)
        {
            if (args.Count != 6)
            {
                return Usage("adminAddPrinter name type address user address2 password");
            }
            var types = ListWords(_modes.TryGetValue("modelerType", out var modes) ? modes : "")
                .Where((word, index) => index % 2 == 0);
            if (!types.Contains(args[1]))
            {
                return "unknown modeler type " + args[1];
            }
            if (!IPAddress.TryParse(args[2], out _))
            {
                return "invalid modeler address " + args[2];
            }
            if (!_modelers.TryGetValue(args[0], out var modeler))
            {
                _modelers[args[0]] = modeler = new Modeler();
            }
            modeler.Type = args[1];
            return "";
        }

        private string Connect()
        {
            var name = _variables.TryGetValue("currentModeler", out var current) ? current : "";
            if (!_modelers.TryGetValue(name, out var modeler))
            {
                return "no modeler named \"" + name + "\"";
            }
            modeler.Connected = true;
            return "";
        }

        private string CurrentModeler(out Modeler modeler)
        {
            var name = _variables.TryGetValue("currentModeler", out var current) ? current : "";
            if (!_modelers.TryGetValue(name, out modeler) || !modeler.Connected)
            {
                return "not connected to modeler \"" + name + "\"";
            }
            return "";
        }

        /// <summary>
        /// hour minute second day month year [zone]
        /// </summary>
        private string SetTime(List<string> args, bool withZone)
        {
            var error = CurrentModeler(out var modeler);
            if (error != "")
            {
                return error;
            }
            if (args.Count != (withZone ? 7 : 6))
            {
                return Usage(withZone ? "setAdminModelerTimeWithZone h m s day month year zone" : "setAdminModelerTime h m s day month year");
            }
            int[] parts;
            try
            {
                parts = args.Take(6).Select(arg => int.Parse(arg, CultureInfo.InvariantCulture)).ToArray();
                var time = new DateTime(parts[5], parts[4], parts[3], parts[0], parts[1], parts[2]);
                modeler.ClockOffset = time - DateTime.Now;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return "invalid time " + string.Join(" ", args.Take(6));
            }
            if (withZone)
            {
                modeler.TimeZone = args[6];
            }
            return "";
        }

        private List<string> ListWords(string list)
        {
            var words = new List<string>();
            var position = 0;
            while (position < list.Length)
            {
                if (char.IsWhiteSpace(list[position]))
                {
                    position++;
                }
                else if (list[position] == '{')
                {
                    words.Add(Enclosed(list, ref position, '{', '}'));
                }
                else
                {
                    var start = position;
                    while (position < list.Length && !char.IsWhiteSpace(list[position]))
                    {
                        position++;
                    }
                    words.Add(list.Substring(start, position - start));
                }
            }
            return words;
        }
    }
}
