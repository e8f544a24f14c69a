/*
 * Keeps one Windows Task Scheduler task, named RestartPrinterService, that runs a given executable
 * once a day. SetupTasks looks for a task of that name and creates one only when none is found.
 * DeleteTasks removes the task if it exists and logs any failure instead of rethrowing it. Each
 * public method opens and disposes its own TaskService and passes it to the static helpers. The
 * task runs as the current Windows identity with an interactive logon token.
 */
using Microsoft.Win32.TaskScheduler;
using NLog;
using System;
using System.Security.Principal;

namespace PrinterServiceLauncher
{
    internal class PrinterServiceTasks
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const string TaskName = "RestartPrinterService";

        public void SetupTasks(string execPath)
        {
            using (var ts = new TaskService())
            {
                // An existing task is left as it is, so a different execPath is never written into
                // it.
                if (TaskAlreadyExists(ts))
                    return;
                Logger.Info("Creating task to restart the printer service periodically");
                CreateTask(ts, execPath);
            }
        }

        public void DeleteTasks()
        {
            using (var ts = new TaskService())
            {
                try
                {
                    if (TaskAlreadyExists(ts))
                    {
                        Logger.Info("Deleting task to restart the printer service periodically");
                        DeleteTask(ts, TaskName);
                    }
                }
                catch (UnauthorizedAccessException uae)
                {
                    Logger.Warn(uae, "Unable to remove tasks.");
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to remove tasks....");
                }
            }
        }

        private static bool TaskAlreadyExists(TaskService ts)
        {
            foreach (var task in ts.RootFolder.AllTasks)
                if (task.Name == TaskName)
                {
                    Logger.Info("Task to restart printer service already exists");
                    return true;
                }

            Logger.Info("Task to restart printer service does not already exist");
            return false;
        }

        private static void CreateTask(TaskService ts, string execPath)
        {
            // Get the root task folder
            var fld = ts.RootFolder;

            // Create a new task definition and assign properties
            var td = ts.NewTask();

            td.Principal.UserId = CurrentUsername();
            td.RegistrationInfo.Description = "Restart Eagle Printer Service periodically";
            var dt = (DailyTrigger)td.Triggers.Add(new DailyTrigger(1));
            // DateTime.Today is local midnight, so the trigger fires at 00:00 every day.
            dt.StartBoundary = DateTime.Today;

            dt.DaysInterval = 1;
            // Create an action that will launch the given executable whenever the trigger fires
            td.Actions.Add(new ExecAction(execPath, null, null));

            // Register the task in the root folder
            fld.RegisterTaskDefinition(TaskName, td, TaskCreation.CreateOrUpdate, null, null, TaskLogonType.InteractiveToken, null);
        }

        private static void DeleteTask(TaskService ts, string taskName)
        {
            // Passing true makes the call throw when the task is missing; DeleteTasks catches
            // that.
            ts.RootFolder.DeleteTask(taskName, true);
        }

        private static string CurrentUsername()
        {
            return WindowsIdentity.GetCurrent().Name;
        }
    }
}
