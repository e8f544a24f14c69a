/*
 * Newtonsoft.Json data classes for the printer service's GraphQL responses: printers in full and
 * slim form, print history pages, created jobs and model readiness. Each class mirrors one level
 * of a response object, so a root wrapper such as PrintersData or JobData holds the payload under
 * its root field name, and nested classes follow the selected sub-objects. Attributes decide how
 * strict reading is: Required.Always fields fail deserialization when absent, while
 * NullValueHandling.Ignore lets JSON nulls leave value-typed properties at their defaults. Two
 * computed, JSON-ignored properties derive a Domain from the segment string and a pixel resolution
 * from the config format string.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrinterDriverORIGIN.Models
{
    /// <summary>
    /// Root of a models query result; the list sits under the "models" key.
    /// </summary>
    public class GetModelsResponse
    {
        [JsonProperty("models")]
        public IEnumerable<OriginMaterialModel> Models { get; set; }
    }

    public class OriginMaterialModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("collectionId")]
        public string CollectionId { get; set; }

        [JsonProperty("hasError")]
        public string HasError { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// IsReady and IsQueued are plain bool with no NullValueHandling, so an absent key leaves
        /// false but a JSON null raises a conversion error.
        /// </summary>
        [JsonProperty("isReady")]
        public bool IsReady { get; set; }

        [JsonProperty("isQueued")]
        public bool IsQueued { get; set; }

        [JsonProperty("ownerId")]
        public string OwnerId { get; set; }
    }

    /// <summary>
    /// Root of a history result under "myPrints", paged in GraphQL connection style: each edge
    /// wraps one node, and TotalCount is read separately, so it need not equal Edges.Length.
    /// </summary>
    public class OriginPrinterHistory
    {
        [JsonProperty("myPrints")]
        public OriginPrinterHistoryPage MyPrints { get; set; }
    }

    public class OriginPrinterHistoryPage
    {
        [JsonProperty("edges")]
        public Edge[] Edges { get; set; }
        [JsonProperty("totalCount")]
        public int TotalCount { get; set; }


    }

    public class Edge
    {
        [JsonProperty("node")]
        public HistoryNode Node { get; set; }
    }


    public class HistoryNode
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Null times and counts in a history node are skipped rather than read, so they stay 0,
        /// and a 0 here can mean null as well as a real zero.
        /// </summary>
        [JsonProperty("endTime", NullValueHandling = NullValueHandling.Ignore)]
        public ulong EndTime { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Job, Error and their children are reference types, so they come through as null when
        /// their key is null or missing.
        /// </summary>
        [JsonProperty("job")]
        public Job Job { get; set; }
        [JsonProperty("startTime", NullValueHandling = NullValueHandling.Ignore)]
        public ulong StartTime { get; set; }

        [JsonProperty("numDataSlices", NullValueHandling = NullValueHandling.Ignore)]
        public ulong NumDataSlices { get; set; }

        [JsonProperty("printTimeMinutes", NullValueHandling = NullValueHandling.Ignore)]
        public ulong PrintTimeMinutes { get; set; }

        [JsonProperty("error")]
        public Error Error { get; set; }
    }

    public class Error
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class Job
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("material")]
        public Material Material {get;set;}

        [JsonProperty("model")]
        public Model Model { get; set; }
    }

    public class Material
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class Model
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("thumbnailUrl")]
        public string ThumbnailUrl { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("owner")]
        public Owner Owner { get; set; }

        /// <summary>
        /// Nullable, so a null volume stays null instead of failing conversion.
        /// </summary>
        [JsonProperty("volume")]
        public float? Volume { get; set; }
    }

    public class Owner
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Root of the create-job mutation result; its key matches the mutation's root field createJob
    /// in JobsQuery.createJobQuery.
    /// </summary>
    public class JobData
    {
        [JsonProperty("createJob")]
        public OriginJobModel CreateJob { get; set; }
    }

    /// <summary>
    /// IsReady and TaskProgress are nullable and keep a server null, but PrintTime and ZResolution
    /// are not, so a null there fails deserialization. Prints is typed object, so it stays a raw
    /// JSON token, for example one holding totalCount.
    /// </summary>
    public class OriginJobModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("isReady")]
        public bool? IsReady { get; set; }
        [JsonProperty("materialId")]
        public string MaterialId { get; set; }
        [JsonProperty("modelId")]
        public string ModelId { get; set; }
        [JsonProperty("buildId")]
        public string BuildId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("ownerId")]
        public string OwnerId { get; set; }
        [JsonProperty("printTime")]
        public double PrintTime { get; set; }
        [JsonProperty("printerIds")]
        public string[] PrinterIds { get; set; }
        [JsonProperty("taskProgress")]
        public double? TaskProgress { get; set; }
        /// <summary>
        /// Ignore on nulls keeps this false when the server sends null.
        /// </summary>
        [JsonProperty("layerOverridesMatchMaterial", NullValueHandling = NullValueHandling.Ignore)]
        public bool LayerOverridesMatchMaterial { get; set; }
        [JsonProperty("zResolution")]
        public double ZResolution { get; set; }
        [JsonProperty("prints")]
        public object Prints { get; set; }
    }

    /// <summary>
    /// PrintersData and PrintersSlimData both read the "printers" key. Use the slim one when only
    /// id, updatedAt and status are selected, because the full model's required fields would be
    /// missing and fail.
    /// </summary>
    public class PrintersData
    {
        [JsonProperty("printers")]
        public OriginPrinterModel[] Printers { get; set; }
    }

    public class PrintersSlimData
    {
        [JsonProperty("printers")]
        public OriginPrinterSlimModel[] Printers { get; set; }
    }

    public class OriginPrinterSlimModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Required.Always makes deserialisation throw when the field is absent or null.
        /// </summary>
        [JsonProperty("updatedAt", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public long UpdatedAt { get; set; }

        [JsonProperty("status", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }

    }

    public class OriginPrinterModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Unlike Id and Name, the fields UpdatedAt, FirmwareVersion, Ip, Status and Tray are
        /// Required.Always. One printer that lacks any of them raises a deserialization error for
        /// the whole response, not just for that entry.
        /// </summary>
        [JsonProperty("updatedAt", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public long UpdatedAt { get; set; }

        [JsonProperty("firmwareVersion", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public string FirmwareVersion { get; set; }

        [JsonProperty("ip", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public string Ip { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }

        /// <summary>
        /// AllowNull means the key must be present but may be null, which this nullable double
        /// keeps as null; leaving temperature out of the query raises an error.
        /// </summary>
        [JsonProperty("temperature", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
        public double? Temperature { get; set; }

        [JsonProperty("activePrint")]
        public ActivePrint ActivePrint { get; set; }

        [JsonProperty("config")]
        public OriginPrinterConfig Config { get; set; }

        [JsonProperty("tray", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public OriginTray Tray { get; set; }

        [JsonProperty("printerType")]
        public OriginPrinterType PrinterType { get; set; }

        [JsonProperty("segment")]
        public string Segment { get; set; }

        // Convenience extraction from Segment
        [JsonIgnore]
        public Domain Domain
        {
            // Parses Segment ignoring case, so "dental" or "DENTAL" gives Dental, while null,
            // empty or unmatched text falls back to All. Enum.TryParse also accepts numeric text,
            // so "1" yields Industrial.
            get
            {
                return Enum.TryParse(Segment, ignoreCase: true, out Domain domain)
                    ? domain
                    : Domain.All;
            }
        }
    }

    /// <summary>
    /// All is 0 and doubles as the fallback for an unknown or missing segment.
    /// </summary>
    public enum Domain
    {
        All,
        Industrial,
        Dental
    }

    /// <summary>
    /// Read from a nested printerType object whose inner key is also printerType.
    /// </summary>
    public class OriginPrinterType
    {
        [JsonProperty("printerType")]
        public string Model { get; set; }
    }

    public class OriginTray
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("width")]
        public int Width { get; set; }
        [JsonProperty("length")]
        public int Length { get; set; }
    }

    /// <summary>
    /// Reads only updatedAt from a "printer" root field; any other fields present are ignored.
    /// </summary>
    public class PrintersUpdateTimeData
    {
        [JsonProperty("printer")]
        public OriginPrinterUpdateTimeModel Printer { get; set; }
    }

    public class OriginPrinterUpdateTimeModel
    {
        /// <summary>
        /// A null updatedAt is skipped and stays 0.
        /// </summary>
        [JsonProperty("updatedAt", NullValueHandling = NullValueHandling.Ignore)]
        public long UpdatedAt { get; set; }
    }

    public class ActivePrint
    {
        [JsonProperty("jobId")]
        public string JobId { get; set; }

        [JsonProperty("printId")]
        public string PrintId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Null progress and time values are skipped and stay 0; the whole ActivePrint is null when
        /// its key is null.
        /// </summary>
        [JsonProperty("progress", NullValueHandling = NullValueHandling.Ignore)]
        public long Progress { get; set; }

        [JsonProperty("timeRemaining", NullValueHandling = NullValueHandling.Ignore)]
        public long TimeRemaining { get; set; }

        [JsonProperty("timeElapsedMs", NullValueHandling = NullValueHandling.Ignore)]
        public long TimeElapsedMs { get; set; }
    }

    public class OriginPrinterConfig
    {
        [JsonProperty("format")]
        public string Format { get; set; }

        /// <summary>
        /// Builds a fresh OpriginPrinterResolution on each access, so parse results are not cached,
        /// and returns null for a blank Format. A non-null result can still be invalid, so check
        /// IsValid.
        /// </summary>
        [JsonIgnore]
        public OpriginPrinterResolution Resolution
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Format) ? new OpriginPrinterResolution(Format) : null;
            }
        }
    }

    public class OpriginPrinterResolution
    {
        public OpriginPrinterResolution(string format)
        {
            // Blank input returns early with IsValid false and Error null, the same state as a
            // wrong part count.
            if (string.IsNullOrWhiteSpace(format))
            {
                return;
            }

            try
            {
                // Worked example: "1920-1080-50" splits into three parts and sets WidthPixels
                // 1920, HeightPixels 1080 and PixelSizeMicrons 50. "1920-1080" has two parts and
                // leaves IsValid false with no Error. double.Parse uses the current culture, so
                // decimal separators follow the machine's settings.
                var parts = format.Split('-').Select(str => double.Parse(str)).ToArray();
                if (parts != null && parts.Length == 3)
                {
                    WidthPixels = parts[0];
                    HeightPixels = parts[1];
                    PixelSizeMicrons = parts[2];
                    IsValid = true;
                }
            }
            catch (Exception exception)
            {
                // A non-numeric part such as "abc" throws inside ToArray before any assignment, so
                // all three sizes stay 0. The exception is stored here instead of being rethrown.
                Error = exception;
                return;
            }
        }
        public double PixelSizeMicrons { get; set; }
        public double HeightPixels { get; set; }
        public double WidthPixels { get; set; }
        public bool IsValid { get; set; }

        public Exception Error { get; set; }

        /// <summary>
        /// Shows only width and height, for example "1920 x 1080"; an invalid instance gives "0 x
        /// 0".
        /// </summary>
        public string Format()
        {
            return string.Format("{0} x {1}", WidthPixels, HeightPixels);
        }
    }
}
