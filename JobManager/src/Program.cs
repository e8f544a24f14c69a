using System;
using System.Threading;

namespace JobManager
{
    class Program
    {
        /// <summary>
        /// Runs the job manager until a line is entered on the console; with no console input it
        /// runs until the process is ended.
        /// </summary>
        static void Main(string[] args)
        {
            var jobManager = new JobManagerServiceHost();
            jobManager.InitializeLoggerParameters();
            jobManager.InitializeParametersDatabase();
            jobManager.StartJobManager();

            Console.WriteLine("Job manager is running. Press Enter to stop.");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            jobManager.StopJobManager();
        }
    }
}
