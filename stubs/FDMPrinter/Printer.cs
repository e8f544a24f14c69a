// Stand-in for an FDM printer behind its comm server: its state, the status it reports and the files it keeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace FDMPrinter
{
    public class QueuedJob
    {
        public int Id;
        public string Name;
        public string Owner;
        public long SubmitTime;
    }

    public class ReceivedFile
    {
        public string Kind;
        public string Destination;
        public string User;
        public string Job;
        public byte[] Body;
    }

    /// <summary>
    /// The status is written from the state below, as STS text, or as XML for the multi-extruder
    /// tarpon1. Job log, config, camera images and job reports are the files of the data folder;
    /// "purge" empties the job log this printer serves, not the file.
    /// </summary>
    public class Printer
    {
        private readonly object _lock = new object();
        private readonly string _dir;
        private int _nextJobId = 2001;
        private int _nextFile = 1;

        public Printer(string model, string status, string dir, string serialNumber)
        {
            Model = model;
            SerialNumber = serialNumber;
            Status = status;
            _dir = dir;
            var jobLog = Path.Combine(dir, "joblog.log");
            JobLog = File.Exists(jobLog) ? File.ReadAllText(jobLog) : "";
            if (status == "Building" || status == "Pause")
            {
                // A printer started as Building or Pause gets an invented current job, submitted
                // 600 seconds before start, where a real printer would report the job it is
                // actually running.
                CurrentJob = new QueuedJob { Id = _nextJobId++, Name = "bracket", Owner = "operator", SubmitTime = UnixNow() - 600 };
            }
        }

        public string Model { get; }
        public string SerialNumber { get; }
        public string Status { get; private set; }
        public string StandbyMode { get; private set; } = "quickStart";
        public int ModCount { get; private set; } = 1;
        public QueuedJob CurrentJob { get; private set; }
        public List<QueuedJob> Queue { get; } = new List<QueuedJob>();
        public List<ReceivedFile> Received { get; } = new List<ReceivedFile>();
        public string JobLog { get; private set; }

        public bool MultiExtruder => Model == "tarpon1";

        /// <summary>
        /// The body of a requested file, or null when the printer has none by that name.
        /// </summary>
        public byte[] GetFile(string name)
        {
            lock (_lock)
            {
                if (name == "status.sts")
                {
                    return Encoding.UTF8.GetBytes(MultiExtruder ? StatusXml() : StatusSts());
                }
                if (name == "joblog.log")
                {
                    return Encoding.UTF8.GetBytes(JobLog);
                }
            }

            var path = Path.Combine(_dir, Path.GetFileName(name));
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public string NextDestination(string baseName)
        {
            lock (_lock)
            {
                var ext = baseName.Substring("command".Length);
                return ext == ".tcl" ? baseName : string.Format(CultureInfo.InvariantCulture, "upload{0:0000}{1}", _nextFile++, ext);
            }
        }

        /// <summary>
        /// A CMB joins the queue; firmware, licence files and setup codes are kept as received.
        /// </summary>
        public void Receive(string baseName, string destination, string user, string job, byte[] body)
        {
            lock (_lock)
            {
                var kind = baseName.EndsWith(".cmb") || baseName.EndsWith(".cmb.gz") ? "cmb"
                    : baseName.EndsWith(".upg") || baseName.EndsWith(".oml") ? "firmware"
                    : baseName.EndsWith(".lic") ? "license"
                    : baseName.EndsWith(".code") ? "setup code" : "file";
                Received.Add(new ReceivedFile { Kind = kind, Destination = destination, User = user, Job = job, Body = body });
                if (kind == "cmb")
                {
                    Queue.Add(new QueuedJob { Id = _nextJobId++, Name = job, Owner = user, SubmitTime = UnixNow() });
                    ModCount++;
                }
                Console.WriteLine($"Received {kind} {destination} ({body.Length} bytes) from {user}, job {job}");
            }
        }

        /// <summary>
        /// Runs a command.tcl line; false when the printer refuses it.
        /// </summary>
        public bool RunCommand(string command, string user)
        {
            Console.WriteLine($"Command from {user}: {command}");
            var words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            lock (_lock)
            {
                switch (words.Length > 0 ? words[0] : "")
                {
                    case "purge":
                        JobLog = "";
                        return true;
                    case "pause":
                        if (Status != "Building") return false;
                        Status = "Pause";
                        return true;
                    case "setStandbyMode":
                        if (words.Length != 2) return false;
                        StandbyMode = words[1];
                        return true;
                    case "ReorderQueue":
                        return words.Length == 4 && ChangeQueue(words[1], words[3], (job, queue) =>
                        {
                            // Queue positions count from 1.
                            var position = int.Parse(words[2], CultureInfo.InvariantCulture) - 1;
                            if (position < 0 || position >= queue.Count) return false;
                            queue.Remove(job);
                            queue.Insert(position, job);
                            return true;
                        });
                    case "DeleteFromQueue":
                        return words.Length == 3 && ChangeQueue(words[1], words[2], (job, queue) => queue.Remove(job));
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// A queue change names the modification count it was made against; a stale count is refused.
        /// </summary>
        private bool ChangeQueue(string id, string modCount, Func<QueuedJob, List<QueuedJob>, bool> change)
        {
            var job = Queue.FirstOrDefault(j => j.Id.ToString(CultureInfo.InvariantCulture) == id);
            if (job == null || modCount != ModCount.ToString(CultureInfo.InvariantCulture) || !change(job, Queue))
            {
                return false;
            }
            ModCount++;
            return true;
        }

        private static long UnixNow() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();


        /// <summary>
        /// Only the model, status, standby mode, modification count, serial number, times, current
        /// job and queue follow this printer's state; the versions, tips, temperatures, materials,
        /// cassettes, previous job and the layer and build figures are fixed text, where a real
        /// printer reports its own readings.
        /// </summary>
        private string StatusSts()
        {
            var sts = new StringBuilder();
            sts.Append("set machineStatus(general) {\n");
            sts.Append($"  -modelerType {Model}\n");
            sts.Append($"  -modelerStatus {{{Status}}}\n");
            sts.Append("  -modelerExplanation {}\n");
            sts.Append("  -controllerVersion 10.3\n");
            sts.Append("  -controllerCMBVersion 9.8\n");
            sts.Append($"  -serverTime {UnixNow()}\n");
            sts.Append($"  -startTime {UnixNow() - 86400}\n");
            sts.Append("  -hasCamera true\n");
            sts.Append("  -cameraEnabled true\n");
            sts.Append("  -remoteSetStandbyModeAllowed true\n");
            sts.Append("  -remotePauseAllowed true\n");
            sts.Append($"  -standbyMode {StandbyMode}\n");
            sts.Append($"  -modCount {ModCount}\n");
            sts.Append("  -partTip T16\n");
            sts.Append("  -supportTip T16\n");
            sts.Append("  -envelopeCurrentTemp 95.0\n");
            sts.Append("  -envelopeSetTemp 95.0\n");
            sts.Append("};\n");
            sts.Append($"set machineStatus({Model}) {{\n");
            sts.Append($"  -productSerialNumber {SerialNumber}\n");
            sts.Append("  -materials {ABS-M30 SR30}\n");
            sts.Append("  -supportsLockedCmbs false\n");
            sts.Append("  -modelInHead true\n");
            sts.Append("  -supportInHead true\n");
            sts.Append("};\n");
            sts.Append("set machineStatus(cassette) {\n");
            Cassette(sts, 0, "ABS-M30", 92.3, 61.4, "C100");
            Cassette(sts, 1, "ABS-M30", 92.3, 92.3, "C101");
            Cassette(sts, 2, "SR30", 92.3, 70.2, "C102");
            Cassette(sts, 3, "SR30", 92.3, 92.3, "C103");
            sts.Append("};\n");
            sts.Append("set machineStatus(currentJob) {\n");
            JobSts(sts, CurrentJob, "  ");
            if (CurrentJob != null)
            {
                sts.Append("  -buildTime 900\n  -currentLayer 120\n  -startTime " + (CurrentJob.SubmitTime + 60) + "\n");
            }
            sts.Append("};\n");
            sts.Append("set machineStatus(previousJob) {\n  -jobName {gear}\n  -owner {operator}\n  -completionStatus {completed}\n};\n");
            sts.Append("set machineStatus(queue) {\n");
            foreach (var job in Queue)
            {
                sts.Append("  {\n");
                JobSts(sts, job, "    ");
                sts.Append("  }\n");
            }
            sts.Append("};\n");
            return sts.ToString();
        }

        private static void Cassette(StringBuilder sts, int spool, string name, double initial, double remaining, string serial)
        {
            sts.Append("  {\n");
            sts.Append($"    -spool {spool}\n    -status loaded\n    -name {name}\n");
            sts.Append(string.Format(CultureInfo.InvariantCulture, "    -initialMatl {0}\n    -remainingMatl {1}\n", initial, remaining));
            sts.Append($"    -mfgDate {{2024-01-15}}\n    -mfgLot LOT-17\n    -serialNumber {serial}\n");
            sts.Append("  }\n");
        }

        private static void JobSts(StringBuilder sts, QueuedJob job, string indent)
        {
            sts.Append($"{indent}-jobName {{{job?.Name}}}\n");
            if (job == null) return;
            sts.Append($"{indent}-jobid {job.Id}\n");
            sts.Append($"{indent}-owner {{{job.Owner}}}\n");
            sts.Append($"{indent}-submitTime {job.SubmitTime}\n");
            sts.Append($"{indent}-estimatedBuildTime 3600\n");
            sts.Append($"{indent}-totalLayers 480\n");
            sts.Append($"{indent}-partMatlName ABS-M30\n{indent}-supportMatlName SR30\n");
            sts.Append($"{indent}-partTotalMatl 12.5\n{indent}-supportTotalMatl 3.2\n");
            sts.Append($"{indent}-partTip T16\n{indent}-supportTip T16\n{indent}-sliceHeight 0.010\n");
            sts.Append($"{indent}-pack {{{job.Name}.stl*1}}\n{indent}-confidential 0\n");
        }

        /// <summary>
        /// As in StatusSts, only the general attributes, times, current job and queue follow the
        /// printer's state; the material bays (bay 4 always shown as not loaded), tools, camera,
        /// oven zones and job figures are fixed, where a real printer reports what it actually
        /// holds.
        /// </summary>
        private string StatusXml()
        {
            var xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Status>\n");
            xml.Append($"  <General modelerType=\"{Model}\" modelerStatus=\"{Status}\" modelerExplanation=\"\" controllerVersion=\"1.4.2\"");
            xml.Append($" compatibleCMBVersion=\"10.1\" serverTime=\"{DateTime.Now.ToString("s", CultureInfo.InvariantCulture)}\" hasCamera=\"true\" numCameras=\"2\"");
            xml.Append($" cameraEnabled=\"true\" remoteSetStandbyModeAllowed=\"true\" remotePauseAllowed=\"true\" standbyMode=\"{StandbyMode}\"");
            xml.Append($" udn=\"{SerialNumber}\" materialBayCount=\"4\" modCount=\"{ModCount}\" />\n");
            xml.Append("  <CurrentJob>\n");
            var job = CurrentJob;
            xml.Append($"    <JobInformation elapsedBuildTime=\"{(job == null ? "" : "900")}\" elapsedTime=\"\" timeRemaining=\"\" layer=\"{(job == null ? 0 : 120)}\"");
            xml.Append($" startTime=\"{(job == null ? "" : FromUnix(job.SubmitTime + 60))}\" endTime=\"\" completionStatus=\"\" />\n");
            JobXml(xml, job, "    ");
            xml.Append("  </CurrentJob>\n  <Queue>\n");
            foreach (var queued in Queue)
            {
                xml.Append("    <QueuedPart>\n");
                JobXml(xml, queued, "      ");
                xml.Append("    </QueuedPart>\n");
            }
            xml.Append("  </Queue>\n  <MaterialBays>\n");
            Bay(xml, 1, "ABS-M30", "1", "Black", "000000", 1200.0, 811.5, "M100");
            Bay(xml, 2, "ABS-M30", "1", "Black", "000000", 1200.0, 1200.0, "M101");
            Bay(xml, 3, "SR30", "2", "Soluble", "C8C8C8", 1200.0, 950.2, "S100");
            Bay(xml, 4, "", "", "", "", 0, 0, "");
            xml.Append("  </MaterialBays>\n  <Tools>\n");
            Extruder(xml, "A", "T16");
            Extruder(xml, "B", "T16S");
            xml.Append("    <Tool type=\"Camera\" rackLocation=\"C\"><CameraTool cameraType=\"InSitu\" modelNumber=\"CAM-1\" serialNumber=\"CAM0042\" /></Tool>\n");
            xml.Append("  </Tools>\n");
            xml.Append("  <OvenZone currentTemp=\"95.0\" targetTemp=\"95.0\" />\n  <OvenZone currentTemp=\"94.5\" targetTemp=\"95.0\" />\n");
            xml.Append("  <SupportedMaterials>\n    <Material materialName=\"ABS-M30\" />\n    <Material materialName=\"SR30\" />\n  </SupportedMaterials>\n");
            xml.Append("</Status>\n");
            return xml.ToString();
        }

        private static string FromUnix(long seconds) =>
            DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime.ToString("s", CultureInfo.InvariantCulture);

        private static void JobXml(StringBuilder xml, QueuedJob job, string indent)
        {
            xml.Append($"{indent}<QueueInformation jobName=\"{job?.Name}\" owner=\"{job?.Owner}\" submitTime=\"{(job == null ? "" : FromUnix(job.SubmitTime))}\"");
            xml.Append($" queueGUID=\"{job?.Id}\" cmbGUID=\"{job?.Id}\" />\n");
            xml.Append($"{indent}<PartDescription partName=\"{job?.Name}\" estimatedBuildTime=\"{(job == null ? "0" : "3600")}\" totalLayers=\"{(job == null ? 0 : 480)}\"");
            xml.Append($" confidential=\"0\" temperatureOffsets=\"0,0\" sliceHeights=\"0.254\" pack=\"{(job == null ? "" : job.Name + ".stl:1")}\" ovenTempOffset=\"0\"");
            xml.Append(" producer=\"\" comment=\"\" partMinX=\"\" partMinY=\"\" partMinZ=\"\" partMaxX=\"\" partMaxY=\"\" partMaxZ=\"\">\n");
            if (job != null)
            {
                xml.Append($"{indent}  <JobMaterial extruderHotEndName=\"T16\" totalForJob=\"205.0\" remainingForJob=\"150.0\"><Material materialName=\"ABS-M30\" materialID=\"1\" /></JobMaterial>\n");
                xml.Append($"{indent}  <JobMaterial extruderHotEndName=\"T16S\" totalForJob=\"52.5\" remainingForJob=\"40.0\"><Material materialName=\"SR30\" materialID=\"2\" /></JobMaterial>\n");
            }
            xml.Append($"{indent}</PartDescription>\n");
        }

        private static void Bay(StringBuilder xml, int location, string name, string id, string colorLabel, string colorCode, double initial, double remaining, string serial)
        {
            xml.Append(string.Format(CultureInfo.InvariantCulture,
                "    <MaterialBay bayLocation=\"{0}\" status=\"{1}\" materialName=\"{2}\" materialID=\"{3}\" colorLabel=\"{4}\" colorCode=\"{5}\" initialMatl=\"{6}\" remainingMatl=\"{7}\" mfgDate=\"{8}\" mfgLot=\"{9}\" serialNumber=\"{10}\" />\n",
                location, name == "" ? "NotLoaded" : "Loaded", name, id, colorLabel, colorCode, initial, remaining, name == "" ? "" : "2024-01-15", name == "" ? "" : "LOT-17", serial));
        }

        private static void Extruder(StringBuilder xml, string rack, string nozzle)
        {
            xml.Append($"    <Tool type=\"Extruder\" rackLocation=\"{rack}\"><ExtruderAssembly>");
            xml.Append($"<ExtruderHotEnd name=\"{nozzle}\" currentTemp1=\"320.0\" currentTemp2=\"318.5\" odometerTime=\"120.5\" warnLimitTime=\"900\" errorLimitTime=\"1000\" />");
            xml.Append("<ExtruderDrive motorOdometerVolume=\"1500\" driveOdometerVolume=\"1500\" motorWarnLimitVolume=\"90000\" driveWarnLimitVolume=\"90000\" motorErrorLimitVolume=\"100000\" driveErrorLimitVolume=\"100000\" />");
            xml.Append("</ExtruderAssembly></Tool>\n");
        }
    }
}
