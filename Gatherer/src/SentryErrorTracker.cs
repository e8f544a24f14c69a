/*
 * Sends exceptions to Sentry through an IHub, tagged with the local Windows user name, the
 * configured account id and any per-call parameters and tags. Track does nothing when error
 * tracking is disabled in config. It also does nothing when the exception, or any exception in its
 * InnerException chain, is a GathererPrinterServiceException. Constructing an instance subscribes
 * it to the current AppDomain's unhandled exceptions, which are routed through Track.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Gatherer.Model;
using GathererRefactor.Configuration;
using log4net;
using Sentry;
using Sentry.Extensibility;
using User = Sentry.SentryUser;

namespace Gatherer
{
    public class SentryErrorTracker : IErrorTracker
    {
        public bool IsTrackingEnabledByDefault { get; set; }
        /// <summary>
        /// The logger is static, so each new instance reassigns the single logger shared by all
        /// instances.
        /// </summary>
        private static ILog _log;

        private readonly IConfig _config;
        private readonly string _userInfo;
        private readonly Dictionary<string, string> _customData;

        private readonly IHub _sentryClient;

        public SentryErrorTracker(IHub sentryClient, IConfig config): this(sentryClient)
        {
            _config = config;

            _userInfo = null;
            _customData = new Dictionary<string, string>() { { "localUser", WindowsIdentity.GetCurrent().Name }, { "accountId", config.AccountId } };
        }

        private SentryErrorTracker(IHub sentryClient)
        {
            _sentryClient = sentryClient;
            _log = log4net.LogManager.GetLogger(typeof(SentryErrorTracker));
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        public void Track(Exception e, Dictionary<string, string> trackingParameters = null, IList<string> tags = null)
        {
            if (!IsErrorTrackingEnabled() || IsExceptionBlacklistedForTracking(e))
            {
                return;
            }

            try
            {
                _log.Info("Preparing error for Sentry: " + e.Message);
                Dictionary<string, string> metadata = _customData;
                if (trackingParameters != null)
                {
                    // If a parameter key repeats a custom data key such as accountId, ToDictionary
                    // throws. The catch below logs that, and the error is not sent.
                    metadata = metadata.Concat(trackingParameters).ToDictionary(x => x.Key, x => x.Value);
                }
                if (tags == null)
                {
                    tags = new List<string>();
                }

                // Pairs are joined as key=value separated by semicolons; the result is used only
                // in the log line.
                var metadataAsString = string.Join(";", metadata.Select(x => x.Key + "=" + x.Value).ToArray());

                _log.Info("Sending error to Sentry: " + e.Message + ": [" + string.Join(", ", tags) + "], [" + metadataAsString + "]");

                _sentryClient.ConfigureScope(s =>
                {
                    s.User = new User
                    {
                        Username = _userInfo != null ? _userInfo : WindowsIdentity.GetCurrent().Name
                    };

                    foreach (var tag in tags)
                    {
                        // Plain tags become Sentry tags with an empty value. Metadata pairs are
                        // also sent as tags, not as extra data.
                        s.SetTag(tag, "");
                    }
                    
                    foreach (var dataPair in metadata)
                    {
                        s.SetTag(dataPair.Key, dataPair.Value);
                    }
                });
                _sentryClient.CaptureException(e);
            }
            catch (Exception ex)
            {
                _log.Error("Failed sending Sentry error", ex);
            }
        }

        private static bool IsExceptionBlacklistedForTracking(Exception exception)
        {
            do
            {
                if (exception is GathererPrinterServiceException)
                {
                    return true;
                }

                exception = exception.InnerException;
            } while (exception != null);

            return false;
        }

        private bool IsErrorTrackingEnabled()
        {
            // A null config counts as enabled.
            return _config == null || _config.ErrorTrackerConfig.Enabled;
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Track(e.ExceptionObject as Exception);
        }
    }
}
