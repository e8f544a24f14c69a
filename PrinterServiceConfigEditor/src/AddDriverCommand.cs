/*
 * Console command AddDriver: loads the default config through ConfigEditor, appends the value of
 * the required -d/--driver option to DriverLoadList, and writes the file back, returning 0 on
 * success and 1 otherwise.
 */
namespace PrinterServiceConfigEditor
{
    internal class AddDriverCommand : ManyConsole.ConsoleCommand
    {
        private const int Success = 0;
        private const int Failure = 1;

        private string DriverName { get; set; }

        public AddDriverCommand()
        {
            IsCommand(
                "AddDriver",
                "Add new driver to list of drivers to load");

            HasRequiredOption("d|driver=",
                "The name of the driver to add.",
                p => { DriverName = p; });
        }

        public override int Run(string[] remainingArguments)
        {
            var configEditor = new ConfigEditor();
            // Save is only reached after a successful update, so an empty name, a missing config
            // file or a missing DriverLoadList property returns 1 without touching the file.
            if (!configEditor.UpdateDriverLoadList(DriverName, DriverLoadListOperations.Add))
            {
                return Failure;
            }
            return configEditor.Save() ? Success : Failure;
        }
    }
}
