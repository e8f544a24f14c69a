/*
 * Console command RemoveDriver: loads the default config, removes the first DriverLoadList entry
 * equal to the required -d/--driver value, and saves, returning 0 on success and 1 otherwise.
 */
namespace PrinterServiceConfigEditor
{
    internal class RemoveDriverCommand : ManyConsole.ConsoleCommand
    {
        private const int Success = 0;
        private const int Failure = 1;

        private string DriverName { get; set; }

        public RemoveDriverCommand()
        {
            IsCommand(
                "RemoveDriver",
                "Remove driver from list of drivers to load");

            HasRequiredOption("d|driver=",
                "The name of the driver to remove.",
                p => { DriverName = p; });
        }

        public override int Run(string[] remainingArguments)
        {
            var configEditor = new ConfigEditor();
            // A name that is not in the list still counts as success, and the file is rewritten
            // unchanged; a missing file or missing property returns 1 before any write.
            if (!configEditor.UpdateDriverLoadList(DriverName, DriverLoadListOperations.Remove))
            {
                return Failure;
            }
            return configEditor.Save() ? Success : Failure;
        }
    }
}
