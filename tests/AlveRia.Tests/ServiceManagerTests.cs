/*
 * Sends two echo requests through the API binding and checks its counting metric in the service's
 * JSON metrics.
 */
using System.Linq;
using System.Threading.Tasks;
using AlveRia.Transports;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AlveRia.Tests
{
    public class ServiceManagerTests
    {
        [Fact]
        public async Task MetricsCountHandledRequestsPerMessageType()
        {
            EchoSerializer.Initialize();
            var service = new EchoService();
            var binding = new EchoApiBinding(service, new EchoEventBinding(service), "MetricsTest");
            for (var i = 0; i < 2; i++)
            {
                // Two ECHO_REQ requests, so the Requests meter under that type should count 2.
                await binding.HandleRequest(new Request<EchoMessageType>("client", "req-" + i, EchoMessageType.ECHO_REQ, new Text { text = "x" }));
            }

            var metrics = JObject.Parse(await service.GetMetrics());
            // The path runs from the binding name, through the HandleRequest context, to the
            // message type name.
            var echo = metrics.SelectToken("ChildMetrics[?(@.Context == 'MetricsTest')].ChildMetrics[?(@.Context == 'HandleRequest')].ChildMetrics[?(@.Context == 'ECHO_REQ')]");
            Assert.Equal(2, (int)echo["Meters"].Single(m => (string)m["Name"] == "Requests")["Count"]);
        }
    }
}
