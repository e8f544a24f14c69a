/*
 * Runs SLAPrinterPoller against a NeoStandIn server on a free local port and checks, step by step,
 * that the printer's queue, current job, archived jobs and state follow the printer through its
 * two jobs. Each step repeats its check until it holds, failing after 15 s.
 */
using System;
using System.Linq;
using System.Threading;
using PrinterService;
using PrinterService.Facade;
using Xunit;
using Timer = PrinterService.PSUtil.Timer;
using static Tests.Shared.TestPorts;

namespace PrinterDriverSLA.Tests
{
    public class SLAPrinterPollerTests
    {
        /// <summary>
        /// Checks every 20 ms; once the 15 s deadline passes, the assertion fails with the given
        /// description.
        /// </summary>
        private static void Eventually(Func<bool> condition, string what)
        {
            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The stand-in builds job 101 then job 102, 20 layers of 200 ms each; the poller's timers
        /// tick every 100 ms instead of the factory's 60 s and 120 s.
        /// </summary>
        [Fact]
        public void RefreshesStatusAndJobsAsThePrinterWorksThroughItsQueue()
        {
            var port = FreePort();
            using (NeoStandIn.Start(port, 200, 20))
            {
                var printer = new SLAPrinter("127.0.0.1:" + port);
                // The poller is given the list, not the printer, so the printer is added to the
                // list before the poller is built.
                var list = new PrinterList(new Clock(), "VALMEMEX", 1);
                list.AddOrUpdate(printer, true);
                var poller = new SLAPrinterPoller(list, new Timer(100), new Timer(100));
                // Nothing has been fetched before the poller starts.
                Assert.Empty(printer.JobQueue().GetJobs());
                poller.Start();
                try
                {
                    Eventually(() => printer.JobQueue().GetJobs().Select(j => j.JobId).SequenceEqual(new[] { "102" }) &&
                                     printer.Status().CurrentPrintJob?.JobId == "101",
                        "job 102 queued behind job 101");
                    // A progress strictly between 0 and 100 shows that the archived job list is
                    // refreshed while the job builds, not only when it ends.
                    Eventually(() => printer.JobQueue().GetArchivedJobs(10).Any(j => j.JobId == "101" && j.Progress > 0 && j.Progress < 100),
                        "job 101 part built in the job list");
                    Eventually(() => printer.Status().CurrentPrintJob?.JobId == "102", "job 102 building");
                    // The final state needs Idle, no current job and an empty queue all at once.
                    Eventually(() => printer.Status().GenericState == GenericPrinterState.Idle && printer.Status().CurrentPrintJob == null &&
                                     !printer.JobQueue().GetJobs().Any(),
                        "printer idle with an empty queue after the last job");
                }
                finally
                {
                    // Stopped in finally so the timers do not outlive the test.
                    poller.Stop();
                }
            }
        }
    }
}
