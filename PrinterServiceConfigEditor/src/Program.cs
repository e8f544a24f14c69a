/*
 * Entry point: finds the ConsoleCommand types in this assembly, such as AddDriver and
 * RemoveDriver, dispatches the arguments to the matching one, and returns its result as the exit
 * code.
 */
using System;
using System.Collections.Generic;
using ManyConsole;

namespace PrinterServiceConfigEditor
{
    class Program
    {
        static int Main(string[] args)
        {
            return ConsoleCommandDispatcher.DispatchCommand(GetCommands(), args, Console.Out, false);
        }

        private static IEnumerable<ConsoleCommand> GetCommands()
        {
            return ConsoleCommandDispatcher.FindCommandsInSameAssemblyAs(typeof(Program));
        }
    }
}
