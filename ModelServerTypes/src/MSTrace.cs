/*
 * Reads a modeler's status XML and job log data, turns selected fields into '|'-separated records,
 * and appends each record, encrypted and Base64-encoded, to size-capped Debug*.dat files through
 * DbgX. ParseStatusFile calls ParseStatusFileContents, which parses the status sections
 * independently, settles on a serial number (from the status, then the PHModelerFile cache by
 * name, then by IP), and returns a modeler record and a material record; Dbg6 and Dbg8 then write
 * them. ParseJobLog reads the job-log high-water mark from PHModelerFile, gets the jobs from
 * ParseJobLogContents, writes one record per job to Debug7 or Debug11, stores the new mark and
 * writes extra messages to Debug9. The static _parsingJobLog flag, read through
 * CurrentlyParsingJobLog, is set only while ParseJobLog runs.
 */
namespace ModelServerTypes
{
	using System;
	using System.Data;
	using System.Diagnostics;
	using System.Text;
	using System.Management;
	using System.Collections;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography;
	using System.Text.RegularExpressions;

	public partial class MSTrace
	{
        // status values
        private static bool _parsingJobLog = false;

		/// <summary>
		/// Public placeholder texts for missing or default values; they are static but not
		/// readonly, so any code can reassign them.
		/// </summary>
		public static string _strNegative1 = "-1";
		public static string _strUndefined = "Undefined";
		public static string _strZero = "0";
		public static string _strFloatingZero = "0.000000";
		/// <summary>
		/// PossibleSerialNumber rejects any text containing both NOT and SET, so a serial number
		/// equal to this placeholder fails that check.
		/// </summary>
		public static string _strDefaultGuid = "Not Set";

		// Job values
		private static string _strStartTime = "StartTime";
		/// <summary>
		/// Key names for the job fields; each string matches the suffix of its field name.
		/// </summary>
		private static string _strStartBuildTime = "StartBuildTime";
		private static string _strEndBuildTime = "EndBuildTime";
		private static string _strDoneTime = "DoneTime";
		private static string _strId = "Id";
		private static string _strTimeEst = "TimeEst";
		private static string _strPartTip = "PartTip";
		private static string _strSupportTip = "SupportTip";
		private static string _strPartMaterial = "PartMaterial";
		private static string _strSupportMaterial = "SupportMaterial";
		private static string _strPartMatlAmountEst = "PartMatlAmountEst";
		private static string _strSupportMatlAmountEst = "SupportMatlAmountEst";
		private static string _strPartHeadTemp = "PartHeadTemp";
		private static string _strSupportHeadTemp = "SupportHeadTemp";
		private static string _strEnvTemp = "EnvTemp";
		private static string _strPartMatlAmountAtStart = "PartMatlAmountAtStart";
		private static string _strSupportMatlAmountAtStart = "SupportMatlAmountAtStart";
		private static string _strBuildTime = "BuildTime";
		private static string _strPartMatlAmountActual = "PartMatlAmountActual";
		private static string _strSupportMatlAmountActual = "SupportMatlAmountActual";
		private static string _strPartMatlAmountAtFinish = "PartMatlAmountAtFinish";
		private static string _strSupportMatlAmountAtFinish = "SupportMatlAmountAtFinish";
		private static string _strPowerUpCmd = "PowerUpCmd";
		private static string _strPowerDownCmd = "PowerDownCmd";
		private static string _strVersion = "Version";
		private static string _strBuild = "Build";
		private static string _strSerialNumber = "SerialNumber";

		/// <summary>
		/// Key names for the two status entries kept per material type.
		/// </summary>
		private static string _strPartMatlStatus1 = "PartMatlStatus1";
		private static string _strPartMatlStatus2 = "PartMatlStatus2";
		private static string _strSupportMatlStatus1 = "SupportMatlStatus1";
		private static string _strSupportMatlStatus2 = "SupportMatlStatus2";

		/// <summary>
		/// Part serial is P, five digits and an optional lowercase letter, e.g. "P12345a"; support
		/// serial starts with S or M, e.g. "M00001". With no ^ or $ anchors, a match can be found
		/// inside a longer string.
		/// </summary>
		private static string _partSerialPattern = @"P\d{5}[a-z]?";
		private static string _supportSerialPattern = @"(S|M)\d{5}[a-z]?";
		/// <summary>
		/// Lot codes are PL, or SL or ML, followed by exactly ten digits.
		/// </summary>
		private static string _partLotPattern = @"PL\d{10}";
		private static string _supportLotPattern = @"(SL|ML)\d{10}";

		/// <summary>
		/// Key names for the single-spool volume of model and support material.
		/// </summary>
		private static string _partSingleSpoolVolume = "ModelSingleSpoolVol";
		private static string _supportSingleSpoolVolume = "SupportSingleSpoolVol";

		// Robust FD tags
		private static string _strRobustStatus = "Status";
		/// <summary>
		/// Tag names as the job data spells them; the slice height tag alone uses an underscore.
		/// </summary>
		private static string _strRobustName = "Name";
		private static string _strRobustOwner = "Owner";
		private static string _strRobustComment = "Comment";
		private static string _strRobustProducer = "Producer";
		private static string _strRobustPack = "Pack";
		private static string _strRobustSliceHeight = "Slice_Height";

		// Robust 2.0 tags
		private static string _strNumberOfExtruders = "NumberOfExtruders";
		/// <summary>
		/// Tags that give the extruder count and the nozzle group.
		/// </summary>
		private static string _strNozzles = "Nozzles";

		// Robust 3.0 tags
		private static string _strNumBays = "NumBays";
		/// <summary>
		/// Tags that give the bay count and the bay group.
		/// </summary>
		private static string _strBays = "Bays";

		// Robust 4.0 tags
		private static string _strOvenTempOffset = "OvenTempOffset";
		/// <summary>
		/// Further tag names, including the Cmb_Lock spelling used as given.
		/// </summary>
		private static string _strPartBuildStyle = "PartBuildStyle";
		private static string _strSystemMode = "SystemMode";
		private static string _strGuid = "Guid";
		private static string _strCmbLock = "Cmb_Lock";

		//This is the switch points that let you tell which points to actually 
		//put in the file
		private static int _JobLogCategories;

		/// <summary>
		/// Static state, shared by every caller in the process.
		/// </summary>
		private static bool _Initialized = false;
		private static bool _On = false;
		private static SortedList _swList=null;

		/// <summary>
		/// Static date value, shared like the flags above.
		/// </summary>
		private static DateTime _currDay;

        // according to MS documentation, the recommended regex timeout is 100 ms (use this for all regex timeouts)
        private const int REGEX_TIMEOUT_MS = 100;

        /// <summary>
        /// Integer of category switches, stored alongside _JobLogCategories.
        /// </summary>
        private static int _StatCategories;

        #region LowLeveL internal methods

        /// <summary>
        /// Win32 GetVersionEx; the API requires dwOSVersionInfoSize to be set before the call and
        /// returns nonzero on success.
        /// </summary>
        [DllImport("kernel32.Dll", EntryPoint = "GetVersionEx")]
        public static extern short GetVersionEx(ref OSVERSIONINFO o);

        /// <summary>
        /// Win32 NetWkstaGetInfo returns 0 on success and hands back a buffer that the API requires
        /// to be released with NetApiBufferFree.
        /// </summary>
        [DllImport("netapi32.dll", EntryPoint = "NetWkstaGetInfo", CharSet = CharSet.Auto)]
        private static extern int NetWkstaGetInfo(string server, int level, out IntPtr info);
        /// <summary>
        /// Frees a buffer allocated by a NetApi call such as NetWkstaGetInfo.
        /// </summary>
        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr pBuf);

        //Picks the active cassette of the pair, else a loaded one, else an empty cassette status
        private static MSTrace.CassetteStatus FortusActiveCassette(MSTrace.CassetteStatus cs0, MSTrace.CassetteStatus cs1) {
            // Order of preference: cs0 active, cs1 active, cs0 loaded, cs1 loaded. With cs0
            // "Loaded" and cs1 "active", cs1 wins because ACTIVE is tested first for both. ToUpper
            // makes the test case-insensitive; Status must be non-null.
            if (cs0.Status.ToUpper().Equals("ACTIVE")) {
                return cs0;
            } else if (cs1.Status.ToUpper().Equals("ACTIVE")) {
                return cs1;
            } else if (cs0.Status.ToUpper().Equals("LOADED")) {
                return cs0;
            } else if (cs1.Status.ToUpper().Equals("LOADED")) {
                return cs1;
            } else {
                // Neither cassette is active or loaded, so a fresh CassetteStatus is returned and
                // its empty values flow into the material record.
                return new MSTrace.CassetteStatus();
            }
        } // end FortusActiveCassette

        private static bool DimensionFirstModelCassetteActive(MSTrace.MarinerStatus ms) {
            // Contains makes "True", "TRUE" or any text holding "true" count; ModelInHead must be
            // non-null.
            if (ms.ModelInHead.ToLower().Contains("true")) {
                return true;
            }
            return false;
        } // DimensionFirstModelCassetteActive

        private static bool DimensionFirstSupportCassetteActive(MSTrace.MarinerStatus ms) {
            // Same test as for the model cassette, applied to SupportInHead.
            if (ms.SupportInHead.ToLower().Contains("true")) {
                return true;
            }
            return false;
        } // DimensionFirstSupportCassetteActive

        /// <summary>
        /// Encrypts one record and appends it to a file in strataDataDir. The fragment designation,
        /// then the text "2.1", then the payload are written in that order into one encrypted
        /// stream, and the ciphertext is appended as Base64 with a "*****" delimiter. Every
        /// exception is caught and only traced, so callers never see a failure.
        /// </summary>
        private static void DbgX(string strataDataDir, string filename, string fragmentDesignation, string stringToAppend) {
            try {
                bool dbgFileOn = true;
                // Only a DbgFile app setting equal to "off" in any case turns writing off; a
                // missing setting or any other value leaves it on.
                string dbgFileSetting = ConfigurationManager.AppSettings["DbgFile"];
                if (dbgFileSetting != null && dbgFileSetting.ToLower().Equals("off")) {
                    dbgFileOn = false;
                }
                if (dbgFileOn) {
                    // A 32-byte key and a 16-byte IV, the sizes CreateEncryptor receives for
                    // Rijndael's default 128-bit block.
                    byte[] aesKeyBytes = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                     0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                    byte[] aesKeyHashingBytes = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                    var finalEncryptedByteArray = new byte[] { };
                    using (MemoryStream strm = new MemoryStream()) {
                        // Rijndael.Create uses CBC mode with PKCS7 padding by default, so output
                        // length is a multiple of 16 bytes.
                        Rijndael rijAlg = System.Security.Cryptography.Rijndael.Create();
                        CryptoStream encrStream = new CryptoStream(strm, rijAlg.CreateEncryptor(aesKeyBytes, aesKeyHashingBytes), CryptoStreamMode.Write);
                        StreamWriter swEncrypt = new StreamWriter(encrStream);
                        // AutoFlush pushes each write straight into the CryptoStream instead of
                        // holding it in the writer's buffer.
                        swEncrypt.AutoFlush = true;

                        try {
                            // These three calls fix the order of the plaintext inside the record.
                            DebugDump(swEncrypt, fragmentDesignation);
                            DebugDump(swEncrypt, "2.1");
                            DebugDumpWithInternalDelims(swEncrypt, stringToAppend);
                        } finally {
                            // Closing the writer and the CryptoStream writes the final padded
                            // block into strm; ToArray must come after this or the last block
                            // would be missing.
                            swEncrypt.Close();
                            encrStream.Close();
                        }

                        // MemoryStream.ToArray still returns the bytes even after the stream has
                        // been closed through the writer chain.
                        finalEncryptedByteArray = strm.ToArray();
                        strm.Close();
                    }

                    string fullFilename = Path.Combine(strataDataDir, filename);
                    FileInfo fi = new FileInfo(fullFilename);
                    // Appends only when the file is missing or under 10 MB (10 * 1024 * 1024 =
                    // 10,485,760 bytes). The size is checked before writing, so a record added
                    // just under the limit still lands; later records are dropped without a trace
                    // message.
                    if (!fi.Exists || (fi.Exists && fi.Length < 1024 * 1024 * 10)) {
                        using (StreamWriter sw = new StreamWriter(fullFilename, true)) {
                            // Records are written without newlines; Base64 text never contains
                            // '*', so "*****" cannot occur inside a record and can split the file.
                            sw.Write(Convert.ToBase64String(finalEncryptedByteArray) + "*****");
                        }
                    }
                }

            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.DbgStatus: {0}", ex.Message));
            }
        } // DbgX



        /// <summary>
        /// Writes a modeler record to Debug6.dat tagged [MOD].
        /// </summary>
        public static void Dbg6(string strataDataDir, string statusInfo) {
            try {
                DbgX(strataDataDir, "Debug6.dat", "[MOD]", statusInfo);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg6: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Writes a material record to Debug8.dat tagged [MAT].
        /// </summary>
        public static void Dbg8(string strataDataDir, string statusInfo) {
            try {
                DbgX(strataDataDir, "Debug8.dat", "[MAT]", statusInfo);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg8: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns the column as text; DBNull gives "", and a missing column throws inside and also
        /// yields "".
        /// </summary>
        private static string ParseValueString(DataRow dr, string name) {
            string tempString = "";
            try {
                tempString = dr[name].ToString();
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.ParseValueString: {0}", ex.Message));
            }
            return tempString;
        }

        //Seen real values like 0.000000e+000
        private static string ParseFloatValueString(DataRow dr, string name) {
            string tempString = "";
            try {
                tempString = dr[name].ToString();
                float tempFloat;
                float.TryParse(tempString, out tempFloat);
                tempString = tempFloat.ToString(CultureInfo.InvariantCulture);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.ParseFloatValueString: {0}", ex.Message));
            }
            return tempString;
        }

        //Seen real values like 1/1/0001 12:00:00 AM
        private static string ParseDateValueString(DataRow dr, string name) {
            string tempString = "";
            try {
                tempString = dr[name].ToString();
                DateTime tempDate;
                DateTime.TryParse(tempString, out tempDate);
                tempString = tempDate.ToString(CultureInfo.InvariantCulture);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.ParseDateValueString: {0}", ex.Message));
            }
            return tempString;
        }
        #endregion End LowLevel internal methods

        #region Job Log methods

		/// <summary>
		/// parses the supplied status file and writes the modeler and material information
		/// to the debug data files in the given folder
		/// </summary>
		public static void ParseStatusFile(string modelerName, string folderName, string fName) {
            try {
                string modelerInfo, materialInfo, tempParsedInfo;
                // ParseStatusFileContents rethrows on a fatal error, which jumps to the catch
                // below and skips both debug writes and the PHModelerFile updates.
                MSTrace.ParseStatusFileContents(modelerName, fName, out modelerInfo, out materialInfo, out tempParsedInfo);

                // An empty string means no usable serial number was found, so nothing is written
                // for that record.
                if (!modelerInfo.Trim().Equals("")) {
                    Dbg6(folderName, modelerInfo);
                }
                if (!materialInfo.Trim().Equals("")) {
                    Dbg8(folderName, materialInfo);
                }
                //Marking PhoneHomeModelers -> Modeler -> GotModelerStatus
                PHModelerFile.UpdatePhoneHomeGotModelerStatus(modelerName);
                PHModelerFile.WritePhoneHomeModelerList(folderName);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("MSTrace ParseStatusFile Exception message: [{0}]", ex.Message));
            }
        }//End of ParseStatusFile

        //let failure on any cassette influence end results
        //ParsedCassetteStatus provides this service
        private static bool ParsedCassetteStatus(DataSet ds, int cassetteIndex, ref MSTrace.CassetteStatus cs, bool isTarponClass) {
            // Returns true only when the cassette parse did not throw, and the caller counts those
            // successes. Failures are traced only for indexes 0 and 1; failures at 2 and 3 pass
            // silently. The ref parameter carries the parsed values back to the caller's variable.
            bool retval = false;
            try {
                cs.ParseCassetteStatus(ds, cassetteIndex, isTarponClass);
                retval = true;
            } catch (Exception ex) {
                if (cassetteIndex < 2) {
                    Trace.WriteLine(string.Format("MSTraceSt Unexpected Exception trying to parse cassette information, index: [{0}], message: [{1}]", cassetteIndex, ex.Message));
                }
            }
            return retval;
        } // end ParsedCassetteStatus

        /// <summary>
        /// Reads the status XML into a DataSet and parses each section in its own try block, so a
        /// failing section only adds its message to the log text and leaves its values empty. It
        /// then settles on a serial number and builds two '|'-separated records: modelerInfo and
        /// materialInfo. tempParsedInfo receives the full log text, or the exception message if the
        /// whole method fails, in which case the exception is rethrown.
        /// </summary>
        public static void ParseStatusFileContents(string modelerName, string fName, out string modelerInfo, out string materialInfo, out string tempParsedInfo) {
            try {

                // Both records start empty and stay empty unless a plausible serial number is
                // found.
                modelerInfo = "";
                materialInfo = "";

                ExtractedStatus es = new ExtractedStatus();
                GeneralStatus gs = new GeneralStatus();
                CassetteStatus csMiddleSlot = new CassetteStatus();
                CassetteStatus csIndex0 = new CassetteStatus();
                CassetteStatus csIndex1 = new CassetteStatus();
                CassetteStatus csIndex3 = new CassetteStatus();
                MarinerStatus ms = new MarinerStatus();
                FortusStatus fs = new FortusStatus();
                bool retMarinerStatus = false;
                string currentModeler = "";
                string parsedSerialNumber = "";
                string encryptedSerialNumber = "";
                string modelerType = "";
                string modelerVersion = "";
                string modelerIp = "";
                int cassettesCount = 0;
                string materialsSupported = "";
                string serverTime = "";
                string runOdometer = "";
                string buildOdometer = "";
                string partTipOdometer = "";
                string fortusPartTipOdometer = "";
                string supportTipOdometer = "";
                string modelInHead = "";
                string modelInHead2 = "";
                string supportInHead = "";
                string supportInHead2 = "";
                string modelExtruderSerialNumber = "";
                string supportExtruderSerialNumber = "";
                string modelTipOdometer = "";
                string supportTipOdometer2 = "";

                // The action of this synchronous (blocking) method is captured here
                StreamReader sr = new StreamReader(fName);
                StringBuilder sb = new StringBuilder();

                // ReadXml loads the whole file in one pass; an unreadable file throws to the outer
                // catch.
                DataSet ds = new DataSet("Status");
                // Read whole input file status in a single chunk	
                ds.ReadXml(sr);
                // Verify actions
                string temp = ds.GetXml();
                sr.Close();

                // Set only when the GeneralStatus parse reaches the TarponClass test; it later
                // blocks the FortusStatus parse and is passed to every cassette parse.
                bool modelerTarponClass = false;
                try {
                    es.ParseExtractedStatus(ds);
                    sb.AppendLine(es.DumpExtractedStatus());
                    modelerIp = es.CurrentModelerIP;
                    currentModeler = es.CurrentModeler;
                } catch (Exception ex) {
                    Trace.WriteLine(string.Format("MSTraceSt - EXCEPTION ParseStatusFileContents ExtractedStatus modeler: [{0}], message: [{1}]", modelerName, ex.Message));
                    sb.AppendLine(ex.Message);
                }

                try {
                    gs.ParseGeneralStatus(ds);
                    sb.AppendLine(gs.DumpGeneralStatus());
                    modelerType = gs.ModelerType;
                    modelerVersion = gs.ControllerVersion;
                    serverTime = gs.ServerTime;
                    // For TarponClass the raw serial number is rewritten, e.g. "1434" becomes
                    // "TA1434", before PossibleSerialNumber sees it.
                    if (Modeler.GetPrinterClass(gs.ModelerType) == Modeler.PrinterClass.TarponClass) {
                        modelerTarponClass = true;
                        parsedSerialNumber = FormatTarponClassSerialNumber(gs.SerialNumber);
                    }
                } catch (Exception ex) {
                    Trace.WriteLine(string.Format("MSTraceSt - EXCEPTION ParseStatusFileContents GeneralStatus modeler: [{0}], message: [{1}]", modelerName, ex.Message));
                    sb.AppendLine(ex.Message);
                }

                try {
                    // PClass modelers take the MarinerStatus route; its serial number replaces any
                    // value found so far.
                    if (Modeler.GetPrinterClass(gs.ModelerType) == Modeler.PrinterClass.PClass) {
                        ms.ParseMarinerStatus(ds);
                        sb.AppendLine(ms.DumpMarinerStatus());
                        parsedSerialNumber = ms.ProductSerialNumber;
                        runOdometer = ms.RunOdometer;
                        buildOdometer = ms.BuildOdometer;
                        partTipOdometer = ms.PartTipOdometer;
                        modelInHead = ms.ModelInHead;
                        modelInHead2 = ms.ModelInHead2;
                        supportInHead = ms.SupportInHead;
                        supportInHead2 = ms.SuppportInHead2;
                        if (!ms.ProductVersionNumber.Trim().Equals("") && ms.ProductVersionNumber.Contains('.')) {
                            string[] parsedProdVersionNum = ms.ProductVersionNumber.Split(new char[] { '.' }, 4);

                            if (parsedProdVersionNum.Count() > 0) {
                                string prefixVersionNum = "";
                                if (parsedProdVersionNum.Count() == 1) {
                                    prefixVersionNum = string.Format("{0}.0.0.", parsedProdVersionNum[0]);
                                } else if (parsedProdVersionNum.Count() == 2) {
                                    prefixVersionNum = string.Format("{0}.{1}.0.", parsedProdVersionNum[0], parsedProdVersionNum[1]);
                                } else {
                                    prefixVersionNum = string.Format("{0}.{1}.{2}.", parsedProdVersionNum[0], parsedProdVersionNum[1], parsedProdVersionNum[2]);
                                }
                                modelerVersion = prefixVersionNum + modelerVersion;
                            }
                        }
                        // Set only after every MarinerStatus step succeeded; if any step threw,
                        // the FortusStatus parse below is tried instead.
                        retMarinerStatus = true;
                    }
                } catch (Exception ex) {
                    Trace.WriteLine(string.Format("MSTraceSt - EXCEPTION ParseStatusFileContents MarinerStatus modeler: [{0}], message: [{1}]", modelerName, ex.Message));
                    sb.AppendLine(ex.Message);
                }

                //Okay, these are all different tests. Try Mariner first, and if that does not work, try Fortus.
                //There are substantial differences between the methods of getting status between Mariner class
                //and Fortus class modelers.
                if (!retMarinerStatus && !modelerTarponClass) {
                    // Runs when the MarinerStatus route did not complete and the modeler is not
                    // TarponClass; its serial number and extruder data overwrite earlier values.
                    try {
                        fs.ParseFortusStatus(ds);
                        sb.AppendLine(fs.DumpFortusStatus());
                        parsedSerialNumber = fs.ProductSerialNumber;
                        supportTipOdometer = fs.SupportTipOdometer;
                        fortusPartTipOdometer = fs.PartTipOdometer;
                        materialsSupported = fs.MaterialsSupported;
                        modelExtruderSerialNumber = fs.ModelExtruderSerialNumber;
                        supportExtruderSerialNumber = fs.SupportExtruderSerialNumber;
                        modelTipOdometer = fs.ModelExtruderOdometer;
                        supportTipOdometer2 = fs.SupportExtruderOdometer;
                    } catch (Exception ex) {
                        Trace.WriteLine(string.Format("MSTraceSt - EXCEPTION ParseStatusFileContents FortusStatus modeler: [{0}], message: [{1}]", modelerName, ex.Message));
                        sb.AppendLine(ex.Message);
                    }
                }

                // Four cassette indexes, 0 to 3, go into csMiddleSlot, csIndex0, csIndex1 and
                // csIndex3; cassettesCount counts those that parsed without throwing.
                if (ParsedCassetteStatus(ds, 0, ref csMiddleSlot, modelerTarponClass)) { cassettesCount++; }
                if (ParsedCassetteStatus(ds, 1, ref csIndex0, modelerTarponClass)) { cassettesCount++; }
                if (ParsedCassetteStatus(ds, 2, ref csIndex1, modelerTarponClass)) { cassettesCount++; }
                if (ParsedCassetteStatus(ds, 3, ref csIndex3, modelerTarponClass)) { cassettesCount++; }

                // Empty serial number: look it up in the PHModelerFile cache by modeler name. A
                // null result throws inside the try and is only traced.
                if (parsedSerialNumber.Trim().Equals("")) {
                    //See if we have an SN for this modeler from phonehomemodelerlist via modeler name
                    try {
                        parsedSerialNumber = PHModelerFile.GetPHModelerHWM(modelerName).ModelerSN;
                    } catch (Exception ex) {
                        Trace.WriteLine(string.Format("MSTrace Exception trying to get SN via ModelerName: [{0}], message: [{1}]", modelerName, ex.Message));
                    }
                }

                // PossibleSerialNumber("") is false (length 0 is under the minimum of 1), so a
                // failed name lookup falls through to this lookup by the modeler IP from
                // ExtractedStatus.
                if (!PossibleSerialNumber(parsedSerialNumber)) {
                    //See if we have an SN for this modeler from phonehomemodelerlist via IP
                    try {
                        parsedSerialNumber = PHModelerFile.GetPHModelerHWMFromIP(es.CurrentModelerIP).ModelerSN;
                    } catch (Exception ex) {
                        Trace.WriteLine(string.Format("MSTrace Exception trying to get SN via IP: [{0}]", ex.Message));
                    }
                }

                // Modeler SN is a required field in all reports
                // If we are unable to get a SN for the modeler no modeler or material information is produced
                if (!PossibleSerialNumber(parsedSerialNumber)) {
                    // No plausible serial number: both records stay empty, so the caller writes
                    // nothing; only the log text is produced.
                    Trace.WriteLine(string.Format("MSTrace ParseStatusFileContents BAD ParsedSerialNumber: [{0}]", parsedSerialNumber));

                } else {
                    // Encrypt returns "" when it fails, and the records then begin with an empty
                    // field.
                    encryptedSerialNumber = Encrypt(parsedSerialNumber, true);

                    //Heading is first(modelersn), modelertype, modelerversion
                    const string OUTPUT_SEPARATOR = "|";

                    // This short three-field header goes only to the log text and is then replaced
                    // by the full record below.
                    modelerInfo = encryptedSerialNumber + OUTPUT_SEPARATOR + modelerType + OUTPUT_SEPARATOR + modelerVersion;
                    sb.AppendLine(modelerInfo);

                    //this next section adds in any available information to the (full) modelerInfo string
                    modelerInfo = encryptedSerialNumber + OUTPUT_SEPARATOR + modelerType + OUTPUT_SEPARATOR + modelerVersion + OUTPUT_SEPARATOR + cassettesCount.ToString()
                                  + OUTPUT_SEPARATOR + materialsSupported
                                  + OUTPUT_SEPARATOR + serverTime
                                  + OUTPUT_SEPARATOR + runOdometer
                                  + OUTPUT_SEPARATOR + buildOdometer
                                  + OUTPUT_SEPARATOR + partTipOdometer
                                  + OUTPUT_SEPARATOR + fortusPartTipOdometer
                                  + OUTPUT_SEPARATOR + supportTipOdometer
                                  + OUTPUT_SEPARATOR + modelTipOdometer
                                  + OUTPUT_SEPARATOR + supportTipOdometer2
                                  + OUTPUT_SEPARATOR + modelExtruderSerialNumber
                                  + OUTPUT_SEPARATOR + supportExtruderSerialNumber;

                    sb.AppendLine(modelerInfo);

                    // Note: this phonehomemodeler.xml file acts as a cache of modeler serial numbers keyed off
                    // modeler alias / hostname
                    try {
                        // The cache is keyed by modelerName, or by the ExtractedStatus current
                        // modeler when the name is empty; it stores parsedSerialNumber, the value
                        // before Encrypt.
                        if (modelerName.Equals("")) {
                            PHModelerFile.AddPhoneHomeModelerListEntry(currentModeler, parsedSerialNumber, modelerType, modelerIp, "", "", "");
                        } else {
                            PHModelerFile.AddPhoneHomeModelerListEntry(modelerName, parsedSerialNumber, modelerType, modelerIp, "", "", "");
                        }
                    } catch (Exception ex) {
                        Trace.WriteLine(string.Format("MSTrace ParseStatusFileContents AddPhoneHomeModelerListEntry EXCEPTION: [{0}]", ex.Message));
                    }

                    CassetteStatus activeCassette;
                    CassetteStatus spareCassette;
                    // With fewer than three cassettes parsed, indexes 0 and 1 are used. Otherwise
                    // the MarinerStatus head flags choose index 0 or 1 and index 2 or 3, or
                    // FortusActiveCassette chooses within each pair. E.g. four parsed, ModelInHead
                    // "False", SupportInHead "True": csIndex0 and csIndex1 are chosen.
                    if (cassettesCount < 3) {
                        activeCassette = csMiddleSlot;
                        spareCassette = csIndex0;
                    } else {
                        if (retMarinerStatus) {
                            if (DimensionFirstModelCassetteActive(ms)) {
                                activeCassette = csMiddleSlot;
                            } else {
                                activeCassette = csIndex0;
                            }
                            if (DimensionFirstSupportCassetteActive(ms)) {
                                spareCassette = csIndex1;
                            } else {
                                spareCassette = csIndex3;
                            }
                        } else {
                            activeCassette = FortusActiveCassette(csMiddleSlot, csIndex0);
                            spareCassette = FortusActiveCassette(csIndex1, csIndex3);
                        }
                    }

                    sb.AppendLine(activeCassette.DumpCassetteStatus());
                    sb.AppendLine(spareCassette.DumpCassetteStatus());

                    //Heading is that first(modelersn), then serverTime, currentjob, and the two parsed cassette result strings
                    materialInfo = encryptedSerialNumber + OUTPUT_SEPARATOR + serverTime + OUTPUT_SEPARATOR + es.CurrentJobName +
                                   OUTPUT_SEPARATOR + activeCassette.SerialNumber + OUTPUT_SEPARATOR +
                                   activeCassette.Name + OUTPUT_SEPARATOR + activeCassette.MfgDate +
                                   OUTPUT_SEPARATOR + activeCassette.InitialMatl + OUTPUT_SEPARATOR +
                                   activeCassette.FirstUsageDate + OUTPUT_SEPARATOR + activeCassette.RemainingMatl +
                                   OUTPUT_SEPARATOR + spareCassette.SerialNumber + OUTPUT_SEPARATOR +
                                   spareCassette.Name + OUTPUT_SEPARATOR + spareCassette.MfgDate +
                                   OUTPUT_SEPARATOR + spareCassette.InitialMatl + OUTPUT_SEPARATOR +
                                   spareCassette.FirstUsageDate + OUTPUT_SEPARATOR + spareCassette.RemainingMatl;
                    sb.AppendLine(materialInfo);
                    // The head flags go only to the log text, not to either record.
                    sb.AppendLine(string.Format("MH: {0}; MH2: {1}; SH: {2}; SH2: {3}", modelInHead, modelInHead2, supportInHead, supportInHead2));
                }
                // The log text is returned whether or not a serial number was found.
                tempParsedInfo = sb.ToString();
            } catch (Exception ex) {
                // The message replaces the log text before the rethrow; ParseStatusFile catches
                // and traces it.
                tempParsedInfo = ex.Message;
                Trace.WriteLine(string.Format("MSTrace ParseStatusFileContents EXCEPTION: [{0}]", ex.Message));
                throw ex;
            }
        }

        /// <summary>
        /// Writes a job record to Debug7.dat tagged [JOB].
        /// </summary>
        public static void Dbg7(string strataDataDir, string jobInfo) {
            try {
                DbgX(strataDataDir, "Debug7.dat", "[JOB]", jobInfo);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg7: {0}", ex.Message));
                return;
            }
        }

        /// <summary>
        /// Writes an extra job-log message to Debug9.dat tagged [MH].
        /// </summary>
        public static void Dbg9(string strataDataDir, string jobInfo) {
            try {
                DbgX(strataDataDir, "Debug9.dat", "[MH]", jobInfo);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg9: {0}", ex.Message));
                return;
            }
        }

        /// <summary>
        /// Writes a bay and nozzle job record to Debug11.dat tagged [MEJ].
        /// </summary>
        public static void Dbg11(string strataDataDir, string jobInfo) {
            try {
                DbgX(strataDataDir, "Debug11.dat", "[MEJ]", jobInfo);
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg11: {0}", ex.Message));
                return;
            }
        }

        /// <summary>
        /// True only when the text parses as a long strictly above the mark. With mark 1500, "1501"
        /// is true, "1500" is false, and "" or "abc" is false.
        /// </summary>
        private static bool PastHWM (string inputTimestampStr, long jobLogHWM) {
            bool retval = false;
            long inputTimestampInt = 0;
            if (long.TryParse(inputTimestampStr, out inputTimestampInt)) {
                if (inputTimestampInt > jobLogHWM) {
                    retval = true;
                }
            }
            return retval;
        }

        /// <summary>
        /// A job passes when any one of its four timestamps is past the mark; an exception, such as
        /// a null job, is traced and yields false.
        /// </summary>
        private static bool PastHWMJob(JobInfo jobInfo, long jobLogHWM) {
            bool retval = false;
            try {
                if (PastHWM(jobInfo.StartTime, jobLogHWM)
                    || PastHWM(jobInfo.StartBuildTime, jobLogHWM)
                    || PastHWM(jobInfo.EndBuildTime, jobLogHWM)
                    || PastHWM(jobInfo.DoneTime, jobLogHWM)) {
                    // any of these showing a value above the HWM is enough for this to pass
                        retval = true;
                }
            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.PastHWMJob {0}", ex.Message));
            }
            return retval;
        }

        /// <summary>
        /// Plausibility check on a serial number; any exception, such as null input, gives false. A
        /// "TA" prefix is tested case-insensitively, but the unanchored pattern is case-sensitive:
        /// "ta1234" fails and "TA12345" passes. Otherwise the minimum length is 2 when any of P, T,
        /// M, Q, J, K or D appears anywhere. "UNDEFINED", text with both NOT and SET, "P00000", "0"
        /// and anything starting with uppercase M are rejected. "P" fails on length, while "7"
        /// passes.
        /// </summary>
        private static bool PossibleSerialNumber (string serialNumberStr) {
            bool retval = true;
            try {
                serialNumberStr = serialNumberStr.Trim();

                // Mojo machines are now TAxxxx and that confused the logic below
                // write special case code for a modeler serial number of this type
                if (serialNumberStr.ToUpper().StartsWith("TA")) {
                    Match match = Regex.Match(serialNumberStr, @"TA[0-9]{4}", RegexOptions.None, TimeSpan.FromMilliseconds(REGEX_TIMEOUT_MS));
                    if (!match.Success) {
                        retval = false;
                    }
                } else {
                    int minimumLength = 1;
                    if (serialNumberStr.IndexOfAny(new char[] { 'P', 'p', 'T', 't', 'M', 'm', 'Q', 'q', 'J', 'j', 'K', 'k', 'D', 'd' }) >= 0) {
                        minimumLength = 2;
                    }
                    if (serialNumberStr.Length < minimumLength
                        || serialNumberStr.ToUpper().Contains("UNDEFINED")
                        || (serialNumberStr.ToUpper().Contains("NOT") && serialNumberStr.ToUpper().Contains("SET"))
                        || serialNumberStr.Equals("P00000")
                        || serialNumberStr.Equals("0")
                        || serialNumberStr.StartsWith("M")) {
                        retval = false;
                    }
                }
            } catch (Exception ex) {
                retval = false;
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.PossibleSerialNumber {0}", ex.Message));
            }
            return retval;
        }

        /// <summary>
        /// Takes the first run of 4 to 6 digits, strips leading zeros and pads back to at least 4
        /// digits with the TA prefix. "1434" and "001434" give "TA1434", "123456" gives "TA123456",
        /// and text with no such run gives "TA0000". If an exception is thrown, the input is
        /// returned unchanged.
        /// </summary>
        public static string FormatTarponClassSerialNumber(string parsedSerialNumber) {
            //Normally the SN reported by the modeler (via auth) will be something like 1434
            //But we need it to be TA followed by 4 numbers (assuming it is > 0001)
            //This does not change the underlying number at all, only pads it with leading 0s
            string serialPrefix = "TA";

            string parserString = "[0-9]{4,6}";
            try {
                Regex sndRgx = new Regex(parserString, RegexOptions.None, TimeSpan.FromMilliseconds(REGEX_TIMEOUT_MS));
                Match sndMatch = sndRgx.Match(parsedSerialNumber);
                string sndParsedValue = sndMatch.Value;

                //strip leading zeroes, 
                sndParsedValue = sndParsedValue.TrimStart(new char[] { '0' });
                //add leading zeroes up to 4, consumer of this data does it's own pad to 6 as necessary
                sndParsedValue = sndParsedValue.PadLeft(4, '0');

                parsedSerialNumber = serialPrefix + sndParsedValue;
            }catch (Exception){
                return parsedSerialNumber;
            }
            return parsedSerialNumber;
        }

		// <summary>
		// helper method Encrypt
		// </summary>
		// <param name="toEncrypt">string to be encrypted</param> 
		// <param name="useHashing">boolean flag to decide whether to use hashing during encrypt</param>
		// <returns>encrypted string</returns>
        private static string Encrypt(string toEncrypt, bool useHashing) {
            try {
                //let DbgEncrypt work out the keys
                return DbgSupport.DbgEncrypt.Encrypt(toEncrypt, useHashing);

            } catch (Exception ex) {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace Encrypt, message: [{0}]", ex.Message));
                return "";
            }
        } // end Encrypt

        /// <summary>
        /// Removes spaces, double quotes and braces from both ends only: {"Part 1"} becomes Part 1,
        /// and inner characters are kept.
        /// </summary>
        private static string TrimJobInfo(string inputString) {
            return inputString.Trim(new char[] { ' ', '\"', '}', '{' });
        }

        /// <summary>
        /// True while ParseJobLog runs; it is set at its start and cleared in its finally block.
        /// </summary>
        public static bool CurrentlyParsingJobLog {
            get { return _parsingJobLog; }
        }

        /// <summary>
        /// Writes one record per job newer than the stored mark, then advances the mark. The mark
        /// and the time offset come from the PHModelerFile cache entry for modelerName, and
        /// ParseJobLogContents returns the system info, the jobs and any extra messages. Each job
        /// goes to Debug7 or, when it has bays, to Debug11. The new mark is stored before the
        /// messages are written to Debug9. Every failure is caught and traced, so the caller gets
        /// no error signal.
        /// </summary>
        public static void ParseJobLog(string modelerName, string folder, string fname) {
            try {

                // Raised before any work so CurrentlyParsingJobLog reports the run; the finally
                // block below lowers it on every exit.
                _parsingJobLog = true;

                // A null cache entry makes the next line throw, and the run ends in the catch with
                // only a trace.
                PHModelerHWM phModelerHwm = PHModelerFile.GetPHModelerHWM(modelerName);
                long jobLogHWM = phModelerHwm.JobLogHWM;

                ModelerSystemInfo modelerSysInfo;
                // This collection of jobInfo objects will have one or more members returned
                List<JobInfo> jobInfos;
                // any additional messages to be written to the Debug9 file
                List<string> messages;
                bool isOpticalPartInfo = false;

                MSTrace.ParseJobLogContents(modelerName, jobLogHWM, folder, fname, out modelerSysInfo, out jobInfos, out messages);

                // Guard: without a plausible serial number, or with the stored value "UNDEFINED",
                // the throw skips every write and leaves the mark unchanged.
                if (!PossibleSerialNumber(modelerSysInfo.SN_orig) || modelerSysInfo.SN_stored.Equals("UNDEFINED")) {
                    throw new Exception(string.Format("Parsed JobLogContents but unable to get usable serial number, modeler: [{0}], SN_orig: [{1}], encrypted: [{2}]", modelerName, modelerSysInfo.SN_orig, modelerSysInfo.SN_stored));
                }

                string outputSeparator = "|";
                string newJobLogHWM = "";
                foreach (JobInfo thisJob in jobInfos) {
                    StringBuilder sb = new StringBuilder();

                    // Only the exact text "0" takes this 42-field layout; any other value,
                    // including "", goes to the bay layout.
                    if (thisJob.NumBays == "0") {
                        sb.Append(modelerSysInfo.SN_stored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.NameStored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.OwnerStored);
                        sb.Append(outputSeparator);
                        // The second separator in a row leaves the fourth field empty, keeping
                        // later fields in their fixed positions.
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.DurationEstimate);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.ModelMaterial);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.ModelTip);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.ModelMaterialEstimate);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportMaterial);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportTip);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportMaterialEstimate);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.CompletionStatus);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.NumPartsInPack);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.DurationActual);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.ModelMaterialActual);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportMaterialActual);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.StartTime);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.StartBuildTime);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.EndBuildTime);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.DoneTime);
                        sb.Append(outputSeparator);
                        // The invariant culture keeps the offset text the same on every machine
                        // locale.
                        sb.Append(phModelerHwm.ModelerTimeOffset.ToString(CultureInfo.InvariantCulture));
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartMatlStatus1);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartMatlStatus2);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportMatlStatus1);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportMatlStatus2);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartSerialBuildStartStored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartLotBuildStart);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.ModelMaterialAtStart);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportSerialBuildStartStored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportLotBuildStart);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportMaterialAtStart);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartSerialBuildDoneStored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartLotBuildDone);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.ModelMaterialAtFinish);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportSerialBuildDoneStored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportLotBuildDone);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportMaterialAtFinish);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartSingleSpoolVolumeStart);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartSingleSpoolVolumeDone);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportSingleSpoolVolumeStart);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SupportSingleSpoolVolumeDone);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SliceHeight);
                    } else {
                        // Bay layout: 19 fixed fields ending in completion status and time offset,
                        // followed by the bay and nozzle fragments.
                        isOpticalPartInfo = true;
                        sb.Append(modelerSysInfo.SN_stored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.NameStored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.OwnerStored);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.StartTime);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.StartBuildTime);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.EndBuildTime);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.DoneTime);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.DurationEstimate);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.DurationActual);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.NumberOfExtruders);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.NumBays);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.NumPartsInPack);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.OvenTempOffset);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.PartBuildStyle);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.SystemMode);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.CmbLock);
                        sb.Append(outputSeparator);
                        sb.Append(thisJob.Guid);
                        sb.Append(outputSeparator);
						sb.Append(thisJob.CompletionStatus);
                        sb.Append(outputSeparator);
                        sb.Append(phModelerHwm.ModelerTimeOffset.ToString(CultureInfo.InvariantCulture));

                        // TryParse leaves 0 for unparseable counts, and then only BayA and Nozzle1
                        // are written.
                        int numBays;
                        int.TryParse(thisJob.NumBays, out numBays);
                        int numNozzles;
                        int.TryParse(thisJob.NumberOfExtruders, out numNozzles);

                        // Bay section
                        sb.Append(outputSeparator);
                        // BayA and Nozzle1 are always written; B to D and 2 to 4 follow only when
                        // the counts exceed 1, 2 and 3, and counts above 4 add nothing. NumBays
                        // "2" with NumberOfExtruders "3" ends the record as |A|B|N1|N2|N3.
                        sb.Append(thisJob.BayA.FragmentOutput());
                        sb.Append(outputSeparator);
                        if (numBays > 1) {
                            sb.Append(thisJob.BayB.FragmentOutput());
                            sb.Append(outputSeparator);
                        }
                        if (numBays > 2) {
                            sb.Append(thisJob.BayC.FragmentOutput());
                            sb.Append(outputSeparator);
                        }
                        if (numBays > 3) {
                            sb.Append(thisJob.BayD.FragmentOutput());
                            sb.Append(outputSeparator);
                        }
                        // Nozzle section
                        sb.Append(thisJob.Nozzle1.FragmentOutput());
                        if (numNozzles > 1) {
                            sb.Append(outputSeparator);
                            sb.Append(thisJob.Nozzle2.FragmentOutput());
                        }
                        if (numNozzles > 2) {
                            sb.Append(outputSeparator);
                            sb.Append(thisJob.Nozzle3.FragmentOutput());
                        }
                        if (numNozzles > 3) {
                            sb.Append(outputSeparator);
                            sb.Append(thisJob.Nozzle4.FragmentOutput());
                        }
                    }

                    // The HWM is the done time of the last job that has one
                    if (!thisJob.DoneTime.Equals("")) {
                        newJobLogHWM = thisJob.DoneTime;
                    }

                    // The flag is cleared after each use so every job chooses its own file.
                    if (isOpticalPartInfo) {
                        Dbg11(folder, sb.ToString());
						isOpticalPartInfo = false;
                    } else {
                        Dbg7(folder, sb.ToString());
                    }
                }//End of loop that writes info per job to Debug7.DAT file
				//Add NewHWM to PhoneHomeModelerList.xml for this ModelerName
				PHModelerFile.UpdatePhoneHomeModelerJobLogHWM(modelerName, newJobLogHWM, folder);

                // Runs after the mark update; blank or whitespace-only messages are skipped.
                foreach (string thisMessage in messages) {
                    if (!thisMessage.Trim().Equals("")) {
                        //Write this message to Debug9.DAT file
                        Dbg9(folder, thisMessage);
                    }
                }
                return;
            } catch (Exception ex) {
                // Any failure, including the serial number guard, ends here; records already
                // appended stay in their files.
                Trace.WriteLine(string.Format("MSTraceJL ParseJobLog Exception, modeler: [{0}], folder: [{1}], filename: [{2}], message:[{3}]", modelerName, folder, fname, ex.Message));
                return;
            } finally {
                // Clears the flag on every path out, including the returns and the caught
                // exceptions.
                _parsingJobLog = false;
            }
        } // ParseJobLog

		#endregion End Job Log parsing methods
	} // end public MSTrace class definition
	#region Begin OSVERSIONINFO class definition
	/// <summary>
	/// OSVERSIONINFO class as defined in winbase.h
	/// </summary>
	[StructLayout(LayoutKind.Sequential,CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
	public class OSVERSIONINFO
	{
		/// <summary>
		/// size of our struct
		/// </summary>
		public int dwOSVersionInfoSize;
		/// <summary>
		/// version
		/// </summary>
		public int MajorVersion;
		/// <summary>
		/// minor version
		/// </summary>
		public int MinorVersion;
		/// <summary>
		/// build number
		/// </summary>
		public int BuildNumber;
		/// <summary>
		/// platform
		/// </summary>
		public int PlatformId;
		/// <summary>
		/// comment
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string szCSDVersion;
	}
	#endregion End of OSVERSIONINFO class defintion
}// end namespace ModelServerTypes
