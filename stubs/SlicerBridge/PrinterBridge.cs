// Stand-in for the native SlicerBridge.PrinterBridge: loads trays, runs a simulated print slice by slice and reports the embedded machine's state.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.Estimation;
using Common.Data.Helpers.General;
using Common.Data.Helpers.Resins;
using Common.Data.Nodes;
using Newtonsoft.Json;

namespace SlicerBridge
{
    /// <summary>
    /// One tray at a time is loaded (unpacked) and can be printed. A print advances one slice per
    /// "simulatedSliceTime" seconds (app setting, 1 by default) and ends as PrintingFinished after
    /// the tray's last slice; Stop and Continue act on it. Each ended print is kept as a history
    /// entry.
    /// </summary>
    public class PrinterBridge
    {
        private const string METADATA_ENTRY = "Metadata.json";
        private const string ESTIMATION_ENTRY_EXTENSION = ".xml";

        private readonly object _lock = new object();
        private readonly EmbeddedSimulation _embedded;
        private readonly TimeSpan _sliceTime;
        private readonly List<PrinterHistoryParameters.PrinterHistoryParametersSet> _history = new List<PrinterHistoryParameters.PrinterHistoryParametersSet>();

        private LoadedTray _tray;
        private eTrayState _state = eTrayState.NotStarted;
        private int _fromSlice;
        private DateTime _printStart;
        private bool _preview;

        private class LoadedTray
        {
            public string TrayId;
            public string Name;
            public string Folder;
            public int TotalSlices;
        }

        public PrinterBridge(string configurationPath, bool isEmSimulated)
        {
            _embedded = EmbeddedSimulation.Load();
            double.TryParse(ConfigurationManager.AppSettings["simulatedSliceTime"], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds);
            _sliceTime = TimeSpan.FromSeconds(seconds > 0 ? seconds : 1);
        }

        #region Estimation

        /// <summary>
        /// Reads the slicer's estimation file: &lt;Estimation TimeSpanSeconds TimePerSlice&gt; with
        /// &lt;Material Name Grams Support&gt; totals and one &lt;Slice Time&gt; per slice holding
        /// &lt;Consumption Name Value&gt; per material.
        /// </summary>
        public static EstimationDataFromFile GetEstimationDataFromFile(string fileFullPath, int printMode)
        {
            var root = XDocument.Load(fileFullPath).Root;
            var result = new EstimationDataFromFile
            {
                EstimatedTimespan = Number(root, "TimeSpanSeconds"),
                TimePerSlice = Number(root, "TimePerSlice")
            };
            foreach (var material in root.Elements("Material"))
            {
                var consumptions = (bool?)material.Attribute("Support") == true ? result.SupportResinNamesConsumptions : result.ModelResinNamesConsumptions;
                consumptions[(string)material.Attribute("Name")] = (float)Number(material, "Grams");
            }

            double accumulated = 0;
            var perSlice = new Dictionary<string, List<double>>();
            var slices = root.Elements("Slice").ToList();
            for (int slice = 0; slice < slices.Count; slice++)
            {
                accumulated += Number(slices[slice], "Time");
                result.AccumulatedSliceTime.Add(accumulated);
                foreach (var consumption in slices[slice].Elements("Consumption"))
                {
                    var name = (string)consumption.Attribute("Name");
                    if (!perSlice.TryGetValue(name, out var values))
                    {
                        perSlice[name] = values = new List<double>();
                    }
                    while (values.Count < slice)
                    {
                        values.Add(0);
                    }
                    values.Add(Number(consumption, "Value"));
                }
            }
            result.ResinConsumptionPerSlice = perSlice.Select(item => Tuple.Create(item.Key, item.Value)).ToList();
            return result;
        }

        private static double Number(XElement element, string attribute)
        {
            var value = (string)element.Attribute(attribute);
            return value == null ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        }

        public JobPrepEstimatedData GetPrepEstimationData()
        {
            return new JobPrepEstimatedData();
        }

        #endregion

        #region Trays and printing

        public TrayMetadata GetMetadataFromTrayFile(string trayFilePath)
        {
            using (var archive = ZipFile.OpenRead(trayFilePath))
            {
                var entry = archive.Entries.FirstOrDefault(e => string.Equals(e.Name, METADATA_ENTRY, StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(entry.Open()))
                {
                    return JsonConvert.DeserializeObject<TrayMetadata>(reader.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// Unpacks the tray file into dirToUnzip and loads it; its slice count comes from its
        /// estimation file.
        /// </summary>
        public bool UnpackTrayFromFile(string trayFilePath, string dirToUnzip, string trayId, string trayName, out TrayNode tray)
        {
            tray = null;
            if (!File.Exists(trayFilePath))
            {
                return false;
            }
            lock (_lock)
            {
                if (IsPrinting())
                {
                    return false;
                }
                Directory.CreateDirectory(dirToUnzip);
                ZipFile.ExtractToDirectory(trayFilePath, dirToUnzip);
                var estimationFile = Directory.GetFiles(dirToUnzip, "*" + ESTIMATION_ENTRY_EXTENSION, SearchOption.AllDirectories).FirstOrDefault();
                var totalSlices = estimationFile == null ? 0 : GetEstimationDataFromFile(estimationFile, 0).AccumulatedSliceTime.Count;
                Load(trayId, trayName, dirToUnzip, totalSlices);
                tray = new TrayNode(trayId) { Name = trayName };
                return true;
            }
        }

        /// <summary>
        /// A print-from-file tray is printed as the file gives it, in one slice.
        /// </summary>
        public bool CreateTrayPFF(string pffFilePath, string trayId, out TrayNode tray)
        {
            tray = null;
            lock (_lock)
            {
                if (!_embedded.PffAllowed || !File.Exists(pffFilePath) || IsPrinting())
                {
                    return false;
                }
                var name = Path.GetFileNameWithoutExtension(pffFilePath);
                Load(trayId, name, Path.GetDirectoryName(pffFilePath), 1);
                tray = new TrayNode(trayId) { Name = name };
                return true;
            }
        }

        private void Load(string trayId, string name, string folder, int totalSlices)
        {
            _tray = new LoadedTray { TrayId = trayId, Name = name, Folder = folder, TotalSlices = totalSlices };
            _state = eTrayState.NotStarted;
            _fromSlice = 0;
        }

        /// <summary>
        /// Starts printing the loaded tray of that name from its first slice. Does not block.
        /// </summary>
        public bool Print(string trayName)
        {
            lock (_lock)
            {
                if (_tray == null || _tray.Name != trayName || IsPrinting())
                {
                    return false;
                }
                StartAt(0);
                return true;
            }
        }

        public bool Continue(uint fromSlice)
        {
            lock (_lock)
            {
                Advance();
                if (_tray == null || IsPrinting() || fromSlice > _tray.TotalSlices)
                {
                    return false;
                }
                StartAt((int)fromSlice);
                return true;
            }
        }

        public bool Stop()
        {
            lock (_lock)
            {
                Advance();
                if (!IsPrinting())
                {
                    return false;
                }
                _fromSlice = CurrentSlice();
                End(eTrayState.Stopped);
                return true;
            }
        }

        public bool DeleteTray()
        {
            lock (_lock)
            {
                Stop();
                _tray = null;
                _state = eTrayState.NotStarted;
                return true;
            }
        }

        public Tuple<eTrayState, int> GetCurrentBuildStatus()
        {
            lock (_lock)
            {
                Advance();
                return Tuple.Create(_state, IsPrinting() ? CurrentSlice() : _fromSlice);
            }
        }

        public int GetCurrSlice()
        {
            return GetCurrentBuildStatus().Item2;
        }

        public int GetStatus()
        {
            return (int)GetCurrentBuildStatus().Item1;
        }

        public int GetEmStatus()
        {
            return GetStatus();
        }

        public TrayImageResult GetTrayImage()
        {
            lock (_lock)
            {
                var image = _tray == null ? null : Directory.GetFiles(_tray.Folder, "*.png", SearchOption.AllDirectories).FirstOrDefault();
                if (image == null)
                {
                    throw new InvalidOperationException("No tray is loaded or the tray holds no image.");
                }
                return new TrayImageResult { TrayImageSlicer = File.ReadAllBytes(image) };
            }
        }

        public void SetPreview(bool preview)
        {
            _preview = preview;
        }

        private bool IsPrinting()
        {
            return _state == eTrayState.PrintingInProgress;
        }

        private void StartAt(int slice)
        {
            _fromSlice = slice;
            _printStart = DateTime.UtcNow;
            _state = eTrayState.PrintingInProgress;
        }

        private int CurrentSlice()
        {
            var done = (int)((DateTime.UtcNow - _printStart).Ticks / _sliceTime.Ticks);
            return Math.Min(_tray.TotalSlices, _fromSlice + done);
        }

        private void Advance()
        {
            if (IsPrinting() && CurrentSlice() >= _tray.TotalSlices)
            {
                _fromSlice = _tray.TotalSlices;
                End(eTrayState.PrintingFinished);
            }
        }

        private void End(eTrayState state)
        {
            _state = state;
            var now = DateTime.UtcNow;
            _history.Add(new PrinterHistoryParameters.PrinterHistoryParametersSet
            {
                Id = Guid.NewGuid().ToString(),
                Name = _tray.Name,
                CompletionStatus = state.ToString(),
                StartTime = UnixSeconds(_printStart),
                EndTime = UnixSeconds(now),
                CreateTime = Math.Max((ulong)(now - DateTime.MinValue).Ticks, _history.Count == 0 ? 0 : _history.Last().CreateTime + 1),
                DurationActual = (long)(now - _printStart).TotalSeconds
            });
        }

        private static ulong UnixSeconds(DateTime time)
        {
            return (ulong)new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        #endregion

        #region Machine state

        /// <summary>
        /// The simulated machine raises no errors of its own.
        /// </summary>
        public int GetLastError()
        {
            return 0;
        }

        public string GetErrorKey(int errorCode)
        {
            return _embedded.ErrorKeys.TryGetValue(errorCode, out var key) ? key : string.Empty;
        }

        public string GetGeneralErrorKey()
        {
            return GetErrorKey(GetLastError());
        }

        public List<ServerError> ReadServerErrors()
        {
            return _embedded.ServerErrors.Select(error => new ServerError(error.ErrorStr, error.ErrorId)).ToList();
        }

        public List<RaygunError> ReadErrorsForRaygun()
        {
            return new List<RaygunError>();
        }

        public List<ResinTank> GetResinTanksStatus()
        {
            return _embedded.ReadResinTanks();
        }

        /// <summary>
        /// The machine grants no licensed modes.
        /// </summary>
        public bool RefreshReducedEmbeddedParameters(out int enableModes, out List<ResinTank> resinTanks)
        {
            enableModes = 0;
            resinTanks = _embedded.ReadResinTanks();
            return true;
        }

        public EmbeddedParameters ReadEmbeddedParameters(int jobType)
        {
            return _embedded.ReadEmbeddedParameters();
        }

        public void ReadLicenseInfoData(out int enableModes, out IEnumerable<MaterialResin> availableResins, out IEnumerable<SupportResin> availableSupports)
        {
            enableModes = 0;
            availableResins = _embedded.ReadResins();
            availableSupports = _embedded.ReadSupports();
        }

        /// <summary>
        /// Licences are granted by the printer maker only: the change is always refused.
        /// </summary>
        public bool SetTimedLicense(bool onOff)
        {
            return false;
        }

        /// <summary>
        /// No HASP dongle is attached.
        /// </summary>
        public string ReadAndSaveEmbeddedHaspSerialCode(string printerComputerName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Ended prints recorded after the watermark, oldest first, at most limit of them.
        /// </summary>
        public PrinterHistoryParameters ReadPrinterHistoryData(string waterMark, int printerTypeId, string eventTypesFilter, string folderPath, int limit)
        {
            ulong.TryParse(waterMark, out var after);
            lock (_lock)
            {
                Advance();
                return new PrinterHistoryParameters
                {
                    PrinterHistoryParametersSetData = _history.Where(entry => entry.CreateTime > after).Take(limit > 0 ? limit : int.MaxValue).ToList()
                };
            }
        }

        public PrinterMaterialIndexes GetPrinterMaterialIndexesData(int printMode)
        {
            return new PrinterMaterialIndexes();
        }

        public List<string> GetPffAllowedMaterials()
        {
            return _embedded.PffAllowedMaterials.ToList();
        }

        public bool CheckPffAllowed()
        {
            return _embedded.PffAllowed;
        }

        public bool CheckIsAdvancePff()
        {
            return _embedded.AdvancePff;
        }

        public Dictionary<string, uint> GetAvailableSlicers()
        {
            return new Dictionary<string, uint>(_embedded.Slicers);
        }

        public uint GetActiveSlicerType()
        {
            return _embedded.ActiveSlicer;
        }

        public bool SwitchSlicer(int slicerType)
        {
            _embedded.ActiveSlicer = (uint)slicerType;
            return true;
        }

        public bool IsAdvancedSlicer()
        {
            return _embedded.AdvancedSlicer;
        }

        public bool IsKatanaDefault()
        {
            return _embedded.KatanaDefault;
        }

        public int GetTrayTypeId()
        {
            return _embedded.TrayTypeId;
        }

        public int GetPrinterTypeId()
        {
            return _embedded.PrinterTypeId;
        }

        public int GetMachineId()
        {
            return _embedded.MachineId;
        }

        public string GetPrinterIp()
        {
            return _embedded.PrinterIp;
        }

        public bool HasUVKit()
        {
            return _embedded.HasUVKit;
        }

        public int GetUVType()
        {
            return _embedded.UVType;
        }

        public void ReleaseLogger()
        {
        }

        public bool ShouldWeRecycleServer()
        {
            return false;
        }

        public bool ShouldRefreshEmbeddedParamsWhenRefreshCache()
        {
            return false;
        }

        #endregion
    }
}
