/*
 * Wraps HTTP access to one printer across three generated API client generations: v1 at the base
 * address, and v2 and v3 under /gcapi/v2 and /gcapi/v3. SelectApiVersion compares the printer's
 * reported API version string with a fixed client version and routes profile, history, log,
 * support-file and job-submission calls, and each call builds a fresh client through
 * GetApiV1/V2/V3 or the untyped GetApi. PrinterApiVersion is the only mutable state and must be
 * set before a version above 1 can be chosen; while it is null, everything routes to v1. Ping and
 * IsPBFPrinter always use v1 and turn any failure into false. Small helpers convert timestamps and
 * read enum attributes, and a holder pairs sanitized files with a watermark.
 */
using NLog;
using PrinterService;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using GALSATO.Model;

namespace PrinterDriverPBF
{
    public interface IPrinterServiceWrapperPBF
    {
        string PrinterApiVersion { get; set; }

        int SelectApiVersion();

        Task<bool> Ping(int? timeoutMs = default(int?));

        Task<bool> IsPBFPrinter(int? timeoutMs = default(int?));

        Task<ExtendedPrinterProfilePBF> GetPrinterProfile(int? timeoutMs = default(int?));

        Task<X3DAPIv3.Model.PrintJobResponsePBF> GetPrinterHistory(string watermark);

        Task<Stream> GetLogFiles(string watermark);

        Task<Stream> GetLogFiles(string watermark, string requestType);

        Task<Stream> GetSupportFiles();

        Task<PrintJob> SubmitPrintJob(string filepath, string owner, string jobName);

        Task<GALSATO.Model.PrinterStatusPBF> GetStatusV1();
        Task<X3DAPIv2.Model.PrinterStatusPBF> GetStatusV2();
        Task<X3DAPIv3.Model.PrinterStatusPBF> GetStatusV3();
    }

    public class PrinterServiceWrapperPBF : IPrinterServiceWrapperPBF
    {
        #region Constructor
        public readonly string IPAddress;

        public PrinterServiceWrapperPBF(string address)
        {
            IPAddress = "http://" + address;

            // ServicePointManager settings are process-wide statics, so constructing any wrapper
            // changes them for every other HTTP request in the process.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }
        #endregion Constructor

        #region IPrinterServiceWrapperPBF Implementation

        /// <summary>
        /// The major part, 3, caps what SelectApiVersion can return, and that method throws if the
        /// major falls outside 1 to 3.
        /// </summary>
        public const string ClientApiVersion = "3.0.12";

        /// <summary>
        /// Backing field is public; SelectApiVersion may rewrite it when normalizing a bare major
        /// number.
        /// </summary>
        public string _printerApiVersion;
        public string PrinterApiVersion
        {
            get
            {
                return _printerApiVersion;
            }
            set
            {
                _printerApiVersion = value;
            }
        }

        /// <summary>
        /// Unauthenticated; returns true if the profile is retrieved and matches that of a PBF-compatible printer's profile.
        /// Used during printer discovery to determine if the printer is PBF-compatible.
        /// </summary>
        /// <param name="timeoutMs">Optional timeout in milliseconds for API calls</param>
        /// <returns>True if the printer is a PBF printer; otherwise, false</returns>
        public async Task<bool> IsPBFPrinter(int? timeoutMs = null)
        {
            try
            {
                // Uses the v1 endpoint regardless of PrinterApiVersion, so this check works before
                // the printer's version is known.
                PrinterProfilePBF profile = await GetApiV1(timeoutMs).ProfileGetAsync();
                // Only nulls fail here; empty strings pass, whereas GetPrinterProfile rejects
                // empty values too.
                var result = profile.Id != null
                        && profile.ModelName != null
                        && profile.Name != null
                        && profile.SerialNumber != null
                        && profile.ApiVersion != null
                        && profile.FirmwareVersion != null;
                if (!result)
                {
                    Logger.Warn("Called PBF /profile endpoint at url {0} but unexpected data was returned: {1}", this.IPAddress, profile.ToString());
                }
                return result;
            }
            catch
            {
                // Any exception, including timeouts, connection failures and deserialization
                // errors, becomes false.
                return false;
            }
        }

        /// <summary>
        /// Unauthenticated; returns true if the profile is able to be retrieved.
        /// Does not validate anything about the returned profile.
        /// </summary>
        /// <param name="timeoutMs">Optional timeout in milliseconds for API calls</param>
        /// <returns>True if the profile is accessable; otherwise, false</returns>
        public async Task<bool> Ping(int? timeoutMs = null)
        {
            try
            {
                // The returned profile is discarded; only whether the call completed without
                // throwing matters.
                await GetApiV1(timeoutMs).ProfileGetAsync();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task<ExtendedPrinterProfilePBF> GetPrinterProfile(int? timeoutMs = null)
        {
            ExtendedPrinterProfilePBF printerProfile = null;
            // SelectApiVersion may run twice here; for a stored "2", the first call rewrites it to
            // "2.0.0" and returns 2, so the v3 branch is skipped and the v2 branch is taken.
            if (this.SelectApiVersion() == 3)
            {

                printerProfile = new ExtendedPrinterProfilePBF(
                    await GetApiV3(timeoutMs).ProfileGetAsync());
            }
            else if (this.SelectApiVersion() == 2)
            {

                printerProfile = new ExtendedPrinterProfilePBF(
                    await GetApiV2(timeoutMs).ProfileGetAsync());
            }
            else
            {
                printerProfile = new ExtendedPrinterProfilePBF(
                   await GetApiV1(timeoutMs).ProfileGetAsync());
            }
            
            // Unlike IsPBFPrinter, both this validation failure and any exception from the profile
            // call propagate to the caller.
            if(string.IsNullOrEmpty(printerProfile.Name) ||
                string.IsNullOrEmpty(printerProfile.ModelName) ||
                string.IsNullOrEmpty(printerProfile.Id) ||
                string.IsNullOrEmpty(printerProfile.SerialNumber) ||
                string.IsNullOrEmpty(printerProfile.ApiVersion) ||
                string.IsNullOrEmpty(printerProfile.FirmwareVersion))
            {
                throw new Exception(string.Format("ProfileGet returned invalid data {0}.", printerProfile));
            }
            return printerProfile;
        }

        public async Task<X3DAPIv3.Model.PrintJobResponsePBF> GetPrinterHistory(string watermark)
        {
            X3DAPIv3.Model.PrintJobResponsePBF data = null; 
            // No timeout parameter, so each client uses its library default timeout.
            if (this.SelectApiVersion() == 3)
            {
                data = await GetApiV3().JobsGetAsync(watermark);
            }
            else if (this.SelectApiVersion() == 2)
            {
                // The v2 result is serialized to JSON and read back as the v3 model, so all
                // versions return one type; JSON properties with no v3 counterpart are dropped,
                // because Newtonsoft ignores unknown members by default.
                data = Newtonsoft.Json.JsonConvert.DeserializeObject<
                    X3DAPIv3.Model.PrintJobResponsePBF>(
                        (await GetApiV2().JobsGetAsync(watermark)).ToJson());
            }
            else
            {
                data = Newtonsoft.Json.JsonConvert.DeserializeObject<
                    X3DAPIv3.Model.PrintJobResponsePBF>(
                        (await GetApiV1().JobsGetAsync(watermark)).ToJson());
            }
            return data;
        }

        public Task<Stream> GetLogFiles(string watermark)
        {
            // The dynamic call is bound at run time against whichever client GetApi returns, so a
            // missing or mismatched LogFilesGetAsync surfaces as a runtime binder exception, not a
            // compile error.
            return ((dynamic)GetApi()).LogFilesGetAsync(watermark);
        }

        public Task<Stream> GetLogFiles(string watermark, string requestType)
        {
            // Always goes to the v2 client, whatever version SelectApiVersion would choose.
            return GetApiV2().LogFilesGetAsync(watermark, requestType);
        }

        public Task<Stream> GetSupportFiles()
        {
            return ((dynamic)GetApi()).SupportLogsGetAsync();
        }

        public async Task<PrintJob> SubmitPrintJob(string filepath, string owner, string jobName)
        {
            // The file stays open until the upload completes, and FileShare.Read lets other
            // readers open it meanwhile.
            using (FileStream file = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // If the filename doesn't have the .safb extension, add it.
                string safbJobName = (!jobName.EndsWith(".safb")) ? jobName + ".safb" : jobName;
                // EndsWith here is case-sensitive, so "part" becomes "part.safb", while
                // "part.SAFB" becomes "part.SAFB.safb"; the result is dynamic, so
                // GeneratedUniqueId is resolved at run time.
                var result = await ((dynamic)GetApi()).JobPostAsync(file, safbJobName);
                // SubmitTime comes from the local clock once the upload response arrives, not from
                // the printer.
                return new PrintJob
                {
                    Filename = filepath,
                    SubmitTime = DateTimeUtil.CurrentUtcUnixTimestamp(),
                    Owner = owner,
                    GeneratedUniqueId = result.GeneratedUniqueId
                };
            }
        }

        /// <summary>
        /// Creates an instance of the v1 api client.
        /// Api version 1 client can be used for print submission.
        /// </summary>
        /// <param name="timeoutMs">Optional timeout in milliseconds for API calls</param>
        public GALSATO.Api.DefaultApi GetApiV1(int? timeoutMs = null)
        {
            // A new configuration and client are built on every call, so the timeout applies per
            // call and nothing is cached between calls.
            var config = new GALSATO.Client.Configuration
            {
                BasePath = this.IPAddress,
            };

            // A null timeout falls back to the library's default configuration timeout.
            config.Timeout = timeoutMs.HasValue ? timeoutMs.Value : GALSATO.Client.Configuration.Default.Timeout;

            config.ApiClient.RestClient.ConfigureWebRequest((x) =>
            {
                // With buffering disabled, HttpWebRequest streams the request body instead of
                // holding it all in memory, which matters for large job uploads.
                x.AllowWriteStreamBuffering = false;
            });

            return new GALSATO.Api.DefaultApi(config);
        }

        /// <summary>
        /// Creates an instance of the v2 api client.
        /// </summary>
        /// <param name="timeoutMs">Optional timeout in milliseconds for API calls</param>
        public X3DAPIv2.Api.DefaultApi GetApiV2(int? timeoutMs = null)
        {
            var config = new X3DAPIv2.Client.Configuration();
            Uri baseUri = new Uri(this.IPAddress);
            config.BasePath = new Uri(baseUri, "/gcapi/v2").ToString();
            
            config.Timeout = timeoutMs.HasValue ? timeoutMs.Value : X3DAPIv2.Client.Configuration.Default.Timeout;

            config.ApiClient.RestClient.ConfigureWebRequest((x) =>
            {
                x.AllowWriteStreamBuffering = false;
            });

            return new X3DAPIv2.Api.DefaultApi(config);
        }

        /// <summary>
        /// Creates an instance of the v3 api client.
        /// </summary>
        /// <param name="timeoutMs">Optional timeout in milliseconds for API calls</param>
        public X3DAPIv3.Api.DefaultApi GetApiV3(int? timeoutMs = null)
        {
            var config = new X3DAPIv3.Client.Configuration();
            Uri baseUri = new Uri(this.IPAddress);
            config.BasePath = new Uri(baseUri, "/gcapi/v3").ToString();

            config.Timeout = timeoutMs.HasValue ? timeoutMs.Value : X3DAPIv3.Client.Configuration.Default.Timeout;

            config.ApiClient.RestClient.ConfigureWebRequest((x) =>
            {
                x.AllowWriteStreamBuffering = false;
            });

            return new X3DAPIv3.Api.DefaultApi(config);
        }

        #endregion IPrinterServiceWrapperPBF Implementation

        /// <summary>
        /// Selects the lower version between supported and desired api version.
        /// </summary>
        public int SelectApiVersion()
        {
            // With no reported version, v1 is used as the common baseline.
            if (PrinterApiVersion == null)
            {
                return 1;
            }
            // A bare major number such as "1" is rewritten as "1.0.0" because Version needs at
            // least a major and minor part; "1" alone would throw.
            if (!PrinterApiVersion.Contains("."))
            {
                PrinterApiVersion = PrinterApiVersion + ".0.0";
            }

            // With the constant "3.0.12", the major is 3, so this check passes and the result is
            // capped at 3.
            Version clientApiVersion = new Version(ClientApiVersion);
            if (clientApiVersion.Major != 1 &&
                clientApiVersion.Major != 2 &&
                clientApiVersion.Major != 3)
            {
                throw new Exception("Invalid client api version");
            }

            // A string that Version cannot parse, such as "abc", throws here, and the exception
            // reaches every caller that routes through this method.
            Version printerApiVersion = new Version(PrinterApiVersion);
            // A major of 0, as in "0.9.1", is treated as v1.
            if (printerApiVersion.Major == 0)
            {
                return 1;
            }

            // For example, "2.5.0" gives min(3, 2) = 2, and "4.1" gives min(3, 4) = 3.
            return Math.Min(clientApiVersion.Major, printerApiVersion.Major);
        }

        /// <summary>
        /// Returns object because the three clients share no common type, so callers invoke it
        /// through dynamic; any version other than 1 or 2 gets v3.
        /// </summary>
        private object GetApi()
        {
            int v = SelectApiVersion();
            if (v == 1)
            {
                return GetApiV1();
            }
            if (v == 2)
            {
                return GetApiV2();
            }
            return GetApiV3();
        }

        #region Private

        /// <summary>
        /// Static and shared by all instances; only IsPBFPrinter writes to it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Private

        /// <summary>
        /// These status calls skip SelectApiVersion, so the caller chooses the API generation.
        /// </summary>
        public Task<GALSATO.Model.PrinterStatusPBF> GetStatusV1()
        {
            return GetApiV1().StatusGetAsync();
        }

        public Task<X3DAPIv2.Model.PrinterStatusPBF> GetStatusV2()
        {
            return GetApiV2().StatusGetAsync();
        }

        public Task<X3DAPIv3.Model.PrinterStatusPBF> GetStatusV3()
        {
            return GetApiV3().StatusGetAsync();
        }
    }

    internal class PrinterServiceWrapperUtils
    {
        /// <summary>
        /// Convert datetime to unix time.
        /// </summary>
        /// <param name="dateTime">The date time</param>
        /// <returns>The unixtime. 0 is returned if dateTime is null.</returns>
        public static ulong UnixTimestampFromDatetime(DateTime? dateTime)
        {
            // A null input yields 0, so 0 cannot distinguish a missing date from the epoch itself.
            if (dateTime == null) return 0;
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Local and unspecified kinds are converted through ToUniversalTime, and the cast
            // drops fractional seconds; for example, 00:01:30.7 UTC on the epoch day gives 90.
            return (ulong)(((DateTime)dateTime).ToUniversalTime() - start).TotalSeconds;
        }

        public static string GetEnumMemberAttrValue(Type enumType, object enumVal)
        {
            // Looks up the enum field by its name; if no field matches, as with a combined flags
            // value like "A, B", or the field lacks EnumMember, the result is null.
            EnumMemberAttribute attr =
                  enumType.GetMember(enumVal.ToString()).FirstOrDefault()?.GetCustomAttributes(false).OfType<EnumMemberAttribute>()
                          .FirstOrDefault();
            if (attr == null)
            {
                return null;
            }
            return attr.Value;
        }
    }

    /// <summary>
    /// Immutable holder; GetLogs returns the same list instance it was given, and GetWatermark
    /// ignores prevWatermark and always returns the stored watermark.
    /// </summary>
    internal class SanitizedLogsPBF : ISanitizedLogs
    {
        private readonly List<SanitizedPrinterFile> _printerFiles;
        private readonly string _watermark;

        public SanitizedLogsPBF(List<SanitizedPrinterFile> printerFiles, string watermark)
        {
            _printerFiles = printerFiles;
            _watermark = watermark;
        }

        public List<SanitizedPrinterFile> GetLogs()
        {
            return _printerFiles;
        }

        public string GetWatermark(string prevWatermark)
        {
            return _watermark;
        }
    }
}
