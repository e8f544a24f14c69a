/*
 * Reads a printer's status files into an anonymous object and maps it onto ExtendInfo, a Json.NET
 * opt-in type describing the printer. ReadExtendInfo loads an FdmStatusFile for the printer
 * directory, retrying while reading raises IOException, and returns the object or null.
 * ExtendInfo.LoadPrinterInfo hands that object to ParseExtendInfo, which copies each member that
 * is not null into a field. Extruder heads keep only their information source, because
 * MultiExtruderHead opts in no other member.
 */
using FDMStatusTypes;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace PrinterDriverFDM
{
    #region JSON OBJECTS
    /// <summary>
    /// Opt-in type with no members, so an instance serializes to an empty JSON object.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class PrinterConfig
    {

    }

    /// <summary>
    /// Likewise an empty opt-in type.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class PrinterInfo
    {

    }
    /// <summary>
    /// Only InformationSetSource is opted in, so when ParseExtendInfo round-trips the head list
    /// through JSON, every other head value is dropped.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class MultiExtruderHead
    {
        /// <summary>
        /// ReadExtendInfo supplies this as the enum's name, which Json.NET maps back to the enum
        /// when reading.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("information_set_source")]
        public EventHeadRecord.InfoSource InformationSetSource;

        /// <summary>
        /// Auto is the value kept for any head whose JSON lacks the property.
        /// </summary>
        public MultiExtruderHead()
        {
            this.InformationSetSource = EventHeadRecord.InfoSource.Auto;
        }

    }
    /// <summary>
    /// INFO JSON STRUCTURE => status/status_info.json
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class ExtendInfo
    {
        // for FDM info.
        [Newtonsoft.Json.JsonProperty("cross_cart_best_material_name_support")]
        public string CrossCartBestMaterialNameSupport;
        [Newtonsoft.Json.JsonProperty("cross_cart_est_support_material_vol_consumed")]
        public double CrossCartEstSupportMaterialVolConsumed;
        // support and model materials may have 3 potential values: on-cart, off-cart/needs restock, 
        // and null.  null would mean that the there is an off-cart material present.
        [Newtonsoft.Json.JsonProperty("cross_cart_model_and_support_materials")]
        public string CrossCartModelAndSupportMaterials;
        [Newtonsoft.Json.JsonProperty("cross_cart_rem_support_volume")]
        public double CrossCartRemSupportVolume;
        /// <summary>
        /// ReadExtendInfo always passes information_set_source as null, so for its output this
        /// field keeps its default value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("information_set_source")]
        public EventHeadRecord.InfoSource InformationSetSource;
        [Newtonsoft.Json.JsonProperty("is_locked")]
        public bool IsLocked;
        [Newtonsoft.Json.JsonProperty("locked_reason")]
        public string LockedReason;
        [Newtonsoft.Json.JsonProperty("machine_type")]
        //Current value from the printer machines are FDM.   Later values should follow WhatWhatsThisPrinterDoing
        public string MachineType;
        /// <summary>
        /// Copied from the status file and not checked against the number of entries in
        /// MultiExtruderHeads.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("multi_ex_head_count")]
        public int MultiExtruderHeadCount;
        [Newtonsoft.Json.JsonProperty("multi_ex_heads")]
        public List<MultiExtruderHead> MultiExtruderHeads;
        [Newtonsoft.Json.JsonProperty("multi_ex_material_count")]
        public int MultiExtruderMaterialCount;
        [Newtonsoft.Json.JsonProperty("ready_to_print")]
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
        /// Reads the status files for printerDir and maps them to ExtendInfo; a failed read yields
        /// null, which ParseExtendInfo passes through. No printersPath is given, so the last
        /// communication time stays at its default.
        /// </summary>
        public static ExtendInfo LoadPrinterInfo(string printerDir)
        {
            var info = PrinterInfoExtractor.ReadExtendInfo(printerDir);
            return ParseExtendInfo(info);
        }

        /// <summary>
        /// Copies members from a dynamic object, usually the one ReadExtendInfo builds. A member is
        /// copied only when it is not null; otherwise the field keeps its default. With a plain CLR
        /// input, every member read below must exist, or dynamic binding throws. last_communication
        /// and cross_cart_best_material_name_model are never read.
        /// </summary>
        public static ExtendInfo ParseExtendInfo(dynamic info)
        {
            if (info == null)
                return null;

            var result = new ExtendInfo();
            if (info.cross_cart_best_material_name_support != null) result.CrossCartBestMaterialNameSupport = info.cross_cart_best_material_name_support;
            if (info.cross_cart_est_support_material_vol_consumed != null) result.CrossCartEstSupportMaterialVolConsumed = info.cross_cart_est_support_material_vol_consumed;
            if (info.cross_cart_model_and_support_materials != null) result.CrossCartModelAndSupportMaterials = info.cross_cart_model_and_support_materials;
            if (info.cross_cart_rem_support_volume != null) result.CrossCartRemSupportVolume = info.cross_cart_rem_support_volume;
            // Never assigned for ReadExtendInfo output, since that method sets
            // information_set_source to null.
            if (info.information_set_source != null) result.InformationSetSource = info.information_set_source;
            // For a bool the null test always passes, so the value is copied as given.
            if (info.is_locked != null) result.IsLocked = info.is_locked;
            if (info.locked_reason != null) result.LockedReason = info.locked_reason;
            if (info.machine_type != null) result.MachineType = info.machine_type;
            if (info.multi_ex_head_count != null) result.MultiExtruderHeadCount = info.multi_ex_head_count;
            // Converts the anonymous head list by serializing it to JSON and reading it back as
            // List<MultiExtruderHead>; only information_set_source survives.
            if (info.multi_ex_heads != null) result.MultiExtruderHeads = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MultiExtruderHead>>(Newtonsoft.Json.JsonConvert.SerializeObject((object)info.multi_ex_heads));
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
            // Default DateTime. It stays unchanged when printersPath is null or not found in
            // RecognizedMachines, and is returned as last_communication.
            var lastCommTime = new DateTime();
            // try to see how long a file has been locked, most likely for writing
            int retryCount = 20;
            // Loops until a read succeeds or fails for good. Each IOException waits 2 seconds and
            // uses up one of 20 tries, so a file that stays locked ends in null after about 40
            // seconds of waiting. Any other exception is written to the console and returns null
            // at once.
            while (true)
            {
                try
                {

                    // A fresh log manager and status file are built on every attempt, so a retry
                    // rereads from scratch.
                    Utility.LogManager _logManager = new Utility.LogManager(printerDir);
                    Logger _logger = _logManager.Logger;
                    FdmStatusFile log = new FdmStatusFile(_logger);

                    // read status_info
                    log.ReadChecksumFile();
                    Thread.Sleep(100);

                    // get last known communication
                    if (printersPath != null)
                        log.RecognizedMachines.TryGetValue(printersPath, out lastCommTime);
                    
                    // These snake_case member names are the keys ParseExtendInfo reads; renaming
                    // one here makes its binding there fail. locked_reason and
                    // information_set_source are always null, and ready_to_print is always false.
                    return new
                    {
                        machine_type = log.MachineInfo.MachineType.ToString(),
                        is_locked = log.SDCardFingerprintViolationSeen, // was !GenderTxiPersistentFile.IsCanvasMatch
                        locked_reason = (string)null,
                        information_set_source = (object)null,
                        ready_to_print = false,
                        last_communication = lastCommTime,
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
                                    head_type = item.CurrentHeadInfoRecord.Type,  // done!
                                    tool_description = item.TOHRecord.Description,  // done!
                                    tool_family = item.TOHRecord.ToolNumber, // done!
                                    tool_part_number = item.TOHRecord.PartNumber, // done!
                                    tool_serial_number = item.TOHRecord.SerialNumber, // done!
                                    material_yield_stress = item.CurrentHeadMaterialRecord.YieldStress.ToString(),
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
                    // When the counter reaches 0 the loop exits and the method returns null.
                    retryCount -= 1;

                    // didn't work after 20 retries - oh well, no await machine state.
                    if (retryCount == 0)
                        break;
                }
                catch (Exception ex)
                {
                    // unknown error occurred
                    var errorMsg = AssemblyLoader.GetExceptionMessage(ex);
                    // Unexpected errors go to the console, not to the logger created above, and
                    // end the method with null without another try.
                    Console.WriteLine("Error reading status {0}: {1}", printerDir, errorMsg);
                    return null;
                }
            }

            // Reached only when all retries are used up.
            return null;
        }
    }
}
