// Stand-in for ManyConsole's ConsoleCommandDispatcher: finds the commands of an assembly and runs the one named first on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ManyConsole
{
    public static class ConsoleCommandDispatcher
    {
        /// <summary>
        /// The first argument names the command (case ignored); the rest are its options. Returns the
        /// command's result, or -1 with the list of commands when none is named or known.
        /// </summary>
        public static int DispatchCommand(IEnumerable<ConsoleCommand> commands, string[] arguments, TextWriter consoleOut, bool skipExeInExpectedUsage = false)
        {
            var commandList = commands.ToList();
            var command = arguments.Length > 0
                ? commandList.FirstOrDefault(c => string.Equals(c.Command, arguments[0], StringComparison.OrdinalIgnoreCase))
                : null;
            if (command == null)
            {
                consoleOut.WriteLine(arguments.Length > 0 ? "Unknown command: " + arguments[0] : "No command given.");
                consoleOut.WriteLine("Available commands:");
                foreach (var c in commandList)
                {
                    consoleOut.WriteLine($"    {c.Command,-20}{c.OneLineDescription}");
                }
                return -1;
            }

            return command.Execute(arguments.Skip(1), consoleOut);
        }

        /// <summary>
        /// Every concrete ConsoleCommand of the assembly with a parameterless constructor, public or
        /// not.
        /// </summary>
        public static IEnumerable<ConsoleCommand> FindCommandsInSameAssemblyAs(Type typeInSameAssembly)
        {
            return typeInSameAssembly.Assembly.GetTypes()
                .Where(type => typeof(ConsoleCommand).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(type => type.Name)
                .Select(type => (ConsoleCommand)Activator.CreateInstance(type))
                .ToList();
        }
    }
}
