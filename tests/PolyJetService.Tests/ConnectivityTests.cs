/*
 * Checks the HTTP Connectivity endpoints of the service shared through the PolyJetService
 * collection: readiness, version strings, the printer and enum lists read from its database, the
 * computer spec and cancelling. Each read goes through Get, which fails the test on any status
 * other than 200 and parses the body as JSON. The last test starts its own silent instance and
 * expects it to exit after a release request.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PolyJetService.Tests
{
    [Collection("PolyJetService")]
    public class ConnectivityTests
    {
        private readonly PolyJetServiceFixture service;

        public ConnectivityTests(PolyJetServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Adds the Connectivity route prefix, so callers pass only the action and its argument.
        /// </summary>
        private JToken Get(string path)
        {
            var answer = service.Get("Connectivity/" + path);
            Assert.Equal(HttpStatusCode.OK, answer.Item1);
            return JToken.Parse(answer.Item2);
        }

        [Fact]
        public void AnswersReadyAndTheVersionsOfItsSettings()
        {
            Assert.Equal("OK", (string)Get("GetIsReady/"));
            Assert.Equal("1.0.0", (string)Get("GetApiServiceVersion/"));
            Assert.Equal("1.0.0", (string)Get("GetJobManagerCompatibleApiVersion/"));
        }

        [Fact]
        public void ListsThePrintersOfTheDatabaseWithoutTheirResins()
        {
            var printer = Get("SupportedPrinters/").Single();
            Assert.Equal("PJ_Studio", (string)printer["PrinterName"]);
            // Exactly one printer, whose print modes have the ids 1 and 2 in that order.
            Assert.Equal(new[] { 1, 2 }, printer["PrintModesParameters"].Select(m => (int)m["Id"]));
            // Indexing a JObject by a missing name gives null, so Resins must be left out of the
            // listing.
            Assert.Null(printer["Resins"]);
        }

        [Fact]
        public void ListsTheEnumsAndTheTablesOfTheDatabase()
        {
            var enums = Get("GetPJEnums/");
            Assert.Contains(enums["TrayStates"], s => (string)s["Name"] == "Printing");
            Assert.Equal("Standard", (string)enums["TrayTypes"].Single()["Name"]);
            Assert.Equal("None", (string)enums["GridStyles"].Single()["Name"]);
        }

        [Fact]
        public void GivesTheComputerSpecWithoutAnOpenGLVersionWhereNoneIsRead()
        {
            var spec = Get("GetComputerSpec/");
            Assert.False((bool)spec["IsGpuDriverUpToDate"]);
        }

        [Fact]
        public void CancelOfAnUnknownOperationIsRefused()
        {
            // An unknown operation id is answered with 200 and false rather than an error status.
            Assert.False((bool)Get("CancelOperation/no-such-operation"));
        }

        [Fact]
        public void ASilentServiceGivenItsPortAsTheNextArgumentEndsWhenAskedToReleaseItsResources()
        {
            // A second instance with its own fixture, run silently with its port right after
            // /port.
            using (var silent = new PolyJetServiceFixture("/silent /port {0}"))
            {
                Assert.Equal(HttpStatusCode.OK, silent.Send("PUT", "Connectivity/AskApiToReleaseResources", "").Item1);
                // The PUT must be answered first, and the process must then exit within 30
                // seconds.
                Assert.True(silent.WaitForExit(30000), "the service kept running after the exit request");
            }
        }
    }
}
