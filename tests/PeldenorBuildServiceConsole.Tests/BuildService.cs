/*
 * Runs the real build service as child processes for end-to-end tests and talks to it over ZeroMQ
 * through NetMQ. BuildService copies the test output's programs into a temporary root, shortens
 * two timeouts in the broker's config, runs an install step, and writes a user config with three
 * free loopback ports. It then starts the broker with two workers and waits until the broker
 * answers. Run points each child's config, data and program-data folders into that root, and
 * Workers finds the broker's live workers through /proc. Client sends requests on a dealer socket
 * whose identity is its Id, and it reads events from a subscriber, keeping those tagged with that
 * Id and a given request id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using AlveRia.Serializers;
using NetMQ;
using NetMQ.Sockets;
using Peldenor.Types.Serializers;
using Telnedex.Model;
using Xunit;

namespace PeldenorBuildServiceConsole.Tests
{
    /// <summary>
    /// The build service as its user starts it: a copy of the broker program with its workers,
    /// an insight tree laid out by the engine stand-in, and a user config with free ports on this
    /// machine, all under one temporary folder.
    /// </summary>
    public sealed class BuildService : IDisposable
    {
        /// <summary>
        /// Upper bound for startup and for each Request call.
        /// </summary>
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Every path below hangs off this uniquely named folder, so two instances share no files
        /// or config.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "fdm-" + Guid.NewGuid().ToString("N"));
        public string ProgramDir => Path.Combine(Root, "program");
        public string InsightNt => Path.Combine(Root, "insight", "nt");
        public string Work => Path.Combine(Root, "work");
        public string ProgramData => Path.Combine(Root, "programdata");
        public Process Broker;
        public readonly DateTime Started = DateTime.UtcNow;
        private readonly int _port;
        private readonly int _eventPort;
        private readonly StringBuilder _output = new StringBuilder();

        public BuildService() : this(true)
        {
        }

        /// <summary>
        /// Passing false prepares the folders, config, install and ports but leaves Broker null.
        /// Dispose then only deletes the folder.
        /// </summary>
        internal BuildService(bool start)
        {
            Directory.CreateDirectory(ProgramDir);
            Directory.CreateDirectory(Work);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                // Only program files (.exe, .dll, .config, .so) are copied. The broker and the
                // install step then run from the copy, so the copy's config can be edited without
                // touching the test output.
                if (new[] { ".exe", ".dll", ".config", ".so" }.Contains(Path.GetExtension(file)))
                {
                    File.Copy(file, Path.Combine(ProgramDir, Path.GetFileName(file)));
                }
            }
            // Short request and heartbeat timeouts, so an unresponsive worker shows within seconds.
            var config = Path.Combine(ProgramDir, "PeldenorBuildServiceConsole.exe.config");
            var xml = XDocument.Load(config);
            foreach (var setting in xml.Descendants("setting"))
            {
                var name = (string)setting.Attribute("name");
                if (name == "requestTimeout" || name == "heartbeatTimeout")
                {
                    // The values are written as text: 2000 for requestTimeout and 1500 for
                    // heartbeatTimeout. Other settings stay as shipped.
                    setting.Element("value").Value = name == "requestTimeout" ? "2000" : "1500";
                }
            }
            xml.Save(config);

            // The install step lays out the tree under Root/insight from a JSON file in the test
            // output folder; its nt subfolder is later passed to the broker with -t. A nonzero
            // exit code fails construction before any port is chosen.
            var install = Run(Path.Combine(ProgramDir, "peldenor.dll"), $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "peldenor.json")}\" \"{Path.Combine(Root, "insight")}\"");
            install.WaitForExit();
            Assert.Equal(0, install.ExitCode);

            // The first two ports are kept for the client connection; the third goes only into the
            // config as the worker port.
            var ports = FreePorts(3);
            _port = ports[0];
            _eventPort = ports[1];
            var userConfig = Path.Combine(Root, "config", "Brisavia, Inc", "FDMBuildService");
            Directory.CreateDirectory(userConfig);
            File.WriteAllText(Path.Combine(userConfig, "config.json"),
                "{\"ZmqTransport\":{\"Host\":\"localhost\",\"Port\":" + ports[0] + ",\"EventPort\":" + ports[1] + ",\"WorkerPort\":" + ports[2] + "}}");

            if (start)
            {
                Start();
            }
        }

        private void Start()
        {
            // The -n 2 matches the two workers awaited below, and -t gives the tree folder laid
            // out by the install step.
            Broker = Run(Path.Combine(ProgramDir, "PeldenorBuildServiceConsole.exe"), $"-n 2 -t \"{InsightNt}\" -r");
            // The workers are up once one of them answers.
            var deadline = DateTime.UtcNow + Wait;
            // The service is ready when two live workers sit under the broker and a version
            // request is answered within two seconds. Each failed try sleeps 200 ms, and after 60
            // s the assertion fails and shows everything the processes printed.
            while (Workers().Count < 2 || !Answers())
            {
                Assert.True(DateTime.UtcNow < deadline, "The build service did not start: " + Output);
                Thread.Sleep(200);
            }
        }

        public string Output
        {
            get
            {
                // Lines are appended from the process event threads, so reading takes the same
                // lock.
                lock (_output)
                {
                    return _output.ToString();
                }
            }
        }

        private bool Answers()
        {
            using (var client = Connect())
            {
                return client.TryRequest(MessageType.GET_VERSION_REQ, new GetVersionRequest(), TimeSpan.FromSeconds(2), out _, out _);
            }
        }

        public Client Connect()
        {
            return new Client(_port, _eventPort);
        }

        /// <summary>
        /// mono program args, with this service's user config, data folders and program data.
        /// </summary>
        public Process Run(string program, string args)
        {
            // The working directory is Root, so relative paths in the children resolve inside the
            // temporary folder.
            var start = new ProcessStartInfo("mono", $"\"{program}\" {args}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Root
            };
            // These variables send the child's user config, user data and program data into the
            // root. MONO_IOMAP=all lets Mono match file names without regard to case and accept
            // backslash separators.
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Root, "config");
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Root, "data");
            start.EnvironmentVariables["STRATADATADIR"] = ProgramData;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            var process = new Process { StartInfo = start };
            // Both streams go into one buffer, one line per event. The handlers run on other
            // threads, hence the lock. Reading starts only after Start.
            process.OutputDataReceived += (s, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            process.ErrorDataReceived += (s, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>
        /// The broker's worker processes, by process id, with their identities.
        /// </summary>
        public Dictionary<int, string> Workers()
        {
            var workers = new Dictionary<int, string>();
            // Each numeric /proc entry is a process. The command name in stat sits in parentheses
            // and may contain spaces, so fields are read after the last ')'. For "812 (mono) S 790
            // ..." the text after ") " is "S 790 ...": its field 1, 790, is the parent pid, and
            // its first character, S, is the state.
            foreach (var dir in Directory.GetDirectories("/proc"))
            {
                if (!int.TryParse(Path.GetFileName(dir), out var pid))
                {
                    continue;
                }
                try
                {
                    var stat = File.ReadAllText(Path.Combine(dir, "stat"));
                    var parent = int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
                    var args = File.ReadAllText(Path.Combine(dir, "cmdline")).Split('\0');
                    // A worker is a child of this broker with a command-line argument ending in
                    // the worker program's name and a state other than Z. Zombies are left out, so
                    // a killed worker that has not been reaped no longer counts.
                    if (parent == Broker.Id && args.Any(a => a.EndsWith("SolleNorWorker.exe")) && stat.Substring(stat.LastIndexOf(')') + 2, 1) != "Z")
                    {
                        // The identity is the argument after --identity in the NUL-separated
                        // command line.
                        workers[pid] = args[Array.IndexOf(args, "--identity") + 1];
                    }
                }
                catch (IOException)
                {
                    // The process ended while it was being read.
                }
            }
            return workers;
        }

        [DllImport("libc", EntryPoint = "kill", SetLastError = true)]
        private static extern int SendSignal(int pid, int signal);

        /// <summary>
        /// These are the Linux signal numbers for kill, continue and stop. Signal fails the test if
        /// kill reports an error.
        /// </summary>
        public const int SigKill = 9, SigCont = 18, SigStop = 19;

        public static void Signal(int pid, int signal)
        {
            Assert.Equal(0, SendSignal(pid, signal));
        }

        private static int[] FreePorts(int count)
        {
            // Binding to port 0 lets the OS choose a port. All the listeners are open at once, so
            // the ports differ, and they are closed again so the service can bind them.
            var listeners = Enumerable.Range(0, count).Select(i => new TcpListener(IPAddress.Loopback, 0)).ToList();
            listeners.ForEach(l => l.Start());
            var ports = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
            listeners.ForEach(l => l.Stop());
            return ports;
        }

        public string WriteBoxStl(string name, double x, double y, double z)
        {
            var path = Path.Combine(Work, name);
            // Corner i takes its x, y and z from bits 0, 1 and 2: corner 5 (binary 101) is (x, 0,
            // z). Each face lists four corners in order around its edge.
            var c = Enumerable.Range(0, 8).Select(i => new[] { (i & 1) * x, ((i >> 1) & 1) * y, ((i >> 2) & 1) * z }).ToArray();
            int[][] faces = { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } };
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // The file is binary STL: an 80-byte header, a 32-bit triangle count, then for
                // each triangle a 12-byte normal (left zero), three vertices of three floats and a
                // 2-byte attribute. Twelve triangles give 80 + 4 + 12 × 50 = 684 bytes.
                writer.Write(new byte[80]);
                writer.Write(12u);
                foreach (var f in faces)
                {
                    // Each quad is split along its f0 to f2 diagonal into two triangles, so six
                    // faces give the 12 written in the count.
                    foreach (var t in new[] { new[] { f[0], f[1], f[2] }, new[] { f[0], f[2], f[3] } })
                    {
                        writer.Write(new byte[12]);
                        foreach (var v in t)
                        {
                            writer.Write((float)c[v][0]);
                            writer.Write((float)c[v][1]);
                            writer.Write((float)c[v][2]);
                        }
                        writer.Write((ushort)0);
                    }
                }
            }
            return path;
        }

        public void Dispose()
        {
            if (Broker != null)
            {
                // Worker ids are gathered before the broker is killed, because Workers matches on
                // the broker as parent. Workers left behind after it dies would no longer have it
                // as parent.
                var workers = Workers().Keys.ToList();
                if (!Broker.HasExited)
                {
                    Broker.Kill();
                    Broker.WaitForExit();
                }
                foreach (var pid in workers)
                {
                    // Unlike in Signal, the result is not checked, so a worker that has already
                    // exited does not fail cleanup.
                    SendSignal(pid, SigKill);
                }
            }
            try
            {
                // An IOException while deleting is swallowed, so cleanup does not fail the test.
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// A client of the broker: a dealer with a text identity for requests and a subscriber for
    /// events.
    /// </summary>
    public sealed class Client : IDisposable
    {
        private readonly DealerSocket _dealer = new DealerSocket();
        private readonly SubscriberSocket _events = new SubscriberSocket();

        public readonly string Id = Guid.NewGuid().ToString();

        /// <summary>
        /// Runs once before the first Client is built, so the serializer is initialized before
        /// Send, Receive or Events use it.
        /// </summary>
        static Client()
        {
            FdmBuildServiceProtobufSerializer.Initialize();
        }

        public Client(int port, int eventPort)
        {
            // The identity is the UTF-8 bytes of Id. Events keeps only published messages whose
            // first frame is this Id.
            _dealer.Options.Identity = Encoding.UTF8.GetBytes(Id);
            _dealer.Connect($"tcp://127.0.0.1:{port}");
            // Subscribes to every topic and leaves the filtering to Events.
            _events.SubscribeToAnyTopic();
            _events.Connect($"tcp://127.0.0.1:{eventPort}");
        }

        public string Send(MessageType type, object message, string requestId = null)
        {
            requestId = requestId ?? Guid.NewGuid().ToString();
            var request = new NetMQMessage();
            // Three frames: request id, encoded type code, encoded body. Receive reads replies in
            // the same frame order.
            request.Append(requestId);
            request.Append(ProtobufSerializer<MessageType, EventType>.SerializeMessageType(type));
            request.Append(ProtobufSerializer<MessageType, EventType>.SerializeMessage(message));
            _dealer.SendMultipartMessage(request);
            return requestId;
        }

        /// <summary>
        /// The next reply: its request id, type and message.
        /// </summary>
        public Tuple<string, MessageType, object> Receive(TimeSpan wait)
        {
            NetMQMessage reply = null;
            if (!_dealer.TryReceiveMultipartMessage(wait, ref reply))
            {
                // Returns null on timeout, which TryRequest treats as no reply.
                return null;
            }
            var type = ProtobufSerializer<MessageType, EventType>.DeserializeMessageType(reply[1].ToByteArray());
            return Tuple.Create(reply[0].ConvertToString(), type, ProtobufSerializer<MessageType, EventType>.DeserializeMessage(type, reply[2].ToByteArray()));
        }

        public bool TryRequest(MessageType type, object message, TimeSpan wait, out MessageType replyType, out object reply)
        {
            var id = Send(type, message);
            var received = Receive(wait);
            // Replies to other request ids, such as late ones from earlier calls, are dropped.
            // Each Receive waits the full time again, so the total wait can exceed it.
            while (received != null && received.Item1 != id)
            {
                received = Receive(wait);
            }
            // With no reply, the type is 0 and the reply is null.
            replyType = received?.Item2 ?? 0;
            reply = received?.Item3;
            return received != null;
        }

        /// <summary>
        /// Sends a request and returns its reply of the expected type; an error reply fails.
        /// </summary>
        public T Request<T>(MessageType type, object message, MessageType expected)
        {
            Assert.True(TryRequest(type, message, BuildService.Wait, out var replyType, out var reply), "No reply to " + type);
            // On a wrong reply type, the failure text includes the error message when the reply is
            // an ErrorResponse.
            Assert.True(replyType == expected, type + " was answered with " + replyType + ": " + (reply as ErrorResponse)?.error_message);
            return (T)reply;
        }

        /// <summary>
        /// The events published so far for this client's request.
        /// </summary>
        public List<EventType> Events(string requestId, TimeSpan wait)
        {
            var events = new List<EventType>();
            NetMQMessage message = null;
            // The first wait is the caller's; after each message it drops to 200 ms, so collection
            // ends 200 ms after the last message. Events for other clients or requests are read
            // and discarded.
            while (_events.TryReceiveMultipartMessage(wait, ref message))
            {
                if (message[0].ConvertToString() == Id && message[1].ConvertToString() == requestId)
                {
                    events.Add(ProtobufSerializer<MessageType, EventType>.DeserializeEventType(message[2].ToByteArray()));
                }
                wait = TimeSpan.FromMilliseconds(200);
            }
            return events;
        }

        public void Dispose()
        {
            _dealer.Dispose();
            _events.Dispose();
        }
    }
}
