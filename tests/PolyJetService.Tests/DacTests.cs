/*
 * Drives the DAC endpoints of the shared service with one box model named bone and a painting JSON
 * that fills it with a black pattern in white: opening a session, reading material limitations,
 * rendering one slice, an anatomy slice or all slices, and closing. Request builds every DAC body
 * from the tray, a session id and a slice range, and the SessionId from OpenSession is reused by
 * the later calls. Two endpoints need no session: one saves the painting to a file starting with
 * ENC-, the other mails a file, which Receive catches as a small SMTP server on loopback port 587.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PolyJetService.Tests
{
    [Collection("PolyJetService")]
    public class DacTests
    {
        // One cubes painting: RigidBlack cubes of 1 mm, 1 mm apart, in RigidWhite.
        private const string Painting = "{\"id\":\"anatomy1\",\"Layers\":[{\"Name\":\"bone\",\"Position\":{\"start\":0,\"end\":10},\"Blending\":{\"topLayer\":0,\"bottomLayer\":0}," +
            "\"NoiseFunction\":{\"FunctionType\":\"CUBES\",\"NoiseModulationEnabled\":\"false\",\"Material\":\"RigidBlack\",\"BackgroundMaterial\":\"RigidWhite\",\"CubeSize\":1,\"CubesDistance\":1,\"Rotation\":\"{\\\"x\\\":0,\\\"y\\\":0,\\\"z\\\":0}\"}}],\"SavedDigitalMaterials\":[]}";

        private readonly PolyJetServiceFixture service;

        public DacTests(PolyJetServiceFixture service)
        {
            this.service = service;
        }

        // One spheres painting: RigidBlack spheres covering 30 % of RigidWhite.
        private const string Spheres = "{\"id\":\"anatomy2\",\"Layers\":[{\"Name\":\"bone\",\"Position\":{\"start\":0,\"end\":10},\"Blending\":{\"topLayer\":0,\"bottomLayer\":0}," +
            "\"NoiseFunction\":{\"FunctionType\":\"SPHERE\",\"NoiseModulationEnabled\":\"false\",\"SphereMaterial\":\"RigidBlack\",\"BackgroundMaterial\":\"RigidWhite\",\"NumberSpheresPerCell\":1,\"SphereCoveragePercentage\":30,\"Rotation\":\"{\\\"x\\\":0,\\\"y\\\":0,\\\"z\\\":0}\"}}],\"SavedDigitalMaterials\":[]}";

        /// <summary>
        /// Resolution is 1 on every axis and the model depth 10; every call names all.json for its
        /// JSON output, and output is only needed by the all-slices render.
        /// </summary>
        private JObject Request(JObject tray, int sessionId, uint from, uint to, string output = null, string painting = Painting)
        {
            return JObject.FromObject(new { TrayDescription = tray, SessionId = sessionId, DacInputJSON = painting, ResolutionX = 1, ResolutionY = 1, ResolutionZ = 1, FromSlice = from, ToSlice = to, ModelDepth = 10, SlicesOutputPath = output, JsonOutputPath = service.File("all.json") });
        }

        [Fact]
        public void ASessionGivesLimitationsAndSlicesUntilClosed()
        {
            // The bone carries long-bone data along x and a model depth, and the tray has both
            // painting resins loaded.
            var bone = JObject.FromObject(service.Box("bone", 20, 10, 4));
            bone["LongBoneData"] = JObject.FromObject(new { LongAxisDir = new[] { 1f, 0, 0 }, Length = 20f, PlanePoint = new[] { 0f, 0, 0 } });
            bone["ModelDepth"] = 10;
            var tray = service.Tray(bone);
            tray["LoadedMaterials"]["TrayMaterials"] = new JArray("RigidWhite", "RigidBlack");

            // The open call is given session 0, and the reply's SessionId is passed to every later
            // call.
            var opened = service.Call("DAC/OpenSession/dac1", Request(tray, 0, 0, 0));
            int session = (int)opened["SessionId"];
            // Four slices, matching the 0 to 3 range rendered below into four PNG files.
            Assert.Equal(4, (int)opened["NumberOfSlices"]);

            var limitations = service.Call("DAC/DacLimitations/dac2", Request(tray, session, 0, 0));
            // $.. searches the whole reply for a property named 1 and the first match is checked.
            Assert.Equal(0.125, (double)limitations.SelectTokens("$..['1']").First(), 3);

            var slice = service.Call("DAC/RenderDACSlice/dac3", Request(tray, session, 1, 1));
            // The slice comes back as a base64 image, decoded into a Bitmap to check its width.
            using (var image = new System.Drawing.Bitmap(new MemoryStream(Convert.FromBase64String((string)slice["SliceImage"]))))
            {
                Assert.Equal(490, image.Width);
            }

            var anatomy = Request(tray, session, 2, 2);
            // Assignments maps the model name bone to the painting it receives.
            anatomy["Assignments"] = new JObject { ["bone"] = Painting };
            Assert.Equal(0, (int)service.Call("DAC/RenderDigitalAnatomySlice/dac4", anatomy)["DacErrorCode"]);

            var folder = service.File("dacslices");
            var all = service.Call("DAC/RenderDACAllSlices/dac5", Request(tray, session, 0, 3, folder));
            Assert.Equal(4, Directory.GetFiles(folder, "*.png").Length);
            // Rendering all slices also writes all.json, whose text starts with ENC-.
            Assert.StartsWith("ENC-", File.ReadAllText(service.File("all.json")));

            Assert.Equal(0, (int)service.Call("DAC/CloseSession/dac6", Request(tray, session, 0, 0))["DacErrorCode"]);
            // Closing a session that is already closed gives error code 1 instead of 0.
            Assert.Equal(1, (int)service.Call("DAC/CloseSession/dac7", Request(tray, session, 0, 0))["DacErrorCode"]);
        }

        [Fact]
        public void SphereLimitationsSplitTheResinsByTheCoverage()
        {
            var bone = JObject.FromObject(service.Box("bone", 20, 10, 4));
            bone["ModelDepth"] = 10;
            var tray = service.Tray(bone);
            tray["LoadedMaterials"]["TrayMaterials"] = new JArray("RigidWhite", "RigidBlack");
            int session = (int)service.Call("DAC/OpenSession/dac8", Request(tray, 0, 0, 0, painting: Spheres))["SessionId"];

            var limitations = service.Call("DAC/DacLimitations/dac9", Request(tray, session, 0, 0, painting: Spheres));
            // '2' gets the 30 % sphere coverage and '1' the remaining 70 %, so the two sum to 1.
            Assert.Equal(0.3, (double)limitations.SelectTokens("$..['2']").First(), 3);
            Assert.Equal(0.7, (double)limitations.SelectTokens("$..['1']").First(), 3);
            service.Call("DAC/CloseSession/dac10", Request(tray, session, 0, 0));
        }

        [Fact]
        public void SaveDacJsonWritesTheEncryptedSlicerJson()
        {
            var path = service.File("saved.json");
            // No tray or session here: only the painting, the long-bone length and the model
            // depth.
            Assert.True((bool)service.Call("DAC/SaveDacJson", new { DacInputJSON = Painting, JsonOutputPath = path, LongBoneData = new { Length = 20f }, ModelDepth = 10f }));
            Assert.StartsWith("ENC-", File.ReadAllText(path));
        }

        [Fact]
        public void SendAdmToEmailHandsTheMailToTheSmtpServerOfThisMachine()
        {
            var attachment = service.File("scan.adm");
            File.WriteAllText(attachment, "adm data");
            // The listener is started before the call so the service's connection to port 587 is
            // not refused.
            var listener = new TcpListener(IPAddress.Loopback, 587);
            listener.Start();
            try
            {
                // The SMTP session runs on another thread so it can answer while Call waits for
                // the service's reply.
                var received = Task.Run(() => Receive(listener));
                Assert.True((bool)service.Call("DAC/SendAdmToEmail", new { UserFullName = "Tester", UserContactEmail = "tester@localhost", SendToEmail = "lab@localhost", EmailSubject = "Scan", EmailBody = "See attached", EmailAttachmentsUrls = new[] { attachment } }));
                // Result waits for the SMTP session to end and surfaces any failure in Receive as
                // an exception.
                var mail = received.Result;
                Assert.Contains("RCPT TO:<lab@localhost>", mail);
                Assert.Contains("scan.adm", mail);
            }
            finally
            {
                // Stopping releases the port even when an assert fails.
                listener.Stop();
            }
        }

        /// <summary>One SMTP session that accepts any login, and its transcript.</summary>
        private static string Receive(TcpListener listener)
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // ASCII both ways, CRLF line ends and auto flush, so each reply reaches the client
                // as soon as it is written.
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var transcript = new StringBuilder();
                // An SMTP server speaks first, with the 220 greeting.
                writer.WriteLine("220 localhost ESMTP");
                string line;
                // Every client line goes into the transcript; the server's replies do not.
                while ((line = reader.ReadLine()) != null)
                {
                    transcript.AppendLine(line);
                    // Commands are compared upper-cased, so ehlo and EHLO match alike.
                    var command = line.ToUpperInvariant();
                    // The EHLO reply is two lines, the last advertising AUTH so the client goes on
                    // to log in.
                    if (command.StartsWith("EHLO")) writer.WriteLine("250-localhost\r\n250 AUTH PLAIN LOGIN");
                    else if (command.StartsWith("AUTH")) writer.WriteLine("235 accepted");
                    else if (command == "DATA")
                    {
                        // After 354 the message body is read up to the line holding only a dot,
                        // and its lines go into the transcript too, which is where the attachment
                        // name shows up.
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != null && line != ".") transcript.AppendLine(line);
                        writer.WriteLine("250 queued");
                    }
                    else if (command == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 OK");
                }
                // The session ends on QUIT or when the client closes the connection, and the
                // transcript covers both cases.
                return transcript.ToString();
            }
        }
    }
}
