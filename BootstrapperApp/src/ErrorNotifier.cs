/*
 * Sends error reports to Raygun, tagging each with the bootstrapper's install scope. The user on
 * each report is the last known email from the user settings file or, failing that, the Windows
 * account name. ErrorNotifier.Send stamps the caller's custom data with the message and a new
 * report ID, then hands off to the nested client. That client builds the message with the base
 * library and swaps in a stack trace parsed from text. A report without an exception gets an
 * exception made from the message and a stack trace captured at the call site.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.Messages;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace BootstrapperApp
{
    public class ErrorNotifier : IErrorNotifier
    {
        private readonly IRaygunClient _raygunClient;

        // This is the constructor that should always be used.
        public ErrorNotifier(bool isPerMachine, Version ver)
            : this(new RaygunClient(isPerMachine, ver), new ConfigUtils().GetUserConfigAsJson(), WindowsIdentity.GetCurrent().Name)
        {}

        /// <summary>
        /// The user is chosen once here and applies to every later report; lastKnownEmail wins
        /// whenever the settings object has that field. The chained constructor above passes the
        /// settings as read by ConfigUtils, so building a notifier can itself rename a malformed
        /// settings file.
        /// </summary>
        public ErrorNotifier(IRaygunClient raygunClient, JObject userConfigJson, string defaultUser)
        {
            _raygunClient = raygunClient;

            string user;
            if (userConfigJson != null && userConfigJson.GetValue("lastKnownEmail") != null)
            {
                user = userConfigJson.GetValue("lastKnownEmail").ToString();
            }
            else
            {
                user = defaultUser;
            }

            _raygunClient.User = user;
        }

        /// <summary>
        /// A passed dictionary is changed in place: its "Message" and "Report ID" entries are
        /// overwritten, so a caller reusing one dictionary sees the latest values.
        /// </summary>
        public void Send(Exception exception, string message, Dictionary<string, object> customData, bool inBackground)
        {
            if (customData == null)
            {
                customData = new Dictionary<string, object>();
            }

            Guid reportId = Guid.NewGuid();
            customData["Message"] = message;
            customData["Report ID"] = reportId;

            // The same report ID goes into the verbose log and into the report, so a log line can
            // be matched to its report.
            Log.Verbose(string.Format("Sending Raygun (Report ID = {0}): {1}", reportId, exception == null ? message : exception.Message));
            // A null exception takes the message-only path, which makes its own exception and
            // captures a stack trace itself.
            if (exception == null)
            {
                _raygunClient.SendRaygun(message, customData, inBackground); 
            }
            else
            {
                _raygunClient.SendRaygun(exception, message, customData, inBackground);
            }
            // With inBackground true the report is only queued, so delivery is not confirmed at
            // this point.
            Log.Verbose(inBackground ? "Raygun queued to send in the background" : "Raygun sent");
        }

        internal class RaygunClient : Mindscape.Raygun4Net.RaygunClient, IRaygunClient
        {
            /// <summary>
            /// Holds the most recently built message; each SendRaygun call replaces it.
            /// </summary>
            public RaygunMessage raygunMessage { get; set; }
            private readonly bool _isPerMachine;

            public RaygunClient(bool isPerMachine, Version ver)
                : base(RaygunKey())
            {
                this.ApplicationVersion = ver.ToString();
                _isPerMachine = isPerMachine;
            }

            private static string RaygunKey()
            {
                return "YOUR_RAYGUN_API_KEY";
            }

            public void SendRaygun(Exception exception, string message, Dictionary<string, object> customData, bool inBackground)
            {
                // StackTrace is null for an exception that was created but never thrown;
                // BuildMessage then keeps the trace from the base library.
                string st = exception.StackTrace;
                raygunMessage = BuildMessage(exception, message, customData, st);
                SendOrSendInBackground(raygunMessage, inBackground);
            }

            public void SendRaygun(string message, Dictionary<string, object> customData, bool inBackground)
            {
                // Bootstrapper log messages are assumed, and so we need to add a stack trace if one isn't present.
                string st = new StackTrace(3, true).ToString();
                // The trace captured above skips three frames: this method, ErrorNotifier.Send and
                // the method that called Send, when reached through Send. This flag records in the
                // report that the trace was captured here, not taken from a thrown exception.
                customData["DebugEnvironmentStacktrace"] = true;

                // This assumes that the stacktrace is for the bootstrapper log message being added, and not from underneath.
                Exception log = new Exception(message);
                // The new exception was never thrown and has no trace of its own, so the captured
                // text is the trace BuildMessage installs.
                raygunMessage = BuildMessage(log, message, customData, st);
                SendOrSendInBackground(raygunMessage, inBackground);
            }

            private void SendOrSendInBackground(RaygunMessage raygunMessage, bool inBackground)
            {
                if (inBackground)
                {
                    SendInBackground(raygunMessage);
                }
                else
                {
                    Send(raygunMessage);
                }
            }

            internal RaygunMessage BuildMessage(Exception exception, string message, Dictionary<string, object> customData, string stackTrace)
            {
                // Each report carries exactly one tag, taken from the install scope given at
                // construction.
                string bootstrapperTag = _isPerMachine ? "per-machine" : "per-user";
                List<string> tags = new List<string>() { bootstrapperTag };

                RaygunMessage raygunMessage = base.BuildMessage(exception, tags, customData);

                if (stackTrace != null)
                {
                    // Replaces the trace from the base builder with the one parsed from text.
                    raygunMessage.Details.Error.StackTrace = CreateRaygunStackTrace(stackTrace);
                }

                return raygunMessage;
            }

            /// <summary>
            /// Keeps only lines starting with three spaces and "at ", the form of .NET frame lines,
            /// and yields one entry per such line, in the same order.
            /// </summary>
            internal RaygunErrorStackTraceLineMessage[] CreateRaygunStackTrace(string stackTrace)
            {
                // This is a version of our implementation of stack traces used by Raygun from JS.
                return stackTrace
                    .Split(new string[] { Environment.NewLine }, StringSplitOptions.None)
                    .Where(s => s.StartsWith("   at "))
                    .Select(s =>
                    {
                        Match frameMatch = Regex.Match(s, @"^ *at (?<classname>.*)\.(?<methodname>.*) in .*\\(?<filename>.*):line (?<linenumber>[0-9]*)");
                        if (frameMatch.Success)
                        {
                            return new RaygunErrorStackTraceLineMessage()
                            {
                                MethodName = frameMatch.Groups["methodname"].Value,
                                LineNumber = Convert.ToInt32(frameMatch.Groups["linenumber"].Value),
                                FileName = frameMatch.Groups["filename"].Value,
                                ClassName = frameMatch.Groups["classname"].Value
                            };
                        }

                        // Frames without file information, e.g. "   at A.B.C()", keep only class
                        // "A.B" and method "C()".
                        frameMatch = Regex.Match(s, @"^ *at (?<classname>.*)\.(?<methodname>.*)");
                        if (frameMatch.Success)
                        {
                            return new RaygunErrorStackTraceLineMessage()
                            {
                                MethodName = frameMatch.Groups["methodname"].Value,
                                ClassName = frameMatch.Groups["classname"].Value
                            };
                        }

                        // Reached only for a frame line with no dot after "at".
                        return new RaygunErrorStackTraceLineMessage()
                        {
                            MethodName = "<unknown>",
                        };
                    }).ToArray();
            }
        }
    }
}
