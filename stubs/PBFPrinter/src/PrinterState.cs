// Stands in for a PBF printer (the device behind the PBF driver's REST API v1, v2 and v3): its state, jobs and logs.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PBFPrinter
{
    /// <summary>
    /// The printer's state, kept in {folder}/printer.json: "profile", "genericState" (a word of the
    /// printer's own API version), "warnings", "loadedMaterials", "currentJob", "history" (each
    /// finished job carries the "watermark" it was recorded under) and "printSeconds". A received
    /// job is stored in {folder}/jobs and prints for printSeconds, then moves to the history. Every
    /// call is logged to {folder}/logs/printer_yyyyMMdd-HH0000.log (one file per hour of the
    /// printer's local time).
    /// </summary>
    public sealed class PrinterState
    {
        private readonly object gate = new object();
        private readonly string stateFile;
        private readonly string jobsFolder;
        private readonly string logsFolder;
        private readonly JObject state;

        public PrinterState(string folder, string apiVersion, int? printSeconds)
        {
            stateFile = Path.Combine(folder, "printer.json");
            jobsFolder = Path.Combine(folder, "jobs");
            logsFolder = Path.Combine(folder, "logs");
            Directory.CreateDirectory(jobsFolder);
            Directory.CreateDirectory(logsFolder);
            state = File.Exists(stateFile) ? JObject.Parse(File.ReadAllText(stateFile)) : new JObject();
            var profile = state["profile"] as JObject ?? (JObject)(state["profile"] = new JObject());
            SetDefault(profile, "id", Guid.NewGuid().ToString());
            SetDefault(profile, "name", "PBF printer");
            SetDefault(profile, "modelName", "H350");
            SetDefault(profile, "modelType", "Venice");
            SetDefault(profile, "serialNumber", "PBF-" + (string)profile["id"]);
            SetDefault(profile, "firmwareVersion", "1.0.0");
            SetDefault(profile, "apiVersion", "3.0.12");
            if (apiVersion != null) profile["apiVersion"] = apiVersion;
            if (printSeconds != null) state["printSeconds"] = printSeconds;
            SetDefault(state, "printSeconds", 60);
            SetDefault(state, "genericState", IdleWord);
            SetDefault(state, "loadedMaterials", new JArray());
            SetDefault(state, "warnings", new JArray());
            SetDefault(state, "history", new JArray());
            Save();
        }

        public string ApiVersion => (string)state["profile"]["apiVersion"];

        /// <summary>
        /// The major version of the API the printer reports ("1", "2.4.1", ...).
        /// </summary>
        public int ApiMajor => int.Parse(ApiVersion.Split('.')[0], CultureInfo.InvariantCulture);

        private string IdleWord => ApiMajor == 2 ? "IDLE" : "SERVICE_READY";

        private string PrintingWord => ApiMajor == 2 ? "BUILDING" : "PRINTING";

        public JObject Profile()
        {
            lock (gate) return (JObject)state["profile"].DeepClone();
        }

        /// <summary>
        /// The status in the shape of API version {version}: v1 names the warnings "warningInfo"
        /// and "jobWarningInfo", v2 gives units as "milliliters"/"kilograms".
        /// </summary>
        public JObject Status(int version)
        {
            lock (gate)
            {
                Advance();
                var warningsName = version == 1 ? "warningInfo" : "warnings";
                var status = new JObject
                {
                    ["genericState"] = state["genericState"],
                    ["loadedMaterials"] = Units(state["loadedMaterials"].DeepClone(), version),
                    [warningsName] = state["warnings"].DeepClone(),
                    ["systemTime"] = DateTime.UtcNow
                };
                if (state["currentJob"] is JObject current)
                {
                    var job = (JObject)current.DeepClone();
                    var elapsed = (int)Math.Min((DateTime.UtcNow - (DateTime)job["startTime"]).TotalSeconds, (int)state["printSeconds"]);
                    job["elapsedBuildTime"] = elapsed;
                    job["progress"] = Math.Round(100.0 * elapsed / Math.Max(1, (int)state["printSeconds"]), 1);
                    job["jobMaterialInfo"] = Units(job["jobMaterialInfo"], version);
                    job[version == 1 ? "jobWarningInfo" : "warnings"] = new JArray();
                    status["currentJob"] = job;
                }
                return status;
            }
        }

        /// <summary>
        /// The jobs finished under a watermark above the given one (all for none, 0 or one that is
        /// not a number), and the highest watermark among them (the given one when none is newer).
        /// </summary>
        public JObject Jobs(string watermark)
        {
            lock (gate)
            {
                Advance();
                long.TryParse(watermark, out var after);
                var jobs = state["history"].Where(j => (long)j["watermark"] > after).OrderBy(j => (long)j["watermark"]).ToList();
                return new JObject
                {
                    ["data"] = new JArray(jobs.Select(j => j.DeepClone())),
                    ["watermark"] = jobs.Count > 0 ? ((long)jobs.Last()["watermark"]).ToString(CultureInfo.InvariantCulture) : (watermark ?? "0")
                };
            }
        }

        /// <summary>
        /// Starts printing a received job, or refuses it (returns null) while another job prints.
        /// </summary>
        public string ReceiveJob(string jobName, byte[] content)
        {
            lock (gate)
            {
                Advance();
                if (state["currentJob"] is JObject) return null;
                var id = Guid.NewGuid().ToString();
                File.WriteAllBytes(Path.Combine(jobsFolder, id + ".safb"), content);
                var now = DateTime.UtcNow;
                state["currentJob"] = new JObject
                {
                    ["jobId"] = (state["history"].Count() + 1).ToString(CultureInfo.InvariantCulture),
                    ["filename"] = jobName,
                    ["generatedUniqueId"] = id,
                    ["submitTime"] = now,
                    ["startTime"] = now,
                    ["estimatedBuildTime"] = state["printSeconds"],
                    ["jobMaterialInfo"] = new JArray(state["loadedMaterials"].Select(m => new JObject
                    {
                        ["name"] = m["name"],
                        ["displayName"] = m["displayName"],
                        ["baseName"] = m["baseName"],
                        ["color"] = m["color"],
                        ["remainingAmount"] = m["remainingAmount"],
                        ["consumedAmount"] = 0,
                        ["estimatedAmount"] = 0,
                        ["unit"] = m["unit"]
                    }))
                };
                state["genericState"] = PrintingWord;
                Save();
                return id;
            }
        }

        /// <summary>
        /// A zip of the log files written after the watermark (Unix seconds; all for none or 0),
        /// each zipped on its own as {name}.zip; its name is the new watermark, the latest write
        /// time among them (the given one when none is newer).
        /// </summary>
        public byte[] LogFiles(string watermark, out string newWatermark)
        {
            lock (gate)
            {
                long.TryParse(watermark, out var after);
                var logs = new DirectoryInfo(logsFolder).GetFiles("*.log").Where(f => UnixSeconds(f.LastWriteTimeUtc) > after).ToList();
                newWatermark = logs.Count > 0 ? logs.Max(f => UnixSeconds(f.LastWriteTimeUtc)).ToString(CultureInfo.InvariantCulture) : (watermark ?? "0");
                return Zip(archive =>
                {
                    foreach (var log in logs)
                    {
                        var entry = archive.CreateEntry(log.Name + ".zip");
                        using (var stream = entry.Open())
                        {
                            var inner = Zip(a => a.CreateEntryFromFile(log.FullName, log.Name));
                            stream.Write(inner, 0, inner.Length);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// A zip of every log file and the state file.
        /// </summary>
        public byte[] SupportLogs()
        {
            lock (gate)
            {
                return Zip(archive =>
                {
                    foreach (var log in Directory.GetFiles(logsFolder, "*.log"))
                    {
                        archive.CreateEntryFromFile(log, "logs/" + Path.GetFileName(log));
                    }
                    archive.CreateEntryFromFile(stateFile, "printer.json");
                });
            }
        }

        public void Log(string line)
        {
            lock (gate)
            {
                var now = DateTime.Now;
                File.AppendAllText(Path.Combine(logsFolder, "printer_" + now.ToString("yyyyMMdd-HH0000", CultureInfo.InvariantCulture) + ".log"),
                    now.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) + " " + line + Environment.NewLine);
            }
        }

        /// <summary>
        /// A job that has printed for printSeconds is finished: it joins the history under the next
        /// watermark and the printer is idle again.
        /// </summary>
        private void Advance()
        {
            if (!(state["currentJob"] is JObject job)) return;
            var seconds = (int)state["printSeconds"];
            var start = (DateTime)job["startTime"];
            if (DateTime.UtcNow < start.AddSeconds(seconds)) return;
            var history = (JArray)state["history"];
            history.Add(new JObject
            {
                ["id"] = job["generatedUniqueId"],
                ["jobName"] = job["filename"],
                ["startTime"] = start,
                ["endTime"] = start.AddSeconds(seconds),
                ["actualDuration"] = seconds,
                ["estimatedDuration"] = job["estimatedBuildTime"],
                ["completionStatus"] = "Completed",
                ["errorCode"] = 0,
                ["materials"] = new JArray(job["jobMaterialInfo"].Select(m => new JObject
                {
                    ["name"] = m["name"],
                    ["displayName"] = m["displayName"],
                    ["amountUsage"] = m["consumedAmount"],
                    ["unit"] = m["unit"]
                })),
                ["parts"] = new JArray(new JObject { ["name"] = Path.GetFileNameWithoutExtension((string)job["filename"]), ["quantity"] = 1 }),
                ["watermark"] = history.Select(j => (long)j["watermark"]).DefaultIfEmpty(0).Max() + 1
            });
            state["currentJob"] = null;
            state["genericState"] = IdleWord;
            Save();
        }

        private static JToken Units(JToken materials, int version)
        {
            if (version == 2)
            {
                foreach (var material in materials)
                {
                    material["unit"] = (string)material["unit"] == "g" ? "kilograms" : "milliliters";
                }
            }
            return materials;
        }

        private void Save()
        {
            File.WriteAllText(stateFile, state.ToString(Formatting.Indented));
        }

        private static void SetDefault(JObject target, string name, JToken value)
        {
            if (target[name] == null || target[name].Type == JTokenType.Null) target[name] = value;
        }

        private static long UnixSeconds(DateTime utc) => (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

        private static byte[] Zip(Action<ZipArchive> fill)
        {
            using (var buffer = new MemoryStream())
            {
                using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create, true))
                {
                    fill(archive);
                }
                return buffer.ToArray();
            }
        }
    }
}
