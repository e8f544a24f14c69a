/*
 * Checks how the build service's broker shares requests among its worker processes: a session
 * keeps its requests on one worker, queued work can be cancelled, and workers that stop answering
 * or die are replaced. SessionTests uses the class fixture's shared service, while
 * SupervisionTests starts a fresh BuildService in each test so stopping and killing its workers
 * cannot disturb other tests. Workers are paused and resumed with SigStop and SigCont and killed
 * with SigKill through BuildService.Signal, and each pause is undone in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Telnedex.Model;
using Xunit;

namespace PeldenorBuildServiceConsole.Tests
{
    [Collection("build service")]
    public class SessionTests : IClassFixture<BuildService>
    {
        private readonly BuildService _service;

        public SessionTests(BuildService service)
        {
            _service = service;
        }

        /// <summary>
        /// Builds, without sending, a cmb request bound to session for a 10 by 10 mm box of the
        /// given height.
        /// </summary>
        private GenerateCmbRequestNew Generate(string name, string session, double height) => new GenerateCmbRequestNew
        {
            sessionID = session,
            stlFilePath = _service.WriteBoxStl(name + ".stl", 10, 10, height),
            outputFilename = Path.Combine(_service.Work, name + ".cmb"),
            printerType = PrinterType.f900,
            trayInfo = new GenerateCmbTrayInfo { modelMaterialType = "ABS-M30", supportMaterialType = "SR-30", sliceHeight = 0.007, modelTip = "T16", supportTip = "T16" },
            partInfo = new GenerateCmbPartInfo { partInterior = "sparse" },
            supportInfo = new GenerateCmbSupportInfo { supportType = "Basic" }
        };

        [Fact]
        public void ASessionKeepsItsWorkerForItsRequestsAndCancelsWhatIsQueued()
        {
            using (var client = _service.Connect())
            {
                // Workers maps each worker's process id to the session it holds, so the new
                // session must be among the values.
                var workers = _service.Workers();
                var session = client.Request<StartSessionResponse>(MessageType.START_SESSION_REQ, new StartSessionRequest(), MessageType.START_SESSION_RESP).sessionID;
                Assert.Contains(session, workers.Values);

                // With every other worker stopped, the session's requests still get answered.
                var others = workers.Where(w => w.Value != session).Select(w => w.Key).ToList();
                // With all other workers paused, any answer to the session's requests has to come
                // from its own worker.
                others.ForEach(pid => BuildService.Signal(pid, BuildService.SigStop));
                try
                {
                    var first = client.Send(MessageType.GENERATE_CMB_REQ_NEW, Generate("long", session, 40));
                    // Sent behind the generate on the same session, so it is still waiting when
                    // the cancel arrives.
                    var queued = client.Send(MessageType.HEALTHCHECK_REQ, new HealthCheckRequest { sessionID = session });
                    // The cancel names the waiting request by its id.
                    var cancel = client.Send(MessageType.CANCEL_OPERATION_REQ, new CancelOperationRequest { requestIDs = { queued } });

                    // One reply per request, in any order; Receive gives null on timeout, which
                    // the next assert rejects.
                    var replies = Enumerable.Range(0, 3).Select(i => client.Receive(BuildService.Wait)).ToList();
                    Assert.DoesNotContain(null, replies);
                    // Keyed by request id so each reply is matched to its request whatever the
                    // arrival order; a repeated id would throw here.
                    var byId = replies.ToDictionary(r => r.Item1);
                    Assert.Equal(MessageType.GENERATE_CMB_RESP, byId[first].Item2);
                    Assert.Equal(ErrorCode.CANCELLED, ((ErrorResponse)byId[queued].Item3).error_code);
                    Assert.Equal(new[] { queued }, ((CancelOperationResponse)byId[cancel].Item3).cancelledIDs);
                }
                finally
                {
                    // Resumes the paused workers even when an assert fails, so later tests on the
                    // shared service find them running.
                    others.ForEach(pid => BuildService.Signal(pid, BuildService.SigCont));
                }

                // Ending the session gets no reply, and frees the worker for everyone.
                client.Send(MessageType.END_SESSION_REQ, new EndSessionRequest { sessionID = session });
                Assert.Null(client.Receive(TimeSpan.FromSeconds(1)));
                // Once the session has ended, a plain request is still answered.
                client.Request<GetVersionResponse>(MessageType.GET_VERSION_REQ, new GetVersionRequest(), MessageType.GET_VERSION_RESP);
            }
        }
    }

    [Collection("build service")]
    public class SupervisionTests
    {
        /// <summary>
        /// Checks condition every 200 ms and fails with what once BuildService.Wait has passed
        /// since the call.
        /// </summary>
        private static void WaitFor(Func<bool> condition, string what)
        {
            var deadline = DateTime.UtcNow + BuildService.Wait;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, what);
                Thread.Sleep(200);
            }
        }

        [Fact]
        public void AWorkerThatDiesOrStopsAnsweringIsReplaced()
        {
            using (var service = new BuildService())
            using (var client = service.Connect())
            {
                // The broker starts a worker again only when it ran for more than five seconds.
                Thread.Sleep(Math.Max(0, (int)(service.Started.AddSeconds(8) - DateTime.UtcNow).TotalMilliseconds));
                // Pauses every worker, so the next request has to land on one that does not
                // answer.
                var before = service.Workers();
                var stopped = before.Keys.ToList();
                stopped.ForEach(pid => BuildService.Signal(pid, BuildService.SigStop));
                try
                {
                    // The request reaches a stopped worker, which answers no heartbeat.
                    Assert.True(client.TryRequest(MessageType.GET_VERSION_REQ, new GetVersionRequest(), BuildService.Wait, out var type, out var reply));
                    Assert.Equal(MessageType.ERROR, type);
                    Assert.Equal(ErrorCode.FAILED_REQUEST, ((ErrorResponse)reply).error_code);
                    // Exactly one process id absent from the first list must appear: the broker
                    // starts one replacement for the unresponsive worker.
                    WaitFor(() => service.Workers().Keys.Count(pid => !before.ContainsKey(pid)) == 1, "No worker replaced the unresponsive one: " + service.Output);
                }
                finally
                {
                    // Only the paused workers still running are resumed; the replaced one is no
                    // longer in the list.
                    stopped.Where(pid => service.Workers().ContainsKey(pid)).ToList().ForEach(pid => BuildService.Signal(pid, BuildService.SigCont));
                }

                // A worker that dies is started again.
                var survivor = before.Keys.Single(pid => service.Workers().ContainsKey(pid));
                // Single throws unless exactly one of the first workers is still running; that one
                // is killed so the broker has to start another.
                BuildService.Signal(survivor, BuildService.SigKill);
                // The pool must be back to two workers without the killed id.
                WaitFor(() => service.Workers().Count == 2 && !service.Workers().ContainsKey(survivor), "The dead worker was not started again: " + service.Output);
                // Retries until a GET_VERSION_RESP comes back within 5 seconds, since new workers
                // may still be starting.
                WaitFor(() => client.TryRequest(MessageType.GET_VERSION_REQ, new GetVersionRequest(), TimeSpan.FromSeconds(5), out var t, out _) && t == MessageType.GET_VERSION_RESP,
                    "The restarted workers do not answer: " + service.Output);
            }
        }

        [Fact]
        public void NoRaygunTakesTheRaygunTargetFromTheBrokerAndItsWorkers()
        {
            using (var service = new BuildService())
            {
                // The message must appear both in the broker's own output and in the workers' log
                // under the data folder.
                Assert.Contains("Raygun is disabled", service.Output);
                Assert.Contains("Raygun is disabled", File.ReadAllText(Path.Combine(service.Root, "data", "Brisavia", "FDMBuildService", "Logs", "Worker.log")));
            }
        }

        [Theory]
        [InlineData("PeldenorBuildServiceConsole.exe", "-i")]
        [InlineData("SolleNorWorker.exe", "-i -r")]
        public void InitOnlySetsUpTheProgramDataFoldersAndEnds(string program, string arguments)
        {
            using (var service = new BuildService(false))
            {
                // Each program is run directly with its init arguments and must exit with code 0
                // within 60 seconds, leaving the ProgramData folder in place.
                var init = service.Run(Path.Combine(service.ProgramDir, program), arguments);
                Assert.True(init.WaitForExit(60000));
                Assert.Equal(0, init.ExitCode);
                Assert.True(Directory.Exists(service.ProgramData));
            }
        }
    }
}
