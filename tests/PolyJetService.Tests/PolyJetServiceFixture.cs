/*
 * Runs the PolyJet service as a separate process for tests. The constructor copies the test's
 * build output into a fresh temporary Home folder and rewrites the copied app config so its
 * WebSocket ports, log folder and calibration folder point there. It then launches the executable
 * under mono and polls the readiness route until it answers. Tests reach the service over HTTP on
 * Port through Get, Send and Call, and build request bodies with Tray and Box, which write STL
 * files under Home. Dispose sends "-1" on standard input, kills the process if it has not exited
 * within 15 seconds, then deletes Home.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Tests.Shared.TestPorts;

namespace PolyJetService.Tests
{
    /// <summary>
    /// Starts PolyJetService.exe from a copy of its folder, on free ports of this machine, with its
    /// logs, calibration folder and printer database under a temporary folder; stops it with "-1".
    /// </summary>
    public class PolyJetServiceFixture : IDisposable
    {
        /// <summary>
        /// A new GUID per fixture keeps each instance's copy, logs and files apart, so a test that
        /// starts its own fixture does not touch the shared one's folder. Field initialisers run
        /// before the constructor body, so Home and both ports are set before anything is copied or
        /// configured.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "pj-" + Guid.NewGuid().ToString("N"));
        public readonly int Port = FreePort();
        public readonly int WsPort = FreePort();
        public string CalibrationFolder { get { return Path.Combine(Home, "patterns"); } }
        private readonly Process process;
        /// <summary>
        /// Every request blocks on .Result, so this timeout is what turns a hung call into an
        /// exception after a minute instead of stalling the test run.
        /// </summary>
        private readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>
        /// The quotes keep "/port N" together as one command-line argument; {0} becomes Port, so
        /// port 5123 gives "\"/port 5123\"".
        /// </summary>
        public PolyJetServiceFixture() : this("\"/port {0}\"")
        {
        }

        /// <summary>Starts the service with these arguments, {0} standing for its port.</summary>
        internal PolyJetServiceFixture(string arguments)
        {
            var bin = Path.Combine(Home, "bin");
            // Trimming a trailing separator makes built.Length + 1 skip exactly one separator
            // below: with built "/t/out" and file "/t/out/sub/a.dll", the relative part is
            // "sub/a.dll", which is recreated under bin.
            var built = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(bin, file.Substring(built.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                System.IO.File.Copy(file, target);
            }
            // Created before launch so the calibration folder written into the config already
            // exists when the service starts.
            Directory.CreateDirectory(CalibrationFolder);
            var configFile = Path.Combine(bin, "PolyJetService.exe.config");
            var config = XDocument.Load(configFile);
            // Sets the value of the single <add> element with the given key; Single throws if the
            // key is missing or repeated, so a config without these keys stops the fixture before
            // the service starts.
            Action<string, string> set = (key, value) => config.Descendants("add").Single(e => (string)e.Attribute("key") == key).SetAttributeValue("value", value);
            set("ApiWsPort", WsPort.ToString());
            set("ApiSecondWsPort", FreePort().ToString());
            set("LoggerFolder", Path.Combine(Home, "logs"));
            set("TavorCalibrationPatternFolder", CalibrationFolder);
            // Saved before launch so the service reads the rewritten ports and folders.
            config.Save(configFile);

            // Teeth classification renders through OpenGL: without a display, on a virtual one.
            var command = "mono \"" + Path.Combine(bin, "PolyJetService.exe") + "\" " + string.Format(arguments, Port);
            // With no DISPLAY and xvfb-run present, the whole command runs under xvfb-run, whose
            // -a picks a free display number; otherwise Substring(5) drops the leading "mono " so
            // mono receives only the quoted path and arguments.
            var startInfo = Environment.GetEnvironmentVariable("DISPLAY") == null && System.IO.File.Exists("/usr/bin/xvfb-run")
                ? new ProcessStartInfo("xvfb-run", "-a " + command) : new ProcessStartInfo("mono", command.Substring(5));
            startInfo.UseShellExecute = false;
            // Standard input stays open so Dispose can send the "-1" stop command.
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            // Relative paths the service uses resolve inside Home.
            startInfo.WorkingDirectory = Home;
            // Mono's path-mapping setting, letting it resolve file paths regardless of letter case
            // and separator style.
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(startInfo);
            // Output is read asynchronously into an empty handler so the redirected pipe is
            // drained and discarded; an unread pipe can fill and block the service's writes.
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            // Up to 100 attempts 300 ms apart, about 30 seconds plus request time; any exception,
            // such as a refused connection while the service is still starting, counts as not
            // ready yet.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // The body is a JSON string, so the quotes are part of the expected text.
                    if (Get("Connectivity/GetIsReady/").Item2 == "\"OK\"")
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
                Thread.Sleep(300);
            }
            throw new Exception("PolyJetService did not start");
        }

        public bool WaitForExit(int milliseconds)
        {
            return process.WaitForExit(milliseconds);
        }

        public string File(string name)
        {
            return Path.Combine(Home, name);
        }

        /// <summary>
        /// Returns the status and body without checking the status, so tests can assert on error
        /// answers.
        /// </summary>
        public Tuple<HttpStatusCode, string> Get(string path)
        {
            var response = http.GetAsync(Url(path)).Result;
            return Tuple.Create(response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        public Tuple<HttpStatusCode, string> Send(string method, string path, object body)
        {
            // A string body is sent as is, so an empty string sends an empty body; anything else
            // is serialised to JSON. Either way the content is marked application/json in UTF-8.
            var content = new StringContent(body is string ? (string)body : JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = http.SendAsync(new HttpRequestMessage(new HttpMethod(method), Url(path)) { Content = content }).Result;
            return Tuple.Create(response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>PUT (or another verb) that must answer 200; its JSON body.</summary>
        public JToken Call(string path, object body, string method = "PUT")
        {
            var answer = Send(method, path, body);
            if (answer.Item1 != HttpStatusCode.OK)
            {
                throw new Exception(path + " answered " + answer.Item1 + ": " + answer.Item2);
            }
            // A 200 whose body is not JSON still throws here, from JToken.Parse.
            return JToken.Parse(answer.Item2);
        }

        /// <summary>A tray on the catalogue's printer, RigidWhite on GelSupport, packing to print mode 1.</summary>
        public JObject Tray(params object[] items)
        {
            // With no items, TrayItems is an empty array; PackUrl points under Home so packed
            // files stay in the temporary folder.
            return JObject.FromObject(new
            {
                TrayId = "tray1",
                PrinterDescription = new { GenderName = "PJ_Studio", PrinterId = "printer1" },
                LoadedMaterials = new { TrayMaterials = new[] { "RigidWhite" }, TraySupports = new[] { "GelSupport" } },
                UserPreferences = new { slicerID = 2 },
                PackParams = new { PackUrl = File("packed/tray1.Zalnevik"), PrintMode = 1 },
                TrayItems = items
            });
        }

        /// <summary>An item of an ASCII STL box of the given size, placed at x, y.</summary>
        public object Box(string id, double sizeX, double sizeY, double sizeZ, double x = 10, double y = 10)
        {
            var path = File(id + ".stl");
            WriteBox(path, sizeX, sizeY, sizeZ);
            // Matrix is a 4×4 transform with the translation in the last column: x, y, and 0 for
            // z.
            return new { Id = id, ModelUrl = path, Material = "RigidWhite", Matrix = new[] { new[] { 1, 0, 0, x }, new[] { 0, 1, 0, y }, new[] { 0, 0, 1, 0.0 }, new[] { 0, 0, 0, 1.0 } } };
        }

        public static void WriteBox(string path, double sx, double sy, double sz)
        {
            // Corners 0–3 form the bottom at z 0 and 4–7 the top at sz, each going round from the
            // origin.
            var v = new[] { new[] { 0, 0, 0.0 }, new[] { sx, 0, 0.0 }, new[] { sx, sy, 0.0 }, new[] { 0.0, sy, 0.0 }, new[] { 0.0, 0.0, sz }, new[] { sx, 0.0, sz }, new[] { sx, sy, sz }, new[] { 0.0, sy, sz } };
            // Twelve triangles, two per side, each given as three corner indices: 36 entries in
            // all.
            var faces = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 1, 2, 6, 1, 6, 5, 2, 3, 7, 2, 7, 6, 3, 0, 4, 3, 4, 7 };
            var stl = new StringBuilder("solid box\n");
            for (int f = 0; f < faces.Length; f += 3)
            {
                // Normals are written as zero; only the vertices carry the shape.
                stl.Append("facet normal 0 0 0\nouter loop\n");
                for (int k = 0; k < 3; k++)
                {
                    // InvariantCulture keeps '.' as the decimal separator, so a size of 2.5 is
                    // written 2.5 even on a comma-decimal machine.
                    stl.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "vertex {0} {1} {2}\n", v[faces[f + k]][0], v[faces[f + k]][1], v[faces[f + k]][2]);
                }
                stl.Append("endloop\nendfacet\n");
            }
            System.IO.File.WriteAllText(path, stl.Append("endsolid box\n").ToString());
        }

        public void Dispose()
        {
            // Failures while stopping are ignored so the folder is still deleted, for example when
            // the service has already exited and its input can no longer be written.
            try
            {
                process.StandardInput.WriteLine("-1");
                if (!process.WaitForExit(15000))
                {
                    process.Kill();
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // Recursive, removing the copied binaries, the logs and every file the tests
                // wrote.
                Directory.Delete(Home, true);
            }
            catch (Exception)
            {
            }
        }

        private string Url(string path)
        {
            return "http://localhost:" + Port + "/" + path;
        }
    }

    /// <summary>
    /// xUnit creates one fixture for all test classes marked [Collection("PolyJetService")] before
    /// the first of them runs, and disposes it after the last; tests in one collection do not run
    /// in parallel, so they share one running service and one Home.
    /// </summary>
    [Xunit.CollectionDefinition("PolyJetService")]
    public class PolyJetServiceCollection : Xunit.ICollectionFixture<PolyJetServiceFixture>
    {
    }
}
