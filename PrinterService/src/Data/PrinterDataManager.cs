/*
 * Keeps the printer records that driver plugins report and persists them as one JSON dictionary at
 * the configured path. Records are stored in _storedPrinterData under a SHA-1 hex hash of vendor,
 * model and unique id, while _printerDrivers maps each unique id to the manager that last reported
 * it. LoadPrinterDataAsync groups the file's records by driver name, hands each group to the
 * matching manager and keeps records for drivers that are not loaded unchanged. Managers then
 * raise ManagerDataChanged, which updates both maps and asks for a save. A one-slot semaphore lets
 * only one file read or write run at a time, and the volatile _changed flag decides whether a save
 * writes anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using Org.BouncyCastle.Crypto.Digests;

namespace PrinterService.Data
{
    internal class PrinterDataManager
    {
        private readonly string _printerDataPath;
        private readonly bool _readOnlyPrinterDataFile;
        private readonly ReadOnlyDictionary<string, IPluginPrinterManager> _managers;
        /// <summary>
        /// Held for the whole of each file read or write, so a load and a save never touch the file
        /// at the same time.
        /// </summary>
        private readonly SemaphoreSlim _printerDataMutex = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Keys are ComputePrinterHash results, not unique ids; the keys read from the file are
        /// ignored on load because Save recomputes them.
        /// </summary>
        private readonly ConcurrentDictionary<string, PrinterData> _storedPrinterData = new ConcurrentDictionary<string, PrinterData>();
        private readonly ConcurrentDictionary<string, IPluginPrinterManager> _printerDrivers = new ConcurrentDictionary<string, IPluginPrinterManager>();
        /// <summary>
        /// Set when the stored records differ from the file; only a successful write in
        /// SavePrinterDataAsync clears it.
        /// </summary>
        private volatile bool _changed;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public PrinterDataManager(string printerDataPath, bool readOnlyPrinterDataFile, Dictionary<string, IPluginPrinterManager> managers)
        {
            _printerDataPath = printerDataPath;
            _readOnlyPrinterDataFile = readOnlyPrinterDataFile;
            // The wrapper refers to the caller's dictionary instead of copying it, so later
            // changes the caller makes to it show through here.
            _managers = new ReadOnlyDictionary<string, IPluginPrinterManager>(managers);
            foreach (var manager in managers.Values)
            {
                manager.ManagerDataChanged += OnDataChanged;
            }
        }

        public bool TryGetManager(string printerId, out IPluginPrinterManager value)
        {
            // Only ids that have passed through Updated are found; records restored for drivers
            // that are not loaded have no entry.
            return _printerDrivers.TryGetValue(printerId, out value);
        }

        public ReadOnlyDictionary<string, IPluginPrinterManager> Managers => _managers;

        private bool Updated(PrinterData printerData, IPluginPrinterManager manager)
        {
            // The last manager to report a unique id replaces any earlier one.
            _printerDrivers.AddOrUpdate(printerData.UniqueId, manager, (k, v) => manager);
            return Save(printerData);
        }

        private bool Save(PrinterData printerData)
        {
            string printerHash = ComputePrinterHash(printerData);
            var storedPrinterData = _storedPrinterData.AddOrUpdate(printerHash, printerData,
                (k, v) =>
                {
                    // An equal record already stored is kept, so Save returns false; a differing
                    // record replaces it and inherits the old Data when it has none of its own.
                    if (!PrinterData.PrinterDataComparer.Equals(printerData, v))
                    {
                        if (v.Data != null && printerData.Data == null)
                        {
                            printerData.Data = v.Data;
                        }
                        return printerData;
                    }
                    else
                    {
                        return v;
                    }
                });
            // Reference comparison: true when the incoming object is the one now stored, either as
            // a first insert or as a replacement.
            return storedPrinterData == printerData;
        }
        
        private Dictionary<string, PrinterData> SnapShot()
        {
            // Serialization runs over this copy, so other threads can keep changing the live
            // dictionary while it is written.
            return new Dictionary<string, PrinterData>(_storedPrinterData);
        }
        
        private static string ComputePrinterHash(PrinterData printer)
        {
            var combined = printer.Vendor + printer.Model + printer.UniqueId;
            var bytes = Encoding.UTF8.GetBytes(combined);
            var digest = new Sha1Digest();
            digest.BlockUpdate(bytes, 0, bytes.Length);
            var hash = new byte[digest.GetDigestSize()];
            digest.DoFinal(hash, 0);
            // SHA-1 gives 20 bytes, and BitConverter writes two uppercase hex digits per byte
            // joined by dashes, so removing the dashes leaves 40 characters.
            return BitConverter.ToString(hash).Replace("-", string.Empty);
        }
        
        public Task LoadPrinterDataAsync()
        {
            Logger.Info("Loading printer data from: " + _printerDataPath);
            // A missing file is not an error: the returned task is already complete and no records
            // are loaded.
            if (!File.Exists(_printerDataPath))
            {
                Logger.Warn("Printer data file does not exist yet.");
                return Task.FromResult(true);
            }

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };

            // The work runs once the semaphore is acquired; any failure is logged in the catch and
            // does not fault the returned task.
            return _printerDataMutex.WaitAsync().ContinueWith(t =>
            {
                try
                {
                    // The file is read as UTF-8, matching WriteAllText's default encoding.
                    // Missing or null fields are left unset.
                    var deserializedPrinterData = JsonConvert.DeserializeObject<Dictionary<string, PrinterData>>(File.ReadAllText(_printerDataPath, Encoding.UTF8), serializerSettings);
                    // A file holding a JSON null deserializes to null; throwing sends that case to
                    // the error log below.
                    if (deserializedPrinterData == null)
                    {
                        throw new ArgumentNullException(nameof(deserializedPrinterData), "Printer data is null"); 
                    }

                    var loadGroups = deserializedPrinterData.GroupBy(pair => pair.Value.Driver);
                    // Each driver's group runs in parallel with the others, so different managers
                    // receive their records at the same time.
                    Parallel.ForEach(loadGroups, group =>
                    {
                        var driverName = group.Key;
                        // Records without a driver name are neither stored nor added; setting
                        // _changed makes the next save rewrite the file without them.
                        if (string.IsNullOrEmpty(driverName))
                        {
                            _changed = true;
                            return;
                        }
                        if (!_managers.TryGetValue(driverName, out var pluginPrinterManager))
                        {
                            foreach (var pair in group)
                            {
                                // Only the printer record is stored, with no entry in
                                // _printerDrivers.
                                Save(pair.Value); // preserving driver information allows the data to be reloaded by later driver if necessary
                            }
                            
                            return;
                        }
                        
                        foreach (var pair in group)
                        {
                            var data = pair.Value;
                            // An accepted record goes through Updated without setting _changed, so
                            // reloading the same data does not rewrite the file; a rejected record
                            // sets _changed so the next write leaves it out.
                            if (pluginPrinterManager.AddPrinterFromData(data))
                            {
                                Updated(data, pluginPrinterManager);
                            }
                            else
                            {
                                _changed = true;
                            }
                        }
                    });
                    // This method still holds the semaphore here, so the save's own WaitAsync
                    // proceeds only after the Release in finally; its task is not awaited.
                    SavePrinterDataAsync();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Failed to load printer data: " + ex.Message);
                }
                finally
                {
                    _printerDataMutex.Release();
                }
            });
        }

        /// <summary>
        /// Called by each manager's ManagerDataChanged event; the save always runs, but it writes
        /// nothing unless _changed is set.
        /// </summary>
        private void OnDataChanged(PrinterData printerdata, IPluginPrinterManager manager)
        {
            if (Updated(printerdata, manager))
            {
                _changed = true;
            }

            SavePrinterDataAsync();
        }

        public void UpdateAndSavePrinterData()
        {
            // Blocks the caller until the write finishes; when nothing changed it returns at once.
            SavePrinterDataAsync().Wait();
        }

        private Task SavePrinterDataAsync()
        {
            // Read-only mode never writes, even when _changed is set, and this early check skips
            // taking the semaphore.
            if (!_changed || _readOnlyPrinterDataFile)
            {
                return Task.FromResult(true);
            }

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };

            return _printerDataMutex.WaitAsync()
                .ContinueWith(t =>
                {
                    try
                    {
                        // Checked again under the semaphore because a save queued earlier may
                        // already have written the changes and cleared the flag.
                        if (_changed)
                        {
                            var serializedPrinterData = JsonConvert.SerializeObject(SnapShot(), Formatting.Indented, serializerSettings);
                            File.WriteAllText(_printerDataPath, serializedPrinterData);
                            // Cleared only after the write succeeds; if it throws, the flag stays
                            // set and the next save tries again.
                            _changed = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to save printer data: " + ex.Message);
                    }
                    finally
                    {
                        _printerDataMutex.Release();
                    }
                });
        }
    }
}
