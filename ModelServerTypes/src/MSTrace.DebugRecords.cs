/*
 * Builds diagnostic records, encrypts each one with Rijndael into memory, and stores it as Base64
 * text followed by "*****" in .dat files under the given data directory. Every record built here
 * is a run of fields written by DebugDump, each ending in '|', and starts with a bracketed tag
 * such as "[SysInfo]" or "[CMBOut]". Dbg2, Dbg3, Dbg5 and Dbg12 write their records into
 * Debug2.dat, Debug3.dat, Debug5.dat and Debug12.dat. DbgInit starts a fresh Debug.dat with a
 * system-information record and then folds the per-kind files into it. When the calling assembly's
 * name contains "controlcenter", DbgInit also has Dbg4 append a usage-statistics record to
 * Debug.dat, and every public method catches all exceptions and reports only the message to Trace.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Management;
using System.Collections;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Globalization;
using System.Configuration;
using System.Threading;

namespace ModelServerTypes
{
    public partial class MSTrace
    {

        /// <summary>
        /// Writes the "[SysInfo]" record as the first content of Debug.dat, replacing any earlier
        /// file. It then appends pending records from the other Debug*.dat files and, for a
        /// "controlcenter" assembly, a usage record. Fields follow a fixed order and carry no
        /// names, so inserting or removing a DebugDump call shifts every later field. The whole
        /// body sits in one try, so a failure while building the record, such as a null string
        /// reaching DebugDump, ends the method with a Trace message before Debug.dat is rewritten.
        /// </summary>
        public static void DbgInit(Assembly assem, float dpiX, float dpiY, string strataDataDir, bool bNotificationEnabled, int nSNRecipientCount, int nSNModelerCount, string openGlVersion, bool useOpenGL33)
        {
            try
            {
                bool dbgfile = true;
                // A missing setting, or any value other than "off" after ToLower, leaves file
                // output on; "OFF" and "Off" also turn it off.
                string dbgfileEnv = ConfigurationManager.AppSettings["DbgFile"];
                if (dbgfileEnv != null && dbgfileEnv.ToLower().Equals("off"))
                {
                    dbgfile = false;
                }

                if (dbgfile)
                {

                    // These arrays are passed as the encryptor's key and IV; 32 bytes is a 256-bit
                    // key and 16 bytes matches Rijndael's default 128-bit block.
                    byte[] key = new byte[32];
                    byte[] IV = new byte[16];

                    MemoryStream memStream = new MemoryStream();

                    Rijndael cryptProvider = Rijndael.Create();

                    CryptoStream cryptoStream;
                    // The encryptor writes ciphertext into memStream, so nothing reaches disk
                    // until the record is complete and Base64-encoded below.
                    cryptoStream = new CryptoStream(memStream, cryptProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);

                    StreamWriter writeEncrypt = new StreamWriter(cryptoStream);
                    // AutoFlush pushes each DebugDump write into the crypto stream at once, but
                    // the last partial block and its padding only appear when the streams are
                    // closed in the finally block.
                    writeEncrypt.AutoFlush = true;
                    try
                    {
                        // The tag is always the first field of a record; here it is followed by
                        // the constant "2.1", written as is.
                        DebugDump(writeEncrypt, "[SysInfo]");
                        DebugDump(writeEncrypt, "2.1");

                        // FileInfo is used only to take the file name from the assembly's
                        // location; the full location path is written separately two fields later.
                        FileInfo mserverVersion = new FileInfo(assem.Location);
                        DebugDump(writeEncrypt, mserverVersion.Name);

                        // DateTime.Now is local time; the zone's standard name is written further
                        // down in the same record.
                        DateTime dtStamp = DateTime.Now;
                        // The fixed pattern with the invariant culture keeps the month
                        // abbreviation and digits the same whatever the user's culture is.
                        DebugDump(writeEncrypt, dtStamp.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

                        DebugDump(writeEncrypt, assem.Location);

                        // emit version, build, revision
                        Version vver = assem.GetName().Version;

                        StringBuilder sbVersion = new StringBuilder(string.Format("{0}.{1}", vver.Major, vver.Minor));
                        if (vver.Build > 0)
                        {
                            sbVersion.AppendFormat(".{0}", vver.Build.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }

                        DebugDump(writeEncrypt, sbVersion.ToString());
                        DebugDump(writeEncrypt, vver.Revision.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // Environment.Version is the version of the common language runtime the
                        // process runs on.
                        DebugDump(writeEncrypt, Environment.Version.ToString());

                        // Each helper's returned string becomes one field, after DebugDump has
                        // replaced any '|' inside it.
                        DebugDump(writeEncrypt, DumpProcessorInfo2());
                        DebugDump(writeEncrypt, DumpSystemInfo2());

                        OperatingSystem os = Environment.OSVersion;
                        Version osVersion = os.Version;
                        // When GetOSMajorMinorVersion disagrees with Environment.OSVersion in the
                        // major or minor number, the five OS fields are built from the former,
                        // with build and revisions of 0 and an empty service pack. Otherwise they
                        // come from Environment.OSVersion. Both branches write exactly five
                        // fields, so every later field keeps its position.
                        Version osMajMinVersion = GetOSMajorMinorVersion();
                        if (osVersion.Major != osMajMinVersion.Major || osVersion.Minor != osMajMinVersion.Minor)
                        {
                            DebugDump(writeEncrypt, string.Format("Microsoft Windows NT {0}.{1}.0.0", osMajMinVersion.Major, osMajMinVersion.Minor));
                            DebugDump(writeEncrypt, string.Format("{0}.{1}.0", osMajMinVersion.Major, osMajMinVersion.Minor));
                            // string.Format(" {0}", 0) gives " 0", with the same leading space as
                            // the revision fields of the other branch.
                            DebugDump(writeEncrypt, string.Format(" {0}", 0));
                            DebugDump(writeEncrypt, string.Format(" {0}", 0));
                            // string.Format("") is the empty string, so this field is empty but
                            // still ends with '|'.
                            DebugDump(writeEncrypt, string.Format("")); // servicePack
                        }
                        else
                        {
                            DebugDump(writeEncrypt, Environment.OSVersion.ToString());
                            DebugDump(writeEncrypt, string.Format("{0}.{1}.{2}", osVersion.Major, osVersion.Minor, osVersion.Build));
                            // MajorRevision and MinorRevision are the high and low 16 bits of the
                            // OS version's Revision number.
                            DebugDump(writeEncrypt, string.Format(" {0}", osVersion.MajorRevision));
                            DebugDump(writeEncrypt, string.Format(" {0}", osVersion.MinorRevision));
                            DebugDump(writeEncrypt, os.ServicePack);
                        }

                        // Addresses are joined with commas, so two addresses give "A,B". If
                        // resolving the host name throws, the catch swallows it and the field is
                        // still written, empty.
                        StringBuilder localIPs = new StringBuilder();
                        try
                        {
                            // Get the Host IP Addresses
                            IPAddress[] HostIPaddrs = Dns.GetHostAddresses(Dns.GetHostName());

                            // Check for all the IP Addresses
                            for (int i = 0; i < HostIPaddrs.Length; i++)
                            {
                                // The comma goes before every address except the first, so the
                                // field never has a trailing comma.
                                if (i > 0)
                                {
                                    localIPs.AppendFormat(",");
                                }
                                localIPs.Append(HostIPaddrs[i].ToString());
                            }
                        }
                        catch { }
                        DebugDump(writeEncrypt, localIPs.ToString());

                        // StandardName is the zone's standard-time name, even while daylight time
                        // is in effect.
                        TimeZone tz = TimeZone.CurrentTimeZone;
                        DebugDump(writeEncrypt, tz.StandardName);

                        DebugDump(writeEncrypt, DumpGraphicsCardInfo());

                        DebugDump(writeEncrypt, System.Globalization.CultureInfo.CurrentUICulture.ToString()); // "en-US"
                        DebugDump(writeEncrypt, System.Globalization.CultureInfo.CurrentCulture.ToString()); // "en-US"

                        // The invariant culture keeps '.' as the decimal separator, so 96.5f gives
                        // "96.5".
                        DebugDump(writeEncrypt, dpiX.ToString(CultureInfo.InvariantCulture));
                        DebugDump(writeEncrypt, dpiY.ToString(CultureInfo.InvariantCulture));

                        string modelerSetup = "";
                        StringBuilder msetupinfo = new StringBuilder();
                        try
                        {
                            // Reads modelers\modeler.setup below the data directory. The field is
                            // "==<count>*" followed by "<InternalModel>*<UDN>*" for each modeler,
                            // so two modelers give "==2*A*x*B*y*". With no modelers, or when
                            // loading throws, the field is empty.
                            ModelerSetupCollection msetup = new ModelerSetupCollection(Path.Combine(Path.Combine(strataDataDir, "modelers"), "modeler.setup"));

                            if (msetup != null && msetup.ModelerList.Count > 0)
                            {
                                msetupinfo.AppendFormat("=={0}*", msetup.ModelerList.Count.ToString(CultureInfo.InvariantCulture));
                                for (int i = 0; i < msetup.ModelerList.Count; i++)
                                {
                                    Modeler m = msetup.ModelerList.GetByIndex(i);
                                    msetupinfo.AppendFormat("{0}*", m.InternalModel);
                                    msetupinfo.AppendFormat("{0}*", m.UDN);
                                }
                            }
                        }
                        catch { }
                        // ToString runs after the catch, so if reading fails partway, the part
                        // already appended still becomes the field.
                        modelerSetup = msetupinfo.ToString();
                        DebugDump(writeEncrypt, modelerSetup);

                        // Booleans in this record are written as "1" or "0".
                        if (bNotificationEnabled)
                        {
                            DebugDump(writeEncrypt, "1");
                        }
                        else
                        {
                            DebugDump(writeEncrypt, "0");
                        }
                        // The modeler count is written before the recipient count, the reverse of
                        // the parameter order.
                        DebugDump(writeEncrypt, nSNModelerCount.ToString());
                        DebugDump(writeEncrypt, nSNRecipientCount.ToString());


                        // openGlVersion goes straight to DebugDump, so a null value throws there;
                        // the finally still closes the streams, and the outer catch ends the
                        // method before Debug.dat is written.
                        DebugDump(writeEncrypt, openGlVersion);

                        if (useOpenGL33)
                        {
                            DebugDump(writeEncrypt, "1");
                        }
                        else
                        {
                            DebugDump(writeEncrypt, "0");
                        }

                    }
                    finally
                    {
                        // Closing the writer also closes the crypto stream, which writes the final
                        // padded block into memStream; only then is the ciphertext complete.
                        writeEncrypt.Close();
                        cryptoStream.Close();
                    }

                    // Closing the crypto stream also closes memStream, but MemoryStream.ToArray
                    // still returns the bytes of a closed stream.
                    byte[] bytesSess = memStream.ToArray();
                    memStream.Close();

                    // Debug.dat is opened below without append, so each DbgInit call discards the
                    // previous Debug.dat and starts it with this record.
                    string sessFilePath = Path.Combine(strataDataDir, "Debug.dat");

                    string sessFilePath3 = Path.Combine(strataDataDir, "Debug2.dat");

                    using (StreamWriter writeFile = new StreamWriter(sessFilePath))
                    {
                        // Base64 text never contains '*', so the "*****" suffix marks the end of
                        // each record even when many records are joined in one file.
                        writeFile.Write(Convert.ToBase64String(bytesSess) + "*****");
                    }

                    // try to append Debug2.dat to Debug.dat
                    FileInfo fiSessFile3 = new FileInfo(sessFilePath3);
                    // Records that Dbg2 collected in Debug2.dat are copied as text onto the end of
                    // Debug.dat. They already end in "*****", so the joined file keeps its record
                    // separators.
                    if (fiSessFile3.Exists)
                    {
                        // This try has no catch, so a failed append still escapes to the method's
                        // outer catch, and every later file in this sequence is skipped for this
                        // call.
                        bool appended = false;
                        try
                        {
                            using (StreamWriter writeFile = new StreamWriter(sessFilePath, true))
                            {
                                using (StreamReader readFile = new StreamReader(sessFilePath3))
                                {
                                    writeFile.Write(readFile.ReadToEnd());
                                }
                            }
                            appended = true;
                        }
                        finally
                        {
                            // The source is deleted only after its records were appended, so a failed
                            // append keeps it for a later run.
                            if (appended) System.IO.File.Delete(sessFilePath3);
                        }
                    }

                    // Debug3.dat holds the latest Dbg3 record; it is appended and then deleted by
                    // the same rule as Debug2.dat.
                    string sessFilePath4 = Path.Combine(strataDataDir, "Debug3.dat");

                    FileInfo fiSessFile4 = new FileInfo(sessFilePath4);
                    if (fiSessFile4.Exists)
                    {
                        bool appended = false;
                        try
                        {
                            using (StreamWriter writeFile = new StreamWriter(sessFilePath, true))
                            {
                                using (StreamReader readFile = new StreamReader(sessFilePath4))
                                {
                                    writeFile.Write(readFile.ReadToEnd());
                                }
                            }
                            appended = true;
                        }
                        finally
                        {
                            if (appended) System.IO.File.Delete(sessFilePath4);
                        }
                    }

                    // PP (part properties)
                    string sessFilePath5 = Path.Combine(strataDataDir, "Debug5.dat");

                    // Debug5.dat holds the "[PP]" records from Dbg5, appended and deleted by the
                    // same rule.
                    FileInfo fiSessFile5 = new FileInfo(sessFilePath5);
                    if (fiSessFile5.Exists)
                    {
                        bool appended = false;
                        try
                        {
                            using (StreamWriter writeFile = new StreamWriter(sessFilePath, true))
                            {
                                using (StreamReader readFile = new StreamReader(sessFilePath5))
                                {
                                    writeFile.Write(readFile.ReadToEnd());
                                }
                            }
                            appended = true;
                        }
                        finally
                        {
                            if (appended) System.IO.File.Delete(sessFilePath5);
                        }
                    }

                    // The remaining files go to AppendDebugFile together with their FileInfo and
                    // the Debug.dat path. They are handled in the order Debug6 to Debug10, then
                    // Debug12 before Debug11. Debug10.dat is the file Dbg10 names for its "[STL]"
                    // records, and Debug12.dat holds Dbg12's records.
                    string sessFilePath10 = Path.Combine(strataDataDir, "Debug6.dat");

                    FileInfo fiSessFile10 = new FileInfo(sessFilePath10);
                    AppendDebugFile(sessFilePath10, fiSessFile10, sessFilePath);


                    string sessFilePath11 = Path.Combine(strataDataDir, "Debug7.dat");

                    FileInfo fiSessFile11 = new FileInfo(sessFilePath11);
                    AppendDebugFile(sessFilePath11, fiSessFile11, sessFilePath);


                    string sessFilePath20 = Path.Combine(strataDataDir, "Debug8.dat");

                    FileInfo fiSessFile20 = new FileInfo(sessFilePath20);
                    AppendDebugFile(sessFilePath20, fiSessFile20, sessFilePath);


                    string sessFilePath21 = Path.Combine(strataDataDir, "Debug9.dat");

                    FileInfo fiSessFile21 = new FileInfo(sessFilePath21);
                    AppendDebugFile(sessFilePath21, fiSessFile21, sessFilePath);


                    string sessFilePath22 = Path.Combine(strataDataDir, "Debug10.dat");

                    FileInfo fiSessFile22 = new FileInfo(sessFilePath22);
                    AppendDebugFile(sessFilePath22, fiSessFile22, sessFilePath);


                    string sessFilePath30 = Path.Combine(strataDataDir, "Debug12.dat");

                    FileInfo fiSessFile30 = new FileInfo(sessFilePath30);
                    AppendDebugFile(sessFilePath30, fiSessFile30, sessFilePath);


                    string sessFilePath31 = Path.Combine(strataDataDir, "Debug11.dat");

                    FileInfo fiSessFile31 = new FileInfo(sessFilePath31);
                    AppendDebugFile(sessFilePath31, fiSessFile31, sessFilePath);


                }
                // This check runs even when the DbgFile setting is off, because Dbg4 reads the
                // setting itself and returns. ToLower makes the match case-insensitive, so
                // "ControlCenter" in the full name also matches.
                if (assem.FullName.ToLower().Contains("controlcenter"))
                {
                    // Dbg4 appends to Debug.dat, so its usage record comes after the system record
                    // and after every record folded in above.
                    Dbg4(strataDataDir, "Debug.dat");
                }

            }
            catch (Exception ex)
            {
                // Only the message is traced; the exception type and stack trace are dropped.
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.DbgInit: {0}", ex.Message));
            }
        }



        /// <summary>
        /// Appends one "[CMBOut]" record to Debug2.dat, where records pile up until the next
        /// DbgInit copies them into Debug.dat and deletes the file. boundingBox must have at least
        /// two rows and three columns, because rows 0 and 1 are read in full; a smaller array
        /// throws, and the record is not written.
        /// </summary>
        public static void Dbg2(string strataDataDir,
            string machineType, string partMaterial, string partTip, string supportMaterial, string supportTip,
            double sliceHeight, double[,] boundingBox, double timeEstimate, double partVolume, double supportVolume,
            string cmbList, bool useSacPart, double sacHeight, bool useFullHeight, string partBuildStyle, bool confidentialFlag, int towerType)
        {
            try
            {
                bool dbgfile = true;
                string dbgfileEnv = ConfigurationManager.AppSettings["DbgFile"];
                if (dbgfileEnv != null && dbgfileEnv.ToLower().Equals("off"))
                {
                    dbgfile = false;
                }

                if (dbgfile)
                {

                    byte[] key = new byte[32];
                    byte[] IV = new byte[16];

                    MemoryStream memStream = new MemoryStream();

                    Rijndael cryptProvider = Rijndael.Create();

                    CryptoStream cryptoStream;
                    cryptoStream = new CryptoStream(memStream, cryptProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);

                    StreamWriter writeEncrypt = new StreamWriter(cryptoStream);
                    writeEncrypt.AutoFlush = true;
                    try
                    {
                        DebugDump(writeEncrypt, "[CMBOut]");

                        DateTime dtStamp = DateTime.Now;
                        DebugDump(writeEncrypt, dtStamp.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

                        DebugDump(writeEncrypt, "1.3");

                        DebugDump(writeEncrypt, machineType);
                        DebugDump(writeEncrypt, partMaterial);
                        DebugDump(writeEncrypt, partTip);
                        DebugDump(writeEncrypt, supportMaterial);
                        DebugDump(writeEncrypt, supportTip);

                        // Numbers go through FormatFloat, so a slice height of 0.254 gives "0.254"
                        // and 12.5 gives "12.500".
                        DebugDump(writeEncrypt, FormatFloat(sliceHeight));

                        // The two rows give two fields of three comma-joined values each, such as
                        // "0.000,1.500,-2.250"; only '|' separates fields, so the commas stay
                        // inside one field.
                        for (int j = 0; j <= 1; ++j)
                        {
                            DebugDump(writeEncrypt, string.Format("{0},{1},{2}", FormatFloat(boundingBox[j, 0]), FormatFloat(boundingBox[j, 1]), FormatFloat(boundingBox[j, 2])));
                        }
                        DebugDump(writeEncrypt, FormatFloat(timeEstimate));
                        DebugDump(writeEncrypt, FormatFloat(partVolume));
                        DebugDump(writeEncrypt, FormatFloat(supportVolume));
                        // Convert.ToInt32 on a bool gives 1 for true and 0 for false, so these
                        // fields are "1" or "0".
                        DebugDump(writeEncrypt, Convert.ToInt32(useSacPart).ToString());
                        DebugDump(writeEncrypt, FormatFloat(sacHeight));
                        DebugDump(writeEncrypt, Convert.ToInt32(useFullHeight).ToString());

                        // cmbList is the only field in this record that is not written by
                        // DebugDump.
                        DebugDumpWithInternalDelims(writeEncrypt, cmbList);
                        DebugDump(writeEncrypt, partBuildStyle);
                        DebugDump(writeEncrypt, Convert.ToInt32(confidentialFlag).ToString());
                        DebugDump(writeEncrypt, towerType.ToString());


                    }
                    finally
                    {
                        writeEncrypt.Close();
                        cryptoStream.Close();
                    }

                    // As in DbgInit, ToArray is called after the streams are closed so the final
                    // encrypted block is included.
                    byte[] bytesSess = memStream.ToArray();
                    memStream.Close();

                    // Debug2.dat is opened for append, so records build up across calls.
                    string sessFilePath = Path.Combine(strataDataDir, "Debug2.dat");

                    FileInfo fiSessFile = new FileInfo(sessFilePath);
                    // The size cap is 10485760 bytes (10 MiB). At or above it, new records are
                    // dropped, and old ones are not trimmed, until DbgInit appends and deletes the
                    // file. A file of 10485759 bytes still takes one more record, which can carry
                    // it past the cap.
                    if (!fiSessFile.Exists || (fiSessFile.Exists && fiSessFile.Length < 10485760))
                    {
                        using (StreamWriter writeFile = new StreamWriter(sessFilePath, true))
                        {
                            writeFile.Write(Convert.ToBase64String(bytesSess) + "*****");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg2: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Stores an error text as an "[UnhExc]" record in Debug3.dat.
        /// </summary>
        public static void Dbg3(string strataDataDir, string sErrFull)
        {
            try
            {
                bool dbgfile = true;
                string dbgfileEnv = ConfigurationManager.AppSettings["DbgFile"];
                if (dbgfileEnv != null && dbgfileEnv.ToLower().Equals("off"))
                {
                    dbgfile = false;
                }

                if (dbgfile)
                {

                    byte[] key = new byte[32];
                    byte[] IV = new byte[16];

                    MemoryStream memStream = new MemoryStream();

                    Rijndael cryptProvider = Rijndael.Create();

                    CryptoStream cryptoStream;
                    cryptoStream = new CryptoStream(memStream, cryptProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);

                    StreamWriter writeEncrypt = new StreamWriter(cryptoStream);
                    writeEncrypt.AutoFlush = true;
                    try
                    {
                        DebugDump(writeEncrypt, "[UnhExc]");

                        DateTime dtStamp = DateTime.Now;
                        DebugDump(writeEncrypt, dtStamp.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                        // Trim strips leading and trailing whitespace, so an all-whitespace text
                        // gives an empty field; a null sErrFull throws here, and no file is
                        // written.
                        DebugDump(writeEncrypt, sErrFull.Trim());

                    }
                    finally
                    {
                        writeEncrypt.Close();
                        cryptoStream.Close();
                    }

                    byte[] bytesSess = memStream.ToArray();
                    memStream.Close();

                    string sessFilePath = Path.Combine(strataDataDir, "Debug3.dat");

                    // Opened without append, so each call replaces Debug3.dat, and only the latest
                    // error text remains until DbgInit folds it into Debug.dat.
                    using (StreamWriter writeFile = new StreamWriter(sessFilePath))
                    {
                        writeFile.Write(Convert.ToBase64String(bytesSess) + "*****");
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg3: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Appends an "[InsightUsage]" record to outfile under strataDataDir, built from two
        /// snapshots of the user's stat file. The snapshot "&lt;user&gt;b.stat" is read as the
        /// begin state and deleted. A fresh copy of "&lt;user&gt;.stat" takes its place and is read
        /// as the end state. CompareIStat turns the two states into the stats array the record is
        /// written from. The begin state must be read before the snapshot is deleted and copied
        /// again.
        /// </summary>
        public static void Dbg4(string strataDataDir, string outfile)
        {
            try
            {
                string dbgfileEnv = ConfigurationManager.AppSettings["DbgFile"];
                if (dbgfileEnv != null && dbgfileEnv.ToLower().Equals("off"))
                {
                    // Returning early has the same effect as the flag in the other methods: no
                    // file is read or written.
                    return;
                }

                // Both stat files sit in a "users" folder below strataDataDir and are named after
                // Environment.UserName; user "user1" gives "user1b.stat" and "user1.stat".
                string userName = Environment.UserName + "b.stat";
                string statDataFile = Path.Combine(strataDataDir, Path.Combine("users", userName));

                string userName2 = Environment.UserName + ".stat";
                string curStatDataFile = Path.Combine(strataDataDir, Path.Combine("users", userName2));

                string outFile = Path.Combine(strataDataDir, outfile);


                SortedList[] slBeginStats;
                // The previous snapshot is read before it is deleted below; that order is what
                // lets it serve as the begin state.
                ExtractIStat(statDataFile, out slBeginStats);

                if (File.Exists(statDataFile))
                {
                    File.Delete(statDataFile);
                }

                // Snapshot the current stat file
                bool fileCopied = false;
                // At most two attempts, each failed one followed by a sleep of REGEX_TIMEOUT_MS. A
                // failure followed by a success leaves ntry at 1, and processing goes on. Two
                // failures leave ntry at 2, and the method returns without writing, with the old
                // snapshot already deleted.
                int ntry = 0;
                int maxtry = 2;

                FileStream fsInput = null;

                while (!fileCopied && ntry < maxtry)
                {
                    try
                    {
                        // Opening with FileShare.Read fails when another handle already has the
                        // file open for writing, and while fsInput stays open no one can open it
                        // for writing. The copy is therefore taken from a file that no writer is
                        // changing.
                        fsInput = new FileStream(curStatDataFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                        File.Copy(curStatDataFile, statDataFile, true);
                        fileCopied = true;
                    }
                    catch (Exception ex)
                    {
                        ntry++;
                        Thread.Sleep(REGEX_TIMEOUT_MS);
                        Trace.WriteLine(string.Format("*** Failure to copy stats file in MSTrace.Dbg4: {0}", ex.Message));
                    }
                    finally
                    {
                        // fsInput is closed after every attempt, whether or not the copy
                        // succeeded.
                        if (fsInput != null)
                            fsInput.Close();
                    }
                }

                // Reached only when both attempts have failed.
                if (ntry >= maxtry)
                {
                    return;
                }

                SortedList[] slEndStats;
                // The end state is read from the fresh copy, not from the live file.
                ExtractIStat(statDataFile, out slEndStats);

                SortedList[] stats;
                CompareIStat(slBeginStats, slEndStats, out stats);

                // The record needs stats entries 0 to 4 to be non-null. If CompareIStat produces
                // fewer than five entries, the indexing here throws, and the outer catch ends the
                // method.
                if (stats == null || stats[0] == null || stats[1] == null || stats[2] == null || stats[3] == null || stats[4] == null)
                {
                    return;
                }

                // Each name list below is passed, with one stats entry and the string "0", to
                // DebugDumpIStat or DebugDumpIStatFloat.
                string[] ops = { "closeOpenCurveOp", "cmbFilePrefixOp", "combineSliceFileOp", "copyCurveZOp", "curveInfo",
                               "customGroups", "deleteCurveOp", "displayOptions", "drawBoxOp", "drawCircleOp",
                               "drawPolyOp", "estimateTime", "filterPointsOp", "filterSmoothOp", "filterSpikesOp",
                               "filterWallOp", "flipOp", "hideGeometry", "initial", "insertPause", "makePaths",
                               "mergeclipByGroupOp", "mergeCloseCurveOp", "mergeCurveOp", "mirrorCurvesOp", "mirrorCurvesOp2",
                               "moveCurveOp", "next", "offsetCurveOp", "previous", "redEyeQuoteOp", "seamControl",
                               "setupOp", "sliceSectionHOp", "sliceSectionVOp", "sliceSlice", "splitCurveOp", "stlAutoOrient",
                               "stlRotate", "stlScaleOp", "supportManual", "supportSupport", "trimclipCurveOp",
                               "trimCurveOp", "vertexCurveOp", "viewFitScale", "viewPanRotate"};

                string[] cmds = { "addGroupSelections",
                                            "advPathParameters",
                                            "applyUserComment",
                                            "buildJob",
                                            "buildTimeEstimate",
                                            "changeGroupParams",
                                            "checkForUpdates",
                                            "commitPause",
                                            "confirmSectionVCurve",
                                            "copyZ",
                                            "createNewGroup",
                                            "deleteCurve",
                                            "deleteCustomGroup",
                                            "deleteSlices",
                                            "deleteToolpath",
                                            "doCapture",
                                            "doCombineSliceFile",
                                            "doFinish",
                                            "doImportGroup",
                                            "doPrint",
                                            "doPrintSTL",
                                            "doRedEyeQuoteOp",
                                            "doSeamControl",
                                            "doSlice",
                                            "doSliceMW",
                                            "doSupports",
                                            "doToolpath",
                                            "drawClosePoly",
                                            "drawOK",
                                            "drawOpenPoly",
                                            "editCurveUndo",
                                            "editPopupMenu",
                                            "editPreferences",
                                            "editToolbar",
                                            "editToolPalette",
                                            "editVertex",
                                            "execStatus",
                                            "exitOrion",
                                            "exportGroupDlg",
                                            "fileCopyJob",
                                            "fileDeleteJob",
                                            "fileExport",
                                            "fileOpenJob",
                                            "fileSaveJob",
                                            "filterCurve",
                                            "flipPart",
                                            "getRedEyeEstimate",
                                            "help",
                                            "hideGeometry",
                                            "importGroupDlg",
                                            "latch",
                                            "loadStyle",
                                            "loadToolpath",
                                            "magicsRP",
                                            "mdlConfigure",
                                            "mergeclipGroup",
                                            "mergeCloseCurve",
                                            "mergeCurve",
                                            "mirrorCurves",
                                            "modelerSetup",
                                            "moveRotateCurves",
                                            "nextAutoOrient",
                                            "offsetCurve",
                                            "orientByFacet",
                                            "orientSTL",
                                            "pasteJob",
                                            "previewToolpath",
                                            "previewToolpathG",
                                            "previewToolpathZ",
                                            "progressParentMinimize",
                                            "removeGroupSelections",
                                            "repeatLastEditCommand",
                                            "reverseCurve",
                                            "rotateSTL",
                                            "saveStlReport",
                                            "saveStyle",
                                            "searchOrient",
                                            "sectionHPart",
                                            "sectionVPart",
                                            "sectionVUndo",
                                            "selectByColor",
                                            "selectByName",
                                            "selectDrawMenu",
                                            "selectGroupTemplate",
                                            "selectOrientBy",
                                            "selectSplitMenu",
                                            "showDeffile",
                                            "showJobLog",
                                            "showStlReport",
                                            "sliceAdvanced",
                                            "splitCurve",
                                            "startOrder",
                                            "startOrion",
                                            "supportsAdvanced",
                                            "trimclipCurve",
                                            "trimCurve",
                                            "unHideGeometry",
                                            "viewCustomFit",
                                            "viewOptions"};


                // Entries mix plain names with value-suffixed names such as "buildMode_draft" and
                // colon-joined ones such as "alt:support:perforate_true", all passed as given.
                string[] vars = { "autoloadGroupLibrary", "autoloadGroupLibraryFile", "autoloadStyle", "autoloadStyleFile",
                                         "defaultMeasureBox", "jobDirLocation", "toolbarSize", "uiFontSize",
                                         "processCmbState_count", "supportType_convex", "supportType_sparse",
                                         "supportType_basic", "supportType_surround", "supportType_breakaway",
                                         "alt:support:doubleFace_true", "alt:support:doubleFace_false", "alt:support:doubleBaseTop_true",
                                         "alt:support:doubleBaseTop_false", "supFacePerimeter_true", "supFacePerimeter_false",
                                         "alt:support:perforate_true", "alt:support:perforate_false", "partFillStyle_rasters",
                                         "partFillStyle_contours", "partInteriorStyle_solid", "partInteriorStyle_wide",
                                         "partInteriorStyle_sparse", "partInteriorStyle_semisparse", "partInteriorStyle_doublesparse",
                                         "partExposedStyle_Normal", "partExposedStyle_Fine", "buildModeCase_none",
                                         "buildModeCase_titanDraft", "buildModeCase_ultemThin", "buildModeCase_absBrick",
                                         "buildModeCase_absBrickFine", "buildMode_normal", "buildMode_draft", "buildMode_fine",
                                         "buildMode_thinwall", "buildMode_bri", "buildMode_brs", "fileOpen_STL", "fileOpen_AMF",
                                         "fileOpen_SJB"};

                // Each entry joins a statistic name and a suffix with a comma: "n", "sum" or
                // "sum2". Most names have all three suffixes, but the six success and error
                // counters have only ",n".
                string[] statNames = { "sliceSuccess,n", "sliceErrors,n",
                                          "supportSuccess,n", "supportErrors,n",
                                          "toolpathSuccess,n", "toolpathErrors,n",
                                          "xExtent,n", "xExtent,sum", "xExtent,sum2",
                                          "yExtent,n", "yExtent,sum", "yExtent,sum2",
                                          "zExtent,n", "zExtent,sum", "zExtent,sum2",
                                          "numFacet,n", "numFacet,sum", "numFacet,sum2",
                                          "numLevel,n", "numLevel,sum", "numLevel,sum2",
                                          "sliceTimePerSlice,n", "sliceTimePerSlice,sum", "sliceTimePerSlice,sum2",
                                          "supportTimePerSlice,n", "supportTimePerSlice,sum", "supportTimePerSlice,sum2",
                                          "toolpathTimePerSlice,n", "toolpathTimePerSlice,sum", "toolpathTimePerSlice,sum2",
                                          "customGroups,n", "customGroups,sum", "customGroups,sum2",
                                          "groupCurves,n", "groupCurves,sum", "groupCurves,sum2",
                                          "groupLevels,n", "groupLevels,sum", "groupLevels,sum2",
                                          "groupInSparse,n", "groupInSparse,sum", "groupInSparse,sum2",
                                          "groupAltFill,n", "groupAltFill,sum", "groupAltFill,sum2",
                                          "groupParallelRaster,n", "groupParallelRaster,sum", "groupParallelRaster,sum2",
                                          "groupChildOnly,n", "groupChildOnly,sum", "groupChildOnly,sum2"};


                // Same encrypt-into-memory setup as the other methods, without an enclosing if,
                // because the "off" case has already returned.
                byte[] key = new byte[32];
                byte[] IV = new byte[16];

                MemoryStream memStream = new MemoryStream();

                Rijndael cryptProvider = Rijndael.Create();

                CryptoStream cryptoStream;
                cryptoStream = new CryptoStream(memStream, cryptProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);

                StreamWriter writeEncrypt = new StreamWriter(cryptoStream);
                writeEncrypt.AutoFlush = true;
                try
                {
                    DebugDump(writeEncrypt, "[InsightUsage]");

                    DateTime dtStamp = DateTime.Now;
                    DebugDump(writeEncrypt, dtStamp.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

                    // After this constant field, each section starts with a label field, followed
                    // by the output of its dump helper.
                    DebugDump(writeEncrypt, "1.1");
           
                    DebugDump(writeEncrypt, "InsightOps");
                    // stats[0] goes with ops, stats[1] with cmds, stats[3] with vars and stats[4]
                    // with statNames; only stats[4] uses the float variant.
                    DebugDumpIStat(writeEncrypt, stats[0], ops, "0");

                    DebugDump(writeEncrypt, "InsightCmds");
                    DebugDumpIStat(writeEncrypt, stats[1], cmds, "0");

                    DebugDump(writeEncrypt, "InsightVars");
                    DebugDumpIStat(writeEncrypt, stats[3], vars, "0");

                    DebugDump(writeEncrypt, "InsightStats");
                    DebugDumpIStatFloat(writeEncrypt, stats[4], statNames, "0");

                }
                finally
                {
                    writeEncrypt.Close();
                    cryptoStream.Close();
                }

                byte[] bytesSess = memStream.ToArray();
                memStream.Close();

                // Appended with no size cap, unlike Debug2.dat, Debug5.dat and Debug12.dat.
                using (StreamWriter writeFile = new StreamWriter(outFile, true))
                {
                    writeFile.Write(Convert.ToBase64String(bytesSess) + "*****");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg4: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Appends a "[PP]" record to Debug5.dat, with the same 10 MiB cap as Dbg2. Unlike the
        /// other records, it has no timestamp or constant field, only the tag and partSummaryInfo.
        /// </summary>
        public static void Dbg5(string strataDataDir, string partSummaryInfo)
        {
            try
            {
                bool dbgfile = true;
                string dbgfileEnv = ConfigurationManager.AppSettings["DbgFile"];
                if (dbgfileEnv != null && dbgfileEnv.ToLower().Equals("off"))
                {
                    dbgfile = false;
                }

                if (dbgfile)
                {

                    byte[] key = new byte[32];
                    byte[] IV = new byte[16];

                    MemoryStream memStream = new MemoryStream();

                    Rijndael cryptProvider = Rijndael.Create();

                    CryptoStream cryptoStream;
                    cryptoStream = new CryptoStream(memStream, cryptProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);

                    StreamWriter writeEncrypt = new StreamWriter(cryptoStream);
                    writeEncrypt.AutoFlush = true;
                    try
                    {
                        DebugDump(writeEncrypt, "[PP]");

                        // partSummaryInfo is the only field after the tag, and it is not written
                        // by DebugDump.
                        DebugDumpWithInternalDelims(writeEncrypt, partSummaryInfo);
                    }
                    finally
                    {
                        writeEncrypt.Close();
                        cryptoStream.Close();
                    }

                    byte[] bytesSess = memStream.ToArray();
                    memStream.Close();

                    string sessFilePath = Path.Combine(strataDataDir, "Debug5.dat");

                    FileInfo fiSessFile = new FileInfo(sessFilePath);
                    // Same cap rule as Dbg2: at or above 10485760 bytes, the record is dropped
                    // until DbgInit folds the file into Debug.dat and deletes it.
                    if (!fiSessFile.Exists || (fiSessFile.Exists && fiSessFile.Length < 10485760))
                    {
                        using (StreamWriter writeFile = new StreamWriter(sessFilePath, true))
                        {
                            writeFile.Write(Convert.ToBase64String(bytesSess) + "*****");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg5: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Passes the data directory, the file name "Debug10.dat", the tag "[STL]" and stlInfo to
        /// DbgX; any exception thrown by DbgX is caught here and traced.
        /// </summary>
        public static void Dbg10(string strataDataDir, string stlInfo)
        {
            try
            {
                DbgX(strataDataDir, "Debug10.dat", "[STL]", stlInfo);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg10: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Appends a "[CMBOutME]" record to Debug12.dat with the same 10 MiB cap as Dbg2. Each of
        /// the five per-extruder arrays must hold at least numExtruders elements, and the string
        /// arrays must have no nulls in that range; otherwise the loop throws, and no record is
        /// written. A numExtruders of 0 or less writes the count but no per-extruder fields.
        /// </summary>
        public static void Dbg12(string strataDataDir,
            string machineType,double sliceHeight, double[,] boundingBox, double timeEstimate, bool useSacPart, 
            double sacHeight, bool useFullHeight, string partBuildStyle, 
            bool confidentialFlag, int towerType, 
            int numPartsInPack, int numExtruders, int[] materialIDs, string[] materialNames, string[] materialFamilies, double[] materialVols, string[] nozzles )
        {
            try
            {
                bool dbgfile = true;
                string dbgfileEnv = ConfigurationManager.AppSettings["DbgFile"];
                if (dbgfileEnv != null && dbgfileEnv.ToLower().Equals("off"))
                {
                    dbgfile = false;
                }

                if (dbgfile)
                {

                    byte[] key = new byte[32];
                    byte[] IV = new byte[16];

                    MemoryStream memStream = new MemoryStream();

                    Rijndael cryptProvider = Rijndael.Create();

                    CryptoStream cryptoStream;
                    cryptoStream = new CryptoStream(memStream, cryptProvider.CreateEncryptor(key, IV), CryptoStreamMode.Write);

                    StreamWriter writeEncrypt = new StreamWriter(cryptoStream);
                    writeEncrypt.AutoFlush = true;
                    try
                    {
                        DebugDump(writeEncrypt, "[CMBOutME]");

                        DateTime dtStamp = DateTime.Now;
                        DebugDump(writeEncrypt, dtStamp.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

                        // The constant "1.0" comes third, after the tag and timestamp, like "1.3"
                        // in Dbg2's record.
                        DebugDump(writeEncrypt, "1.0");   

                        DebugDump(writeEncrypt, machineType);
                        DebugDump(writeEncrypt, FormatFloat(sliceHeight));

                        for (int j = 0; j <= 1; ++j)
                        {
                            DebugDump(writeEncrypt, string.Format("{0},{1},{2}", FormatFloat(boundingBox[j, 0]), FormatFloat(boundingBox[j, 1]), FormatFloat(boundingBox[j, 2])));
                        }
                        DebugDump(writeEncrypt, FormatFloat(timeEstimate));
                        DebugDump(writeEncrypt, Convert.ToInt32(useSacPart).ToString());
                        DebugDump(writeEncrypt, FormatFloat(sacHeight));
                        DebugDump(writeEncrypt, Convert.ToInt32(useFullHeight).ToString());

                        DebugDump(writeEncrypt, partBuildStyle);
                        DebugDump(writeEncrypt, Convert.ToInt32(confidentialFlag).ToString());
                        DebugDump(writeEncrypt, towerType.ToString());

                        // The part count and the extruder count come before the per-extruder
                        // groups, so the number of groups that follow is stated in the record.
                        DebugDump(writeEncrypt, numPartsInPack.ToString());
                        DebugDump(writeEncrypt, numExtruders.ToString());
                        // Each extruder adds five fields in the order ID, name, family, volume,
                        // nozzle, so two extruders give ten fields after the count.
                        for (int i = 0; i < numExtruders; i++)
                        {
                            DebugDump(writeEncrypt, materialIDs[i].ToString());
                            DebugDump(writeEncrypt, materialNames[i].ToString());
                            DebugDump(writeEncrypt, materialFamilies[i].ToString());
                            DebugDump(writeEncrypt, materialVols[i].ToString());
                            DebugDump(writeEncrypt, nozzles[i].ToString());
                        }
                    }
                    finally
                    {
                        writeEncrypt.Close();
                        cryptoStream.Close();
                    }

                    byte[] bytesSess = memStream.ToArray();
                    memStream.Close();

                    string sessFilePath = Path.Combine(strataDataDir, "Debug12.dat");

                    FileInfo fiSessFile = new FileInfo(sessFilePath);
                    // Same cap rule as Dbg2; records past 10485760 bytes are dropped until DbgInit
                    // folds Debug12.dat into Debug.dat.
                    if (!fiSessFile.Exists || (fiSessFile.Exists && fiSessFile.Length < 10485760))
                    {
                        using (StreamWriter writeFile = new StreamWriter(sessFilePath, true))
                        {
                            writeFile.Write(Convert.ToBase64String(bytesSess) + "*****");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("** Exception caught in MSTrace.Dbg12: {0}", ex.Message));
            }
        }
        /// <summary>
        /// Three decimals in the invariant culture, so 1.23456 gives "1.235" and 2 gives "2.000",
        /// always with '.' as the decimal separator.
        /// </summary>
        private static string FormatFloat(double dblNumber)
        {
            string fmt = "F3";
            return dblNumber.ToString(fmt, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes one field: the text with every '|' replaced by '*', then a '|', so "a|b" becomes
        /// "a*b|". Replacing the delimiter keeps each value inside one field, so splitting on '|'
        /// gives back the same fields that were written. A null string throws
        /// NullReferenceException at Replace.
        /// </summary>
        private static void DebugDump(StreamWriter sw, string sTextToDump)
        {
            char delim = '|';
            char replChar = '*';
            sw.Write(string.Format("{0}{1}", sTextToDump.Replace(delim, replChar), delim));
        }

    }
}
