/*
 * Runs a named-pipe server that takes one request per connection, pulls a printer serial number
 * out of a "command:serial" message, and asks the gatherer API to run an on-demand gather for it.
 * Listen builds the pipe with its access rules and starts an asynchronous wait for a client. The
 * callback reads one message and answers OK, UNSUPPORTED or ERROR, then disposes the pipe and
 * calls Listen again, so a fresh instance waits for the next client. SetConfiguration must run
 * before Listen, because the pipe name, buffer size, allowed command and error tracker all come
 * from it.
 */
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using Gatherer.CustomExceptions;
using Gatherer.Facade;
using GathererRefactor.Configuration;
using log4net;

namespace Gatherer
{
    public class GathererOnDemandPipeServer :IPipeServer
    {
        private readonly IGathererApi _gathererApi;
        private IConfig _config;
        /// <summary>
        /// Static, yet reassigned by every constructor; each assignment fetches the logger for the
        /// same type.
        /// </summary>
        private static ILog _log;
        private IErrorTracker _errorTracker;

        public GathererOnDemandPipeServer(IGathererApi api)
        {
            _log = LogManager.GetLogger(typeof(GathererOnDemandPipeServer)) ?? throw new NullReferenceException(nameof(ILog));
            _gathererApi = api ?? throw new NullReferenceException(nameof(IGathererApi));
        }

        /// <summary>
        /// Sets the configuration of the pipe server
        /// </summary>
        /// <param name="configuration">Module configuration for the pipe</param>
        /// <param name="errorTracker">Process error tracker</param>
        public void SetConfiguration(IConfig configuration, IErrorTracker errorTracker)
        {
            // Listen, the callback and WriteToPipe read these fields without null checks, so they
            // must be set before Listen is first called.
            _config = configuration;
            _errorTracker = errorTracker;
        }

        /// <summary>
        /// Listens for incoming messages.
        /// All incoming messages are expected to be serial numbers as follows:
        /// Run:{serialNumber}
        /// </summary>
        public void Listen()
        {
            try
            {
                var pipeSecurity = new PipeSecurity();
                var securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                // Translating the world SID gives the localized account name of the all-users
                // group, which PipeAccessRule accepts.
                var account = (NTAccount)securityIdentifier.Translate(typeof(NTAccount));

                // Allow Everyone read and write access to the pipe.
                pipeSecurity.SetAccessRule(new PipeAccessRule(account, PipeAccessRights.ReadWrite,
                    AccessControlType.Allow));

                // Allow the owner of the current identity full access to the pipe.
                pipeSecurity.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().Owner, PipeAccessRights.FullControl, AccessControlType.Allow));

                // Up to 200 server instances may exist under this name. Message mode lets each
                // client write arrive as one message. Asynchronous is required for
                // BeginWaitForConnection. The stream is not disposed here; it passes to
                // WaitForConnectionCallBack through AsyncState, which disposes it.
                NamedPipeServerStream pipeServer =
                    new NamedPipeServerStream(_config.OnDemandGatherer.DataGathererIpcPipeName, PipeDirection.InOut, 200,
                        PipeTransmissionMode.Message, PipeOptions.Asynchronous, _config.OnDemandGatherer.BufferSize,
                        _config.OnDemandGatherer.BufferSize, pipeSecurity);

                // Wait for connection request
                pipeServer.BeginWaitForConnection(WaitForConnectionCallBack, pipeServer);
            }
            catch (Exception ex)
            {
               // Setup failures are only logged; nothing retries, so no instance waits for clients
               // after this point.
               _log.Error("Failure when setting up named pipe for GathererOnDemandPipeServer", ex);
            }
        }

        private string GetPrinterSerialFromMessage(string message)
        {
            var messageParts = message.Split(':');

            // Split always returns at least one element, so indexing [0] cannot fail. With
            // AllowedCommand "Run", "Run:ABC123" yields "ABC123", while "Stop:ABC123", "Run" and
            // "Run:A:B" (three parts) all yield null.
            return messageParts[0] != _config.OnDemandGatherer.AllowedCommand || messageParts.Length != 2 ? null : messageParts[1];
        }

        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            NamedPipeServerStream pipeServer = (NamedPipeServerStream)iar.AsyncState;

            try
            {
                pipeServer.EndWaitForConnection(iar);

                byte[] messageBytes = new byte[_config.OnDemandGatherer.BufferSize];

                // A single Read of at most BufferSize bytes; the count returned is not used, so
                // unfilled bytes stay zero.
                pipeServer.Read(messageBytes, 0, _config.OnDemandGatherer.BufferSize);

                var message = Encoding.ASCII.GetString(messageBytes, 0, messageBytes.Length);
                // Strips the zero padding from the fixed-size buffer, so "Run:42" followed by
                // zeros reaches the parser as exactly "Run:42".
                message = Regex.Replace(message, @"\0", "");
                
                var serial = GetPrinterSerialFromMessage(message);

                // "Run:" gives an empty serial and falls through to UNSUPPORTED, like a null
                // result.
                if (!string.IsNullOrEmpty(serial))
                {
                    _gathererApi.RunGathererOnDemand(serial);

                    // OK is written only after RunGathererOnDemand returns; if it throws, the
                    // catch writes ERROR instead.
                    WriteToPipe("OK", ref pipeServer);
                }
                else
                {
                    WriteToPipe("UNSUPPORTED", ref pipeServer);
                    _log.Error($"Requested a printer upload with malformed message: {message}");
                }
            }
            catch (Exception e)
            {
                _log.Error("Failure when processing incoming pipe message", e);
                WriteToPipe("ERROR", ref pipeServer);
            }
            finally
            {
                // Dispose runs before Listen, so the next instance is created only after this one
                // is closed, whatever the outcome.
                pipeServer.Dispose();
                // re-run listener
                Listen();
            }
        }

        private void WriteToPipe(string value, ref NamedPipeServerStream pipeServer)
        {
            try
            {
                // Write response to named pipe for the requester to consume
                var responseBytes = Encoding.ASCII.GetBytes(value);
                // ASCII encoding gives one byte per character, so value.Length equals the byte
                // count.
                pipeServer.Write(responseBytes, 0, value.Length);
            }
            catch (Exception ex)
            {
                // Write failures are logged and tracked but not rethrown, so the callback still
                // reaches its finally and re-listens.
                _log.Error($"Failed to write to GathererOnDemandPipeServer pipe", ex);
                _errorTracker.Track(new OnDemandPipeException($"{ex.Message}"));

            }
        }
    }
}
