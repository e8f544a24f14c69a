// Stand-in for ManyConsole's ConsoleCommand: a named console command whose options are parsed by Mono.Options.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Options;

namespace ManyConsole
{
    public abstract class ConsoleCommand
    {
        private readonly OptionSet _options = new OptionSet();
        private readonly List<string> _requiredOptions = new List<string>();
        private readonly HashSet<string> _givenOptions = new HashSet<string>();

        public string Command { get; private set; }
        public string OneLineDescription { get; private set; }

        public void IsCommand(string command, string oneLineDescription = "")
        {
            Command = command;
            OneLineDescription = oneLineDescription;
        }

        /// <summary>
        /// The command is refused before Run when the option is not given.
        /// </summary>
        public void HasRequiredOption(string prototype, string description, Action<string> action)
        {
            _requiredOptions.Add(prototype);
            _options.Add(prototype, description, value =>
            {
                _givenOptions.Add(prototype);
                action(value);
            });
        }

        public abstract int Run(string[] remainingArguments);

        /// <summary>
        /// Parses the arguments after the command name, then runs the command. Returns -1 with the
        /// command's usage when the options are wrong.
        /// </summary>
        internal int Execute(IEnumerable<string> arguments, TextWriter console)
        {
            List<string> remaining;
            try
            {
                remaining = _options.Parse(arguments);
            }
            catch (OptionException e)
            {
                return Usage(console, e.Message);
            }

            var missing = _requiredOptions.Where(option => !_givenOptions.Contains(option)).ToList();
            if (missing.Count > 0)
            {
                return Usage(console, "Missing option: " + string.Join(", ", missing.Select(option => option.TrimEnd('=', ':'))));
            }

            return Run(remaining.ToArray());
        }

        private int Usage(TextWriter console, string error)
        {
            console.WriteLine(error);
            console.WriteLine($"{Command}: {OneLineDescription}");
            _options.WriteOptionDescriptions(console);
            return -1;
        }
    }
}
