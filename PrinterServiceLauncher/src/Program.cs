/*
 * Deletes the scheduled printer-service restart task when run; nothing creates it.
 */
namespace PrinterServiceLauncher
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            var tasks = new PrinterServiceTasks();
            tasks.DeleteTasks();
        }
    }
}
