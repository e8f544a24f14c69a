/*
 * Tests the NLog Raygun target. NLog builds the target from an XML configuration while the item
 * factory hands back a target wired to a recording fake. The fake serves as both client factory
 * and client, recording the API key it was created with, events sent asynchronously with their
 * tags and extra data, and exceptions sent at once. The tests check level filtering, tags, ignored
 * exception types, wrapping of events without an exception, and what happens around Stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mindscape.Raygun4Net.Messages;
using NLog.Config;
using Xunit;

namespace NLog.RaygunReporter.Tests
{
    public class RaygunTargetTests
    {
        /// <summary>
        /// CreateClient returns this same object, so whatever the target sends lands in the lists
        /// the test reads.
        /// </summary>
        private class RecordingClient : IRaygunClient, IRaygunClientFactory
        {
            public readonly List<Tuple<Exception, IList<string>, IDictionary>> Sent = new List<Tuple<Exception, IList<string>, IDictionary>>();
            public readonly List<Exception> SentNow = new List<Exception>();
            public string ApiKey;

            public IRaygunClient CreateClient(string apiKey, string version, RaygunIdentifierMessage identifier)
            {
                ApiKey = apiKey;
                return this;
            }

            public void SendNow(Exception error, IList<string> exceptionTags, IDictionary extraData) => SentNow.Add(error);

            public void SendAsync(Exception exception, IList<string> exceptionTags, IDictionary extraData) => Sent.Add(Tuple.Create(exception, exceptionTags, extraData));
        }

        // NLog builds the target from this configuration as a program's NLog.config would; only the
        // client factory is the test's.
        private static Logger LoggerWithRaygunTarget(RecordingClient client) => LoggerWithRaygunTarget(client, out _);

        private static Logger LoggerWithRaygunTarget(RecordingClient client, out RaygunTarget target)
        {
            // Replaces the instance creator on the shared default factory. Each call swaps in its
            // own client, and every other type is created with Activator.
            ConfigurationItemFactory.Default.CreateInstance = type => type == typeof(RaygunTarget) ? new RaygunTarget(client) : Activator.CreateInstance(type);
            var config = XmlLoggingConfiguration.CreateFromXmlString(@"
<nlog throwConfigExceptions='true'>
  <extensions><add assembly='NLog.RaygunReporter' /></extensions>
  <targets>
    <target name='raygun' type='Raygun' ApiKey='test-key' Tags='printers,service' IgnoredExceptions='System.TimeoutException'
            layout='${message}' NoExceptionLayout='${level:uppercase=true}|${logger}|${message}' />
  </targets>
  <rules><logger name='*' minlevel='Error' writeTo='raygun' /></rules>
</nlog>");
            // Hands the built target to the tests, so they can call Stop and write events
            // directly.
            target = config.FindTargetByName<RaygunTarget>("raygun");
            return new LogFactory(config).GetLogger("Jobs");
        }

        [Fact]
        public void ErrorEventIsSentWithItsTags()
        {
            var client = new RecordingClient();
            var logger = LoggerWithRaygunTarget(client);

            // Info is below the rule's Error minimum, so only the Error event reaches the target.
            logger.Info("below the rule's level");
            logger.Error(new InvalidOperationException("printer gone"), "job failed");

            var sent = Assert.Single(client.Sent);
            Assert.Equal("test-key", client.ApiKey);
            Assert.Equal("printer gone", sent.Item1.Message);
            // The rendered message travels in the exception's Data under "RaygunDetails", while
            // the exception keeps its own message.
            Assert.Equal("job failed", sent.Item1.Data["RaygunDetails"]);
            // The tags from the config are followed by the logger name.
            Assert.Equal(new[] { "printers", "service", "Jobs" }, sent.Item2);
            // The current process id is sent as a string in the extra data.
            Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), sent.Item3["ProcessId"]);
        }
    
        [Fact]
        public void IgnoredExceptionIsNotSentAndPlainMessageIsWrapped()
        {
            var client = new RecordingClient();
            var logger = LoggerWithRaygunTarget(client);

            // A TimeoutException is skipped whether it stands alone, fills an AggregateException
            // or is an inner exception.
            logger.Error(new TimeoutException("slow printer"), "poll failed");
            logger.Error(new AggregateException(new TimeoutException("a"), new TimeoutException("b")), "all polls failed");
            logger.Error(new InvalidOperationException("outer", new TimeoutException("inner")), "wrapped");
            logger.Error("no exception at all");

            // Only the event without an exception is sent. It is wrapped in a RaygunException
            // whose message is rendered by NoExceptionLayout as level, logger and message.
            var sent = Assert.Single(client.Sent);
            Assert.IsType<RaygunException>(sent.Item1);
            Assert.Equal("ERROR|Jobs|no exception at all", sent.Item1.Message);
        }
    
        [Fact]
        public void CrashIsSentAtStopAndLaterEventsAreNot()
        {
            var client = new RecordingClient();
            var logger = LoggerWithRaygunTarget(client, out var target);

            var crash = new InvalidOperationException("unhandled");
            // The first Stop sends its exception at once with SendNow. The second Stop and any
            // later log events send nothing.
            target.Stop(crash);
            target.Stop(new Exception("second stop"));
            logger.Error(new Exception("after stop"), "too late");

            Assert.Equal(new[] { crash }, client.SentNow);
            Assert.Empty(client.Sent);
        }

        [Fact]
        public void EveryEventIsReportedWrittenBeforeAndAfterStop()
        {
            var client = new RecordingClient();
            LoggerWithRaygunTarget(client, out var target);
            var written = new List<Exception>();

            // Each continuation receives null when the write completes without error.
            target.WriteAsyncLogEvent(new LogEventInfo(LogLevel.Error, "Jobs", "job failed").WithContinuation(written.Add));
            target.Stop(null);
            target.WriteAsyncLogEvents(new LogEventInfo(LogLevel.Error, "Jobs", "too late").WithContinuation(written.Add));

            // The write after Stop also completes with null, although only the first event was
            // sent.
            Assert.Equal(new Exception[] { null, null }, written);
            Assert.Single(client.Sent);
        }
    }
}
