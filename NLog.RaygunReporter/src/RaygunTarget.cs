/*
 * NLog target that turns each log event into an exception and sends it to Raygun on a thread-pool
 * thread. Message-only events are wrapped in RaygunException, and exceptions whose type is
 * configured as ignored are skipped. The constructor starts a background thread that blocks on a
 * shared lock until Stop pulses it. When Stop carries an exception, as it does from the AppDomain
 * unhandled-exception handler, that thread sends it synchronously while Stop waits up to
 * StopTimeout milliseconds. Process exit and domain unload call Stop with no error, which only
 * disables the target; after that, writes are dropped and queued events are completed without
 * sending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Principal;
using System.Threading;
using Mindscape.Raygun4Net.Messages;
using NLog.Common;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace NLog.RaygunReporter
{
    /// <summary>
    /// Sends log data to https://raygun.io/
    /// </summary>
    [Target("Raygun")]
    public class RaygunTarget : TargetWithLayout
    {
        /// <summary>
        /// Used both as the declared default of StopTimeout and as the fallback InitTimeout returns
        /// when StopTimeout is zero or negative.
        /// </summary>
        private const int DefaultStopTimeout = 1000;
        private readonly IRaygunClientFactory _factory;
        /// <summary>
        /// _tags, _ignoredExceptions, _client and _stopTimeout are lazy so they read Tags,
        /// IgnoredExceptions, ApiKey and StopTimeout after NLog has assigned them from
        /// configuration; each is computed once, so later changes to those properties are not seen.
        /// </summary>
        private readonly Lazy<List<string>> _tags;
        private readonly Lazy<HashSet<Type>> _ignoredExceptions;
        private readonly Lazy<IRaygunClient> _client;
        /// <summary>
        /// Evaluated once per target at construction; only the version (Item2) is passed to the
        /// client.
        /// </summary>
        private readonly Tuple<string, string> _appInfo = GetAssemblyVersion();
        private readonly RaygunIdentifierMessage _identifier;
        /// <summary>
        /// Field initializers run before the constructor body, so the Windows account name is ready
        /// when _identifier is built from it.
        /// </summary>
        private readonly string _user = WindowsIdentity.GetCurrent().Name;
        /// <summary>
        /// Guards _enabled and _error and is the monitor that Stop pulses and OnTerminate waits on.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Thread _terminatingThread;
        private bool _enabled;
        private readonly Lazy<int> _stopTimeout;
        /// <summary>
        /// Set only by Stop and read then cleared by OnTerminate; null means a shutdown with
        /// nothing to report.
        /// </summary>
        private Exception _error;
        /// <summary>
        /// Process details shared by every send, built once in the constructor.
        /// </summary>
        private readonly Dictionary<string, string> _extraData;
        /// <summary>
        /// Set to null after a process-exit or unload shutdown, which turns later register and
        /// unregister calls into no-ops.
        /// </summary>
        private AppDomain _domain;

        public RaygunTarget() : this(new RaygunClientFactory())
        { }

        public RaygunTarget(IRaygunClientFactory factory)
        {
            _factory = factory;

            _tags = new Lazy<List<string>>(ExtractTags, LazyThreadSafetyMode.ExecutionAndPublication);
            _ignoredExceptions = new Lazy<HashSet<Type>>(ExtractExceptions, LazyThreadSafetyMode.ExecutionAndPublication);
            // Each target instance gets a new random UUID alongside the account name.
            _identifier = new RaygunIdentifierMessage(_user)
            {
                UUID = Guid.NewGuid().ToString()
            };
            _client = new Lazy<IRaygunClient>(CreateRaygunClient, LazyThreadSafetyMode.ExecutionAndPublication);
            _stopTimeout = new Lazy<int>(InitTimeout,  LazyThreadSafetyMode.ExecutionAndPublication);
            _extraData = CreateProcessDictionary();
            // Started before events are registered and before the target is enabled; if it runs
            // first it still waits, because _error is null at that point.
            _terminatingThread = new Thread(OnTerminate) { IsBackground = true };
            _terminatingThread.Start();
            _domain = AppDomain.CurrentDomain;            
            RegisterEvents();
            Enable();
        }

        #region members

        [DefaultValue("${level:uppercase=true}|${logger}|${message}")]
        [RequiredParameter]
        public virtual Layout NoExceptionLayout { get; set; }

        [RequiredParameter]
        public string ApiKey { get; set; }
        [DefaultValue("")]
        public string Tags { get; set; }

        [DefaultValue(DefaultStopTimeout)]
        public int StopTimeout { get; set; }

        [RequiredParameter]
        public string IgnoredExceptions { get; set; }

        #endregion members


        #region general computer

        private bool Enable()
        {
            lock (_lock)
            {
                if (!_enabled)
                {
                    _enabled = true;
                    return true;
                }
            }
            return false;
        }

        private bool IsDisabled()
        {
            lock (_lock)
            {
                return !_enabled;
            }
        }

        /// <summary>
        /// Disables the target at most once: a second call finds _enabled false and returns from
        /// inside the lock after only the pulse in finally, skipping the Join.
        /// </summary>
        public void Stop(Exception ex)
        {
            // if we're doing things, wait...

            lock (_lock)
            {
                try
                {
                    if (!_enabled)
                    {
                        return;
                    }

                    _enabled = false;
                    // Handing the exception over under the lock lets OnTerminate read it once it
                    // reacquires the lock after being woken.
                    _error = ex;
                    UnregisterEvents();                    
                }
                finally
                {
                    // Pulsed in finally so the terminating thread wakes even if unregistering
                    // fails; a thread that reaches the lock only after a Stop with an error does
                    // not wait for this pulse.
                    Monitor.Pulse(_lock);
                }
            }
            try
            {
                if (_terminatingThread.IsAlive)
                {
                    // Waits up to StopTimeout ms (1000 when unset or not positive) so a pending
                    // unhandled-exception report has a chance to finish before Stop returns; with
                    // a null error the thread has nothing to send and ends quickly.
                    _terminatingThread.Join(_stopTimeout.Value);
                }
            }
            catch
            {
                // sometimes you can't stop logging... so just shut up and move on
            }
        }

        /// <summary>
        /// Body of the terminating thread; it runs once and ends after at most one send.
        /// </summary>
        private void OnTerminate()
        {
            lock (_lock)
            {
                // Wait releases _lock until Stop pulses, unless Stop has already run with an
                // error; the send then runs while still holding the lock, so Stop's Join is what
                // bounds the wait.
                if (_enabled || _error == null)
                {
                    Monitor.Wait(_lock);
                }
                // Read and cleared while holding the lock so the exception is sent at most once.
                var error = _error;
                _error = null;
                if (error != null)
                {
                    //send a message
                    _client.Value.SendNow(error, _tags.Value, _extraData);

                }
            }
        }


        private void RegisterEvents()
        {

            if (_domain == null)
            {
                return;
            }
            try
            {
                _domain.UnhandledException += UnhandledException;
                // Process exit and domain unload share one handler that stops without an error.
                _domain.ProcessExit += OnStopLogging;
                _domain.DomainUnload += OnStopLogging;
            }
            catch (Exception e)
            {
                InternalLogger.Warn("Error setting up termination events." + e.Message);
            }
        }

        private void UnregisterEvents()
        {
            if (_domain == null)
            {
                return;
            }

            try
            {
                _domain.UnhandledException -= UnhandledException;
                _domain.DomainUnload -= OnStopLogging;
                _domain.ProcessExit -= OnStopLogging;
            }
            catch (Exception e)
            {
                InternalLogger.Warn("Error removing termination events." + e.Message);
            }

        }

        private void OnStopLogging(object sender, EventArgs args)
        {
            try
            {
                InternalLogger.Info("Shutting down logging...");
                Stop(null);
                InternalLogger.Info("Logger has been shut down.");
            }
            catch (Exception e)
            {
                InternalLogger.Error("Logger failed to shut down properly." + e.Message);
            }
            finally
            {
                // Cleared only after Stop has already unsubscribed the handlers, so any later Stop
                // skips UnregisterEvents.
                _domain = null;
            }
        }

        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; the cast then yields null and Stop only
            // disables the target without sending.
            var exception = e.ExceptionObject as Exception;
            Stop(exception);
        }

        #endregion general computer

        #region Write Log Events

        /// <summary>
        /// We override this because we dont need more than one item to be written to the error logs
        /// and there is no reason to hold up those systems... we just fire and forget
        /// </summary>
        /// <param name="logEvents"></param>
        protected override void Write(IList<AsyncLogEventInfo> logEvents)
        {
            // if we are not going to log... then dont???
            if (IsDisabled())
            {
                // Completing each continuation with null reports success to NLog, so dropped
                // events are treated as written.
                foreach (var logEvent in logEvents)
                {
                    logEvent.Continuation(null);
                }
                return;
            }
            // The base implementation forwards each event to Write(AsyncLogEventInfo) below.
            base.Write(logEvents);
        }

        /// <summary>
        /// This does not wait for a response ... just fires off the message
        /// </summary>
        /// <param name="logEvent"></param>
        protected override void Write(AsyncLogEventInfo logEvent)
        {
            // if we are not going to log... then dont???
            if (IsDisabled())
            {
                logEvent.Continuation(null);
                return;
            }

            Write(logEvent.LogEvent);
            // Completed right after SendAsync queues the send, so NLog does not wait on the
            // network and a send failure never reaches the continuation.
            logEvent.Continuation(null);
        }

        protected override void Write(LogEventInfo logEvent)
        {
            if (IsDisabled())
            {
                return;
            }

            var exception = Exception(logEvent);
            // if the exception is set to be ignored... ignore it.
            if (exception != null && ShouldIgnoreException(exception))
            {
                return;
            }

            // set up tags
            var taglist = new List<string>(_tags.Value);
            // The tag list above is a per-event copy of the configured tags, so adding the logger
            // name does not grow the shared list.
            var logger = Logger(logEvent);
            if (!string.IsNullOrEmpty(logger))
            {
                taglist.Add(logger);
            }

            // Events with an exception use Layout and the rest use NoExceptionLayout; e.g. with
            // NoExceptionLayout ${level:uppercase=true}|${logger}|${message}, logger "Svc" logging
            // Info "hi" renders INFO|Svc|hi and is then wrapped in a RaygunException.
            var message = Render(exception != null, logEvent);

            if (exception != null)
            {
                // This writes into the Data dictionary of the caller's own exception object, so
                // the rendered message and logger name stay attached to it after the send.
                exception.Data["RaygunDetails"] = message;
            }
            else
            {
                exception = new RaygunException(message);
            }
            exception.Data["Logger"] = logEvent.LoggerName;

            SendMessage(exception, taglist);
        }

        /// <summary>
        /// checks if the exception should be ignored
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        private bool ShouldIgnoreException(Exception exception)
        {
            // Matches subclasses too: ignoring System.IO.IOException also ignores
            // FileNotFoundException.
            var canIgnore = _ignoredExceptions.Value.Any(type => type.IsInstanceOfType(exception));
            if (canIgnore)
            {
                return canIgnore;
            }
            var aggregate = exception as AggregateException;
            if (aggregate != null && aggregate.InnerExceptions != null)
            {
                // An aggregate is ignored only when every inner exception is; one ignored and one
                // other inner exception means it is sent. An aggregate with no inner exceptions
                // counts as ignored because All is true on an empty list.
                return aggregate.InnerExceptions.All(ShouldIgnoreException);
            }
            // Other exceptions are ignored when any exception down the InnerException chain
            // matches.
            return exception.InnerException != null && ShouldIgnoreException(exception.InnerException);
        }

        private string Render(bool exception, LogEventInfo logEvent)
        {
            if (!exception)
            {
                return NoExceptionLayout.Render(logEvent);
            }
            return Layout.Render(logEvent);
        }

        private static string Logger(LogEventInfo logEvent)
        {
            return logEvent?.LoggerName;
        }

        /// <summary>
        /// Gets the exception object from the logEvent's 
        /// Exception property if available.  Otherwise, from the logEvent's
        /// list of parameters.  If no exception object found, returns null
        /// </summary>
        /// <param name="logEvent"></param>
        /// <returns></returns>
        private static Exception Exception(LogEventInfo logEvent)
        {
            if (logEvent == null)
            {
                return null;
            }
            if (logEvent.Exception != null)
            {
                return logEvent.Exception;
            }
            // Only the first format parameter is examined; an exception passed in a later position
            // is not found.
            if (logEvent.Parameters == null || !logEvent.Parameters.Any())
            {
                return null;
            }
            return logEvent.Parameters.FirstOrDefault() as Exception;
        }


        private IRaygunClient CreateRaygunClient()
        {
            // Runs on the first send, so ApiKey must be set by then.
            return _factory.CreateClient(ApiKey, _appInfo.Item2, _identifier);
        }

        /// <summary>
        /// Send the message
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="exceptionTags"></param>
        private void SendMessage(Exception exception, IList<string> exceptionTags)
        {
            // The shared _extraData dictionary goes with every event; the tag list is the
            // per-event copy built in Write.
            _client.Value.SendAsync(exception, exceptionTags, _extraData);
        }

        private HashSet<Type> ExtractExceptions()
        {
            if (!string.IsNullOrWhiteSpace(IgnoredExceptions))
            {
                // Names come from a comma split without trimming, and names that resolve to no
                // type are dropped silently; e.g. "System.TimeoutException,Nope.Missing" yields
                // just TimeoutException.
                return new HashSet<Type>(IgnoredExceptions.Split(',').Select(ToType).Where(tp => tp != null));
            }
            return new HashSet<Type>();
        }

        private Type ToType(string typeName)
        {
            // Type.GetType finds assembly-qualified names and types in the core library or calling
            // assembly; other names fall back to scanning the assemblies loaded at the time of
            // this one-off lookup.
            Type type = Type.GetType(typeName);
            if (type != null)
            {
                return type;
            }

            foreach(var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;        
        }

        #endregion Write Log Events

        #region private helper methods

        private int InitTimeout()
        {
            // Zero or negative falls back to 1000 ms; e.g. StopTimeout = -5 gives 1000,
            // StopTimeout = 250 gives 250.
            if (StopTimeout <= 0)
            {
                return DefaultStopTimeout;
            }
            return StopTimeout;
        }

        private List<string> ExtractTags()
        {
            if (!string.IsNullOrWhiteSpace(Tags))
            {
                // Entries are not trimmed or filtered, so "a, b" yields "a" and " b", and "a,,b"
                // keeps an empty tag.
                return Tags.Split(',').ToList();
            }
            return new List<string>();
        }

        #endregion private helper methods

        #region static helper extraction methods

        private static Tuple<string, string> GetAssemblyVersion()
        {
            try
            {
                // GetEntryAssembly can be null when called from unmanaged code, hence the fallback
                // to this library's own assembly.
                var assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    assembly = Assembly.GetExecutingAssembly();
                }
                var application = assembly.GetName();
                return new Tuple<string, string>(application.Name, application.Version.ToString());
            }
            catch (Exception e)
            {
                InternalLogger.Error("Failed to extract version information:" + e.Message);
                // On failure both name and version are empty strings.
                return new Tuple<string, string>(string.Empty, string.Empty);
            }
        }

        private static Dictionary<string, string> CreateProcessDictionary()
        {
            var extraData = new Dictionary<string, string>();
            try
            {
                var process = Process.GetCurrentProcess();
                extraData["ProcessId"] = process.Id.ToString();
                extraData["Processname"] = process.ProcessName;
                // Skip(1) drops the program path that GetCommandLineArgs puts first; e.g. "app.exe
                // -v x" gives "-v x".
                extraData["ProcessArguments"] = string.Join(" ", Environment.GetCommandLineArgs().Skip(1));
            }
            catch (Exception e)
            {
                // Keys added before the failure are kept, so the dictionary can be partial or
                // empty but never null.
                InternalLogger.Error("Failed to extract process information:" + e.Message);
            }
            return extraData;
        }

        #endregion static helper extraction

    }
}
