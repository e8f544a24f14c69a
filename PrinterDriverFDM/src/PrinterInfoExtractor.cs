/*
 * Reads a printer's status files into an anonymous object and maps it onto ExtendInfo, a Json.NET
 * opt-in type describing the printer. ReadExtendInfo loads an FdmStatusFile for the printer
 * directory, retries while reading raises IOException, and returns the object or null.
 * ExtendInfo.LoadPrinterInfo passes that object to ParseExtendInfo, which copies each member that
 * is not null, including software version and uptime, into a field. Heads keep only their
 * information source, because MultiExtruderHead opts in no other member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.IO;
using System.Threading;
using NLog;
using FDMStatusTypes;

namespace PrinterDriverFDM
{
    #region JSON OBJECTS
    /// <summary>
    /// Opt-in type without members; it serializes to an empty JSON object.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PrinterConfig
    {
    }

    /// <summary>
    /// Also an empty opt-in type.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PrinterInfo
    {

    }
    /// <summary>
    /// Only InformationSetSource is opted in, so the JSON round trip in ParseExtendInfo keeps that
    /// value alone for each head.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MultiExtruderHead
    {
        /// <summary>
        /// Supplied by ReadExtendInfo as the enum's name, which Json.NET maps back to the enum on
        /// deserialization.
        /// </summary>
        [JsonProperty("information_set_source")]
        public EventHeadRecord.InfoSource InformationSetSource;

        /// <summary>
        /// Auto remains the value for a head whose JSON has no information_set_source.
        /// </summary>
        public MultiExtruderHead()
        {
            this.InformationSetSource = EventHeadRecord.InfoSource.Auto;
        }
    }
    /// <summary>
    /// INFO JSON STRUCTURE => status/status_info.json
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ExtendInfo
    {
        /// <summary>
        /// Extended system info
        /// </summary>
        [JsonProperty("software_version")]
        public string softwareversion;
        /// <summary>
        /// Whole seconds: ParseExtendInfo truncates the fractional TotalSeconds, so 3600.7 becomes
        /// 3600.
        /// </summary>
        [JsonProperty("uptime")]
        public long Uptime;

        // for FDM info.
        [JsonProperty("cross_cart_best_material_name_support")]
        public string CrossCartBestMaterialNameSupport;
        [JsonProperty("cross_cart_est_support_material_vol_consumed")]
        public double CrossCartEstSupportMaterialVolConsumed;
        // support and model materials may have 3 potential values: on-cart, off-cart/needs restock, 
        // and null.  null would mean that the there is an off-cart materials present.
        [JsonProperty("cross_cart_model_and_support_materials")]
        public string CrossCartModelAndSupportMaterials;
        [JsonProperty("cross_cart_rem_support_volume")]
        public double CrossCartRemSupportVolume;
        /// <summary>
        /// ReadExtendInfo passes information_set_source as null, so for its output this stays at
        /// the enum's default.
        /// </summary>
        [JsonProperty("information_set_source")]
        public EventHeadRecord.InfoSource InformationSetSource;
        [JsonProperty("is_locked")]
        public bool IsLocked;
        [JsonProperty("locked_reason")]
        public string LockedReason;
        [JsonProperty("machine_type")]
        //Current value from the printer machines are FDM.   Later values should follow WhatWhatsThisPrinterDoing
        public string MachineType;
        /// <summary>
        /// Taken from the status file as is; it is not compared with the length of
        /// MultiExtruderHeads.
        /// </summary>
        [JsonProperty("multi_ex_head_count")]
        public int MultiExtruderHeadCount;
        [JsonProperty("multi_ex_heads")]
        public List<MultiExtruderHead> MultiExtruderHeads;
        [JsonProperty("multi_ex_material_count")]
        public int MultiExtruderMaterialCount;
        [JsonProperty("ready_to_print")]
        public bool ReadyToPrint;

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger _logger;

        /// <summary>
        /// static constructor
        /// </summary>
        static ExtendInfo()
        {
            _logger = NLog.LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Reads the status files for printerDir and maps them to ExtendInfo; a failed read gives
        /// null, and ParseExtendInfo returns that null.
        /// </summary>
        public static ExtendInfo LoadPrinterInfo(string printerDir)
        {
            object info = PrinterInfoExtractor.ReadExtendInfo(printerDir);
            return ParseExtendInfo(info);
        }

        /// <summary>
        /// Copies members from a dynamic object, usually ReadExtendInfo's result. Members that are
        /// null leave the field at its default. With a plain CLR input, each member read here must
        /// exist, or dynamic binding throws; cross_cart_best_material_name_model is not read.
        /// </summary>
        public static ExtendInfo ParseExtendInfo(dynamic info)
        {
            if (info == null)
                return null;

            var result = new ExtendInfo();
            if (info.software_version != null) result.softwareversion = info.software_version;
            // The double seconds value is cast to long, dropping the fraction.
            if (info.uptime != null) result.Uptime = (long)info.uptime;
            if (info.cross_cart_best_material_name_support != null) result.CrossCartBestMaterialNameSupport = info.cross_cart_best_material_name_support;
            if (info.cross_cart_est_support_material_vol_consumed != null) result.CrossCartEstSupportMaterialVolConsumed = info.cross_cart_est_support_material_vol_consumed;
            if (info.cross_cart_model_and_support_materials != null) result.CrossCartModelAndSupportMaterials = info.cross_cart_model_and_support_materials;
            if (info.cross_cart_rem_support_volume != null) result.CrossCartRemSupportVolume = info.cross_cart_rem_support_volume;
            // Never set for ReadExtendInfo output, whose information_set_source is null.
            if (info.information_set_source != null) result.InformationSetSource = info.information_set_source;
            // For a bool the null check always passes, so the value is taken as given.
            if (info.is_locked != null) result.IsLocked = info.is_locked;
            if (info.locked_reason != null) result.LockedReason = info.locked_reason;
            if (info.machine_type != null) result.MachineType = info.machine_type;
            if (info.multi_ex_head_count != null) result.MultiExtruderHeadCount = info.multi_ex_head_count;
            // Serializes the anonymous head list to JSON and reads it back as
            // List<MultiExtruderHead>; only information_set_source carries over.
            if (info.multi_ex_heads != null) result.MultiExtruderHeads = JsonConvert.DeserializeObject<List<MultiExtruderHead>>(JsonConvert.SerializeObject((object)info.multi_ex_heads));
            if (info.multi_ex_material_count != null) result.MultiExtruderMaterialCount = info.multi_ex_material_count;
            if (info.ready_to_print != null) result.ReadyToPrint = info.ready_to_print;

            return result;
        }

    }

    #endregion

    /// <summary>
    ///<seealso cref="PrinterDriverFDM.PrinterInfoExtractor"/>//PrinterInfoExtractor
    /// Helper class to extract files and create the printer info JSON object
    /// </summary>
    public static class PrinterInfoExtractor
    {
        /// <summary>
        /// Reads extended printer information from status file
        /// </summary>
        /// <param name="printerDir"></param>
        /// <param name="printersPath"></param>
        /// <returns></returns>
        public static dynamic ReadExtendInfo(string printerDir, string printersPath = null)
        {
            DateTime lastCommTime = new DateTime();
            // try to see how long a file has been locked, most likely for writing
            int retryCount = 20;
            // Loops until a read succeeds or fails hard. Each IOException waits 2 seconds and
            // spends one of 20 tries, giving up with null after about 40 seconds of waiting. Other
            // exceptions print to the console and return null immediately.
            while (true)
            {
                try
                {
                    // Each attempt builds a new log manager and status file, so a retry reads
                    // everything again.
                    Utility.LogManager _logManager = new Utility.LogManager(printerDir);
                    Logger _logger = _logManager.Logger;
                    FdmStatusFile log = new FdmStatusFile(_logger);

                    // read status_info
                    log.ReadChecksumFile();
                    Thread.Sleep(100);

                    // get last known communication
                    if (printersPath != null)
                        log.RecognizedMachines.TryGetValue(printersPath, out lastCommTime);

                    // The snake_case names here are the keys ParseExtendInfo reads; renaming one
                    // makes its binding there fail. locked_reason and information_set_source are
                    // always null, and ready_to_print is always false.
                    return new
                    {
                        software_version = log.SoftwareVersion,
                        uptime = log.Uptime.TotalSeconds,
                        machine_type = log.MachineInfo.MachineType.ToString(),
                        is_locked = log.SDCardFingerprintViolationSeen, // was !GenderTxiPersistentFile.IsCanvasMatch
                        locked_reason = (string)null,
                        information_set_source = (object)null,
                        ready_to_print = false,
                        multi_ex_head_count = log.MultiExtruderHeadCount,
                        multi_ex_material_count = log.MultiExtruderMaterialCount,
                        /* extract head info*/
                        multi_ex_heads = log.MultiExtruderExtruderInformation
                                .ConvertAll(item => new
                                {
                                    displayName = item.TOHRecord.DisplayName,
                                    material_name = item.CurrentHeadMaterialRecord.MaterialName,
                                    material_id = item.CurrentHeadMaterialRecord.MaterialId,
                                    material_checksum_type = item.CurrentHeadMaterialRecord.ChecksumType,
                                    material_checksum_value = item.CurrentHeadMaterialRecord.ChecksumValue,
                                    material_exists = item.CurrentHeadMaterialRecord.Exist,
                                    material_diameter = item.CurrentHeadMaterialRecord.Diameter,
                                    head_acc_time = item.CurrentHeadInfoRecord.AccumlatedRunTimeSeconds,
                                    head_driving_wire_id = item.CurrentHeadInfoRecord.DriveWireID.ToString(),
                                    head_exist = item.CurrentHeadInfoRecord.Exist.ToString(),
                                    head_f1 = item.CurrentHeadInfoRecord.F1.ToString(),
                                    head_f2 = item.CurrentHeadInfoRecord.F2.ToString(),
                                    head_firmware = item.CurrentHeadInfoRecord.Firmware,
                                    head_manu_loc = item.CurrentHeadInfoRecord.ManufacturedLocation,
                                    head_res_min = item.CurrentHeadInfoRecord.MinResistance.ToString(),
                                    head_res_max = item.CurrentHeadInfoRecord.MaxResistance.ToString(),
                                    information_set_source = item.InformationSetSource.ToString(),
                                    last_use_date_time = item.LastUse,
                                    head_type = item.CurrentHeadInfoRecord.Type // done!
                                ,
                                    tool_description = item.TOHRecord.Description // done!
                                ,
                                    tool_family = item.TOHRecord.ToolNumber // done!
                                ,
                                    tool_part_number = item.TOHRecord.PartNumber // done!
                                ,
                                    tool_serial_number = item.TOHRecord.SerialNumber // done!
                                ,
                                    material_yield_stress = item.CurrentHeadMaterialRecord.YieldStress.ToString()
                                ,
                                    material_youngs_modulus = item.CurrentHeadMaterialRecord.YoungsModulus.ToString()
                                })
                                .ToList(),
                        /* extract support and model material information*/
                        cross_cart_best_material_name_support = log.CartridgeCrossoverInfoRecord.BestSupportMaterialName,
                        cross_cart_best_material_name_model = log.CartridgeCrossoverInfoRecord.BestModelMaterialName,
                        cross_cart_est_support_material_vol_consumed = log.CartridgeCrossoverInfoRecord.CrossoverVolCrossedOver, // this sits inside the other materials list
                        cross_cart_rem_support_volume = log.CartridgeCrossoverInfoRecord.CrossoverVolRemainingEstimated, // this sits inside the other materials list

                        // null is a possible input for both of these fields.
                        cross_cart_model_and_support_materials = log.CartridgesOffCart ? "offcart" : "oncart" // Only report two kinds of material type: ("oncart" and "offcart")
                    };

                }
                catch (IOException)
                {
                    // file is locked, wait another second to close then re-open
                    System.Threading.Thread.Sleep(2000);
                    // When the counter hits 0 the loop ends and null is returned.
                    retryCount -= 1;

                    // didn't work after 20 retries - oh well, no await machine state.
                    if (retryCount == 0)
                        break;
                }
                catch (Exception ex)
                {
                    // unknown error occurred
                    var errorMsg = AssemblyLoader.GetExceptionMessage(ex);
                    // Errors other than IOException are reported on the console, not to the logger
                    // created above, and end the method with null.
                    Console.WriteLine("Error reading status {0}: {1}", printerDir, errorMsg);
                    return null;
                }
            }

            // Reached only once every retry has failed.
            return null;
        }
    }
}
