/*
 * This is a debug trace helper class.  In this app, the Trace class has
 * been enabled (TRACE conditional symbol defined) so that methods relating
 * to this class will be included in the build.
 * 
 * The app config file must have a switch named "LogFile" for controlling 
 * trace log output.  The output log file is flushed after every Write
 * when AutoFlush is on.  
 * 
 */

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization; // for the invariant culture
using System.Configuration;
using System.Text;
using System.Text.RegularExpressions;

namespace ModelServerTypes
{

	public partial class MSTrace
	{
        #region JobLog Parsing: ParseJobLogContents, DumpJobLog, etc.
        /// <summary>
        /// Fills three outputs from the job log at fname and reads nothing back from them. The
        /// outputs are the counts and system state in modelerSystemInfo, the finished jobs in
        /// jobList, and history strings in file order. Each line is sent to a handler by its "$"
        /// prefix. Job lines build up a record in currJob, and that record goes to jobList only
        /// when a later job line closes it and PastHWMJob accepts it against jobLogHWM. A job still
        /// open when the file ends is not added.
        /// </summary>
        public static void ParseJobLogContents(String modelerName, long jobLogHWM, String folder, String fname, out ModelerSystemInfo modelerSystemInfo, out List<JobInfo> jobList, out List<String> modelerHistoryCmds)
        {
            SortedList<long, String> jobLog = new SortedList<long, String>();
            // The outputs are created before the try block. A caller therefore gets empty,
            // non-null lists and a fresh ModelerSystemInfo when the file is missing, and partial
            // results when an exception stops the parse.
            modelerSystemInfo = new ModelerSystemInfo();
            jobList = new List<JobInfo>();
            modelerHistoryCmds = new List<String>();
            try
            {
                if (!File.Exists(fname))
                {
                    System.Diagnostics.Trace.WriteLine("MSTraceJL ParseJobLog - file: [" + fname + "] in folder: [" + folder + "] not found for modeler: [" + modelerName + "]");
                    return;
                }
                StreamReader jobLogFile = new StreamReader(fname);
                String line;
                JobInfo currJob = new JobInfo();
                long lineNo = 0;
                // Regex.CacheSize is a static, process-wide setting. It changes how many patterns
                // the static Regex methods keep cached for the whole application, not only for the
                // handlers called from this loop.
                System.Text.RegularExpressions.Regex.CacheSize = 45; // try to avoid overflow when .NET decides to dispose "old" Regex's
                while ((line = jobLogFile.ReadLine()) != null)
                {
                    // A line that HasMatchingBraces rejects is dropped before anything else
                    // happens. It is not stored in jobLog, not counted in any modelerSystemInfo
                    // total, and never reaches a handler.
                    if (!HasMatchingBraces(line))
                    {
                        continue;
                    }
                    // lineNo advances only for kept lines. The keys in jobLog therefore run 0, 1,
                    // 2, ... with no gaps, even when rejected lines sit between kept ones.
                    jobLog.Add(lineNo, line); lineNo++;
                    // Any line beginning "$job" is handled inside this branch. Because each of the
                    // four job prefixes below differs before its end, testing them in this order
                    // never sends a line to the wrong handler. A "$job" line that matches none of
                    // them only raises JobOtherCount.
                    if (line.StartsWith("$job")) // Catches job as well as jobBuild at beginning
                    {
                        if (line.StartsWith("$jobStartCmd"))
                        {
                            // A start line always begins a new record. If currJob already holds
                            // any of the four times, it is closed first. For example, the sequence
                            // Start, BuildStart, BuildDone, Start hands the first record to
                            // PastHWMJob when the second Start arrives.
                            if (!(currJob.DoneTime.Equals("") && currJob.EndBuildTime.Equals("") && currJob.StartBuildTime.Equals("") && currJob.StartTime.Equals("")))
                            {
                                if (PastHWMJob(currJob, jobLogHWM)) jobList.Add(currJob);
                                currJob = new JobInfo();
                            }
                            currJob.JobStartCmd(line);
                            modelerSystemInfo.JobStartCount += 1;
                            continue;
                        }
                        else if (line.StartsWith("$jobBuildStartCmd"))
                        {
                            // StartTime is not tested here, so a build start that follows a start
                            // line joins the same job. A record that already has a build start,
                            // build end or done time is closed first, and the build start then
                            // opens a new record.
                            if (!(currJob.DoneTime.Equals("") && currJob.EndBuildTime.Equals("") && currJob.StartBuildTime.Equals("")))
                            {
                                if (PastHWMJob(currJob, jobLogHWM)) jobList.Add(currJob);
                                currJob = new JobInfo();
                            }
                            currJob.JobBuildStartCmd(line);
                            modelerSystemInfo.JobBuildStartCount += 1;
                            continue;
                        }
                        else if (line.StartsWith("$jobBuildDoneCmd"))
                        {
                            // If the record already has a done time, it is closed and replaced,
                            // and this build-done line is dropped: it is neither applied to the
                            // new record nor counted. The line is applied and counted only when
                            // the record has a start or build-start time.
                            if (!currJob.DoneTime.Equals(""))
                            {
                                if (PastHWMJob(currJob, jobLogHWM)) jobList.Add(currJob);
                                currJob = new JobInfo();
                            }
                            else if (!(currJob.StartTime.Equals("") && currJob.StartBuildTime.Equals("")))
                            {
                                currJob.JobBuildDoneCmd(line);
                                modelerSystemInfo.JobBuildDoneCount += 1;
                            }
                            continue;
                        }
                        else if (line.StartsWith("$jobDoneCmd"))
                        {
                            // A done line is ignored and left uncounted when the record has no
                            // start, build-start or build-end time. Otherwise it completes the
                            // record, which is closed at once so that the next job line starts
                            // fresh.
                            if (!(currJob.StartTime.Equals("") && currJob.StartBuildTime.Equals("") && currJob.EndBuildTime.Equals("")))
                            {
                                currJob.JobDoneCmd(line);
                                modelerSystemInfo.JobDoneCount += 1;
                                // The counters above rise for every accepted command, whatever
                                // PastHWMJob decides. So the totals describe the whole file, while
                                // jobList holds only the records that PastHWMJob accepts for
                                // jobLogHWM.
                                if (PastHWMJob(currJob, jobLogHWM)) jobList.Add(currJob);
                                currJob = new JobInfo();
                            }
                            continue;
                        }
                        else
                        {
                            modelerSystemInfo.JobOtherCount += 1;
                            continue;
                        }
                    }
                    else if (line.StartsWith("$power"))
                    {
                        // Each history-producing handler returns a string, and an empty string
                        // means nothing is recorded. A "$power" line that is neither up nor down
                        // is only traced and adds no history entry.
                        String historyCmd = "";
                        if (line.StartsWith("$powerUpCmd"))
                        {
                            // The modeler type is looked up again from the phone-home list for
                            // every power-up line. Filament load and unload lines below get it the
                            // same way.
                            historyCmd = modelerSystemInfo.PowerUpCmd(line, PHModelerFile.GetPHModelerHWM(modelerName).ModelerType, jobLogHWM);
                        }
                        else if (line.StartsWith("$powerDownCmd"))
                        {
                            historyCmd = modelerSystemInfo.PowerDownCmd(line, jobLogHWM);
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine(String.Format("MSTrace Unrecognized Power command: [{0}]", new object[] { line }));
                        }
                        // History strings are added in the order their lines appear in the file,
                        // so modelerHistoryCmds keeps the log's sequence.
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$queue"))
                    {
                        // Queue, software update, calibration and maintenance lines only update
                        // modelerSystemInfo and never produce history.
                        modelerSystemInfo.QueueCmd(line);
                        continue;
                    }
                    else if (line.StartsWith("$systemPause"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.SystemPauseCmd(line, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$userPause"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.UserPauseCmd(line, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$userResume"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.UserResumeCmd(line, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$filamentLoad"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.FilamentLoadCmd(line, PHModelerFile.GetPHModelerHWM(modelerName).ModelerType, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$filamentUnload"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.FilamentUnloadCmd(line, PHModelerFile.GetPHModelerHWM(modelerName).ModelerType, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$softwareUpdate"))
                    {
                        modelerSystemInfo.SoftwareUpdateCmd(line);
                        continue;
                    }
                    else if (line.StartsWith("$change"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.ChangeSystemTimeCmd(line, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$calibration"))
                    {
                        modelerSystemInfo.CalibrationCmd(line);
                        continue;
                    }
                    else if (line.StartsWith("$warning"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.WarningCmd(line, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$error"))
                    {
                        String historyCmd = "";
                        historyCmd = modelerSystemInfo.ErrorCmd(line, jobLogHWM);
                        if (!historyCmd.Equals("")) modelerHistoryCmds.Add(historyCmd);
                        continue;
                    }
                    else if (line.StartsWith("$maintenanceStart"))
                    {
                        modelerSystemInfo.MaintenanceStartCmd(line);
                        continue;
                    }
                    else if (line.StartsWith("$maintenanceEnd"))
                    {
                        modelerSystemInfo.MaintenanceEndCmd(line);
                        continue;
                    }
                    else
                    {
                        // Every remaining line ends up here, including lines that do not start
                        // with "$" at all.
                        modelerSystemInfo.OtherCmd(line);
                        continue;
                    }
                } // end of while loop
                // The reader is closed only when the loop reaches the end of the file normally.
                jobLogFile.Close();
                //
                // Now decide if we want to update the phone home modeler list
                // holding serial numbers for modelers.
                //
                if (PHModelerFile.IsPhoneHomeModeler(modelerName))
                {
                    PHModelerHWM pmHWM = PHModelerFile.GetPHModelerHWM(modelerName);
                    String name = pmHWM.ModelerName;
                    String ip = pmHWM.ModelerIP;
                    String curr_sn = pmHWM.ModelerSN;
                    String mType = pmHWM.ModelerType;
                    // If the stored serial number fails PossibleSerialNumber, the list entry is
                    // rewritten with the parsed one, and the entry's other fields are copied over
                    // as strings. This happens only when the parsed serial number passes the
                    // check; if both fail, nothing changes and the mismatch is only traced.
                    if (!PossibleSerialNumber(curr_sn))
                    {
                        if (PossibleSerialNumber(modelerSystemInfo.SN_orig))
                        {
                            PHModelerFile.AddPhoneHomeModelerListEntry(name, modelerSystemInfo.SN_orig, mType, ip,
                                pmHWM.LastGotStatus.ToString(),pmHWM.LastGotJobLog.ToString(),pmHWM.JobLogHWM.ToString());
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine(String.Format("MSTraceJL - ParseJobLogContents - both candidate serial numbers are bad! Parsed from log: [{0}], from debug file: [{1}]",curr_sn,modelerSystemInfo.SN_orig));
                        }
                    }
                    else if (!modelerSystemInfo.SN_orig.Equals(pmHWM.ModelerSN))
                    {
                        if (!PossibleSerialNumber(modelerSystemInfo.SN_orig))
                        {
                            modelerSystemInfo.SN_orig = pmHWM.ModelerSN;
                        }
                    }
                }
                else
                {
                    // A modeler missing from the list skips the reconciliation step, but the
                    // parsed outputs are still returned.
                    System.Diagnostics.Trace.WriteLine("MS ParseJobLog - HOW IS Modeler [" + modelerName + "] NOT IN LIST?");
                }
            }
            catch (Exception e)
            {
                // Any exception, whether from reading or from a handler, ends the parse. The
                // outputs keep what had been gathered up to that point.
                System.Diagnostics.Trace.WriteLine("** Exception caught in MSTrace ParseJobLog for modeler: [" + modelerName + "], message: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Builds text report lines from results that ParseJobLogContents has already produced. The
        /// lines go into an array of string lists, one list per category. The check that the
        /// modeler is a phone-home modeler sits outside the try block, so that failure reaches the
        /// caller as an exception. Later failures are only traced and can leave ilist partly
        /// filled.
        /// </summary>
        public static void DumpJobLog(String modelerName, long jobLogHWM, String folder, String fname, ModelerSystemInfo modelerSystemInfo, List<JobInfo> jobList, out List<String>[] ilist)
        {
            if (!PHModelerFile.IsPhoneHomeModeler(modelerName))
            {
                throw new Exception(String.Format("Modeler: [{0}] is not a phone home modeler. Check the debugA.dat file.", new object[] { modelerName }));
            }
            ilist = null;
            try
            {
                List<String> as1 = new List<String>();
                List<String> as2 = new List<String>();
                List<String> as3 = new List<String>();
                List<String> as4 = new List<String>();
                List<String> as5 = new List<String>();
                List<String> as6 = new List<String>();
                List<String> as7 = new List<String>();
                List<String> as8 = new List<String>();
                List<String> as9 = new List<String>();
                List<String> as10 = new List<String>();
                List<String> as11 = new List<String>();
                List<String> as12 = new List<String>();
                // Indices 0 to 11 are filled below, so _JobLogCategories must be at least 12. A
                // shorter array throws IndexOutOfRangeException, which the catch traces after
                // ilist has already been assigned.
                ilist = new List<String>[_JobLogCategories];
                // The slots hold, in order: jobs, power and identity, queue, pauses, filament,
                // software updates, time changes, calibration, warnings, errors, maintenance, and
                // other lines.
                ilist[0] = as1; ilist[1] = as2; ilist[2] = as3; ilist[3] = as4;
                ilist[4] = as5; ilist[5] = as6; ilist[6] = as7; ilist[7] = as8;
                ilist[8] = as9; ilist[9] = as10; ilist[10] = as11; ilist[11] = as12;
                // Diff is ups minus downs. For example, 10 power-ups and 9 power-downs report Diff
                // 1.
                as2.Add(String.Format("Number of PowerUp Cmds: {0}; PowerDown Cmds: {1}; Diff: {2}", new object[] { 
										modelerSystemInfo.PowerUpCmds, modelerSystemInfo.PowerDownCmds, modelerSystemInfo.PowerUpCmds - modelerSystemInfo.PowerDownCmds }));

                as2.Add(String.Format("System SN orig: [{0}]", new object[] { modelerSystemInfo.SN_orig }));
                as2.Add(String.Format("System SN stored: [{0}]", new object[] { modelerSystemInfo.SN_stored }));
                as2.Add(String.Format("Firmware version: [{0}]; build: [{1}]", new object[] { modelerSystemInfo.Version, modelerSystemInfo.Build }));
                if (PHModelerFile.IsPhoneHomeModeler(modelerName))
                {
                    PHModelerHWM phmm = PHModelerFile.GetPHModelerHWM(modelerName);
                    String name = phmm.ModelerName;
                    String ip = phmm.ModelerIP;
                    String sn = phmm.ModelerSN;
                    String mType = phmm.ModelerType;
                    // Unlike the parser, this step writes SN_orig into the list without checking
                    // it first. The entry is then read again so that the ModelerInfo line shows
                    // the serial number now stored.
                    if (!PossibleSerialNumber(sn))
                    {
                        PHModelerFile.AddPhoneHomeModelerListEntry(name, modelerSystemInfo.SN_orig, mType, ip,
                                phmm.LastGotStatus.ToString(), phmm.LastGotJobLog.ToString(), phmm.JobLogHWM.ToString());
                        phmm = PHModelerFile.GetPHModelerHWM(modelerName);
                        sn = phmm.ModelerSN;
                    }
                    as2.Add(String.Format("ModelerInfo Name: [{0}], IP: [{1}], SerialNumber: [{2}], Type: [{3}]", new object[] { name,ip,sn,mType }));

                    // Diff is resumes minus system pauses minus user pauses. For example, 2 system
                    // pauses, 3 user pauses and 4 resumes give -1.
                    as4.Add(String.Format("Number of SystemPauses: {0}; UserPauses Cmds: {1}; UserResumes: {2}; Diff: {3}", new object[] { 
										modelerSystemInfo.SystemPauseCmds, modelerSystemInfo.UserPauseCmds, modelerSystemInfo.UserResumeCmds, modelerSystemInfo.UserResumeCmds-modelerSystemInfo.SystemPauseCmds-modelerSystemInfo.UserPauseCmds }));

                    as5.Add(String.Format("Number of FilamentLoads: {0}; FilamentUnloads: {1}; Diff: {2}", new object[] { 
										modelerSystemInfo.FilamentLoadCmds, modelerSystemInfo.FilamentUnloadCmds, modelerSystemInfo.FilamentLoadCmds - modelerSystemInfo.FilamentUnloadCmds }));

                    as6.Add(String.Format("Number of SoftwareUpdate Cmds: {0}", new object[] { modelerSystemInfo.SoftwareUpdateCmds }));

                    as7.Add(String.Format("System time set {0} times.", new object[] { modelerSystemInfo.ChangeSystemTimeCmds }));

                    as3.Add(String.Format("Discarded Queue Cmds: {0}.", new object[] { modelerSystemInfo.QueueCmds }));

                    as8.Add(String.Format("Calibration Cmds: {0}.", new object[] { modelerSystemInfo.CalibrationCmds }));

                    as9.Add(String.Format("Number of warnings: {0}.", new object[] { modelerSystemInfo.WarningCount }));

                    as10.Add(String.Format("Number of errors: {0}.", new object[] { modelerSystemInfo.ErrorCount }));

                    as11.Add(String.Format("Number of Maintenance Cmds Start: {0}; End: {1}; Diff: {2}", new object[] {
										modelerSystemInfo.MaintenanceStartCmds, modelerSystemInfo.MaintenanceEndCmds, modelerSystemInfo.MaintenanceStartCmds-modelerSystemInfo.MaintenanceEndCmds }));

                    as12.Add(String.Format("Number of other strings: {0}.", new object[] { modelerSystemInfo.OtherCount }));
                    // The summary line is added before the loop, so it is always the first entry
                    // in slot 0. Each job then adds two more lines after it.
                    as1.Add(String.Format("Number of Job Starts: {0}; BuildStarts: {1}; BuildDones: {2}; Dones: {3}; Others: {4}", new object[] { 
                            modelerSystemInfo.JobStartCount, modelerSystemInfo.JobBuildStartCount, modelerSystemInfo.JobBuildDoneCount, modelerSystemInfo.JobDoneCount, modelerSystemInfo.JobOtherCount }));
                    String del = "|";
                    StringBuilder sb = new StringBuilder();
                    foreach (JobInfo ji in jobList)
                    {
                        // The builder is reused, so its length is reset for each job before that
                        // job's fields are appended.
                        sb.Length = 0;
                        // A NumBays value of exactly "0" selects a layout of fixed columns built
                        // from the "Orig" fields, with an empty column after the owner and no line
                        // ending. Any other string, including "00" or an empty value, selects the
                        // stored layout with bay and nozzle fragments.
                        if (ji.NumBays == "0")
                        {
                            sb.Append(modelerSystemInfo.SN_orig);
                            sb.Append(del);
                            sb.Append(ji.NameOrig);
                            sb.Append(del);
                            sb.Append(ji.OwnerOrig);
                            sb.Append(del);
                            sb.Append(del);
                            sb.Append(ji.DurationEstimate);
                            sb.Append(del);
                            sb.Append(ji.ModelMaterial);
                            sb.Append(del);
                            sb.Append(ji.ModelTip);
                            sb.Append(del);
                            sb.Append(ji.ModelMaterialEstimate);
                            sb.Append(del);
                            sb.Append(ji.SupportMaterial);
                            sb.Append(del);
                            sb.Append(ji.SupportTip);
                            sb.Append(del);
                            sb.Append(ji.SupportMaterialEstimate);
                            sb.Append(del);
                            sb.Append(ji.CompletionStatus);
                            sb.Append(del);
                            sb.Append(ji.NumPartsInPack);
                            sb.Append(del);
                            sb.Append(ji.DurationActual);
                            sb.Append(del);
                            sb.Append(ji.ModelMaterialActual);
                            sb.Append(del);
                            sb.Append(ji.SupportMaterialActual);
                            sb.Append(del);
                            sb.Append(ji.StartTime);
                            sb.Append(del);
                            sb.Append(ji.StartBuildTime);
                            sb.Append(del);
                            sb.Append(ji.EndBuildTime);
                            sb.Append(del);
                            sb.Append(ji.DoneTime);
                            sb.Append(del);
                            // Formatting with the invariant culture keeps the offset's text the
                            // same whatever the machine's regional settings are.
                            sb.Append(phmm.ModelerTimeOffset.ToString(CultureInfo.InvariantCulture));
                            sb.Append(del);
                            sb.Append(ji.PartMatlStatus1);
                            sb.Append(del);
                            sb.Append(ji.PartMatlStatus2);
                            sb.Append(del);
                            sb.Append(ji.SupportMatlStatus1);
                            sb.Append(del);
                            sb.Append(ji.SupportMatlStatus2);
                            sb.Append(del);
                            sb.Append(ji.PartSerialBuildStartOrig);
                            sb.Append(del);
                            sb.Append(ji.PartLotBuildStart);
                            sb.Append(del);
                            sb.Append(ji.ModelMaterialAtStart);
                            sb.Append(del);
                            sb.Append(ji.SupportSerialBuildStartOrig);
                            sb.Append(del);
                            sb.Append(ji.SupportLotBuildStart);
                            sb.Append(del);
                            sb.Append(ji.SupportMaterialAtStart);
                            sb.Append(del);
                            sb.Append(ji.PartSerialBuildDoneOrig);
                            sb.Append(del);
                            sb.Append(ji.PartLotBuildDone);
                            sb.Append(del);
                            sb.Append(ji.ModelMaterialAtFinish);
                            sb.Append(del);
                            sb.Append(ji.SupportSerialBuildDoneOrig);
                            sb.Append(del);
                            sb.Append(ji.SupportLotBuildDone);
                            sb.Append(del);
                            sb.Append(ji.SupportMaterialAtFinish);
                            sb.Append(del);
                            sb.Append(ji.PartSingleSpoolVolumeStart);
                            sb.Append(del);
                            sb.Append(ji.PartSingleSpoolVolumeDone);
                            sb.Append(del);
                            sb.Append(ji.SupportSingleSpoolVolumeStart);
                            sb.Append(del);
                            sb.Append(ji.SupportSingleSpoolVolumeDone);
                            sb.Append(del);
                            sb.Append(ji.SliceHeight);
                        }
                        else
                        {
                            sb.Append(modelerSystemInfo.SN_stored);
                            sb.Append(del);
                            sb.Append(ji.NameStored);
                            sb.Append(del);
                            sb.Append(ji.OwnerStored);
                            sb.Append(del);
                            sb.Append(ji.StartTime);
                            sb.Append(del);
                            sb.Append(ji.StartBuildTime);
                            sb.Append(del);
                            sb.Append(ji.EndBuildTime);
                            sb.Append(del);
                            sb.Append(ji.DoneTime);
                            sb.Append(del);
                            sb.Append(ji.DurationEstimate);
                            sb.Append(del);
                            sb.Append(ji.DurationActual);
                            sb.Append(del);
                            sb.Append(ji.NumberOfExtruders);
                            sb.Append(del);
                            sb.Append(ji.NumBays);
                            sb.Append(del);
                            sb.Append(ji.NumPartsInPack);
                            sb.Append(del);
                            sb.Append(ji.OvenTempOffset);
                            sb.Append(del);
                            sb.Append(ji.PartBuildStyle);
                            sb.Append(del);
                            sb.Append(ji.SystemMode);
                            sb.Append(del);
                            sb.Append(ji.CmbLock);
                            sb.Append(del);
                            sb.Append(ji.Guid);
                            sb.Append(del);
                            sb.Append(ji.CompletionStatus);
                            sb.Append(del);
                            sb.Append(phmm.ModelerTimeOffset.ToString(CultureInfo.InvariantCulture));
                            sb.Append(del);
                            // TryParse leaves the value at 0 when the text is not a number. In
                            // that case only BayA and Nozzle1 are written, and no more than four
                            // of each kind are ever written.
                            Int32 numBaysInt_, numNozzlesInt_;
                            Int32.TryParse(ji.NumBays, out numBaysInt_);
                            Int32.TryParse(ji.NumberOfExtruders, out numNozzlesInt_);
                            // Every bay fragment is followed by a delimiter, so the bay section
                            // always ends with "|" before Nozzle1. For example, NumBays "3" yields
                            // A|B|C| and then the nozzle fragments.
                            sb.Append(ji.BayA.FragmentOutput());
                            sb.Append(del);
                            if (numBaysInt_ > 1)
                            {
                                sb.Append(ji.BayB.FragmentOutput());
                                sb.Append(del);
                            }
                            if (numBaysInt_ > 2)
                            {
                                sb.Append(ji.BayC.FragmentOutput());
                                sb.Append(del);
                            }
                            if (numBaysInt_ > 3)
                            {
                                sb.Append(ji.BayD.FragmentOutput());
                                sb.Append(del);
                            }
                            // Nozzle fragments take a delimiter before them instead of after, so
                            // the last nozzle has none. For example, NumberOfExtruders "2" yields
                            // N1|N2.
                            sb.Append(ji.Nozzle1.FragmentOutput());
                            if (numNozzlesInt_ > 1)
                            {
                                sb.Append(del);
                                sb.Append(ji.Nozzle2.FragmentOutput());
                            }
                            if (numNozzlesInt_ > 2)
                            {
                                sb.Append(del);
                                sb.Append(ji.Nozzle3.FragmentOutput());
                            }
                            if (numNozzlesInt_ > 3)
                            {
                                sb.Append(del);
                                sb.Append(ji.Nozzle4.FragmentOutput());
                            }
                            // Only this layout ends with a line ending, so the string built here
                            // finishes with a newline while the "0" layout does not.
                            sb.AppendLine();
                        }
                        as1.Add("JobInfoFragment: " + sb.ToString());
                        // Each job thus adds its delimited fragment and then its formatted
                        // description to slot 0.
                        as1.Add("JobInfo: " + ji.JobInfoAsFormattedString());
                    } // for
                } // if phone home modeler
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("** Exception caught in MSTrace - MSTraceJL - DumpJobLog: {0}", new object[] { e.Message }));
            }
        } // DumpJobLog
        #endregion

        #region pInvoke and OS helper methods
	    /// <summary>
	    /// Returns the service-pack text from GetVersionEx, or a fixed message when that text is
	    /// empty. The call's return value is not checked.
	    /// </summary>
	    private static String GetServicePack()
		{
			OSVERSIONINFO osVersionInfo = new OSVERSIONINFO();
			// GetVersionEx reads dwOSVersionInfoSize to learn which structure it was given, so the
			// field must hold the marshalled size before the call.
			osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
			MSTrace.GetVersionEx(ref osVersionInfo);
        	return osVersionInfo.szCSDVersion == "" ? "No Service Pack Installed" : osVersionInfo.szCSDVersion;
		}
        /// <summary>
        /// Returns the workstation's major and minor version through netapi32. Version 0.0 is
        /// returned under Mono and whenever NetWkstaGetInfo fails, so callers should treat 0.0 as
        /// unknown.
        /// </summary>
        public static Version GetOSMajorMinorVersion()
        {
            // netapi32 is Windows-only; under Mono the version is "unknown".
            if (Type.GetType("Mono.Runtime") != null)
            {
                return new Version(0, 0);
            }
            IntPtr ptr = IntPtr.Zero;

            // Call the native function NetWkstaGetInfo passing in the parameters
            int result = NetWkstaGetInfo(null, // Local box
                                          100,  // XP+ & NT+ version
                                          out ptr);

            //Check the result. 0 = Success, otherwise Failure
            if (result != 0)
            {
                return new Version(0, 0); // We have a problem that we must report off
            }
            // At this stage lets process the return struct in ptr and
            // return the struct into WKSTA_INFO_100

            WKSTA_INFO_100 osVersionInfo = (WKSTA_INFO_100)Marshal.PtrToStructure(ptr, typeof(WKSTA_INFO_100));
            int majorVersion = osVersionInfo.ver_major;
            int minorVersion = osVersionInfo.ver_minor;

            // The buffer that NetWkstaGetInfo allocated is released here, on the success path. The
            // version numbers were already copied out above.
            NetApiBufferFree(ptr);

            return new Version(majorVersion, minorVersion);
        }
		#endregion

		#region Trace methods and helpers
		/// <summary>
		/// Public entry point for setting up the trace log. The assembly passed in supplies the log
		/// file path and the first assembly entry in the header.
		/// </summary>
		public static void Init(Assembly assem)
		{
			pvtDoInit(assem);
		}
		#endregion

		#region Private class methods
         /// <summary>
         /// Turns on logging when the LogFile setting equals "on", ignoring case. The key must
         /// exist, because the AppSettings indexer returns null for a missing key and ToLower would
         /// then throw. A file listener is added only if no TextWriterTraceListener is registered
         /// yet, so calling Init again does not write a second header.
         /// </summary>
         private static void pvtDoInit(Assembly assem)
		{
            if (ConfigurationManager.AppSettings["LogFile"].ToLower().Equals("on"))
            {
                _On = true;
            }
            else
            {
                _On = false;
            }
            
            // When logging is off, or a text listener is already present, no file is opened and
            // _Initialized is not set here.
            if (_On && !pvtTextWriterTraceListenerPresent(System.Diagnostics.Trace.Listeners))
			{
				string	appName;
				DateTime	now;

                // pvtLogFilePath also returns the application name and time that the header below
                // prints.
                TextWriterTraceListener	t = new TextWriterTraceListener(new System.IO.FileStream(pvtLogFilePath(assem, out appName, out now),
                                                                   FileMode.OpenOrCreate));
				System.Diagnostics.Trace.Listeners.Add(t);

				// Set AutoFlush now that listeners is present
				System.Diagnostics.Trace.AutoFlush = true;

				//
				// Write header we would like at top of file
				//
				System.Diagnostics.Trace.WriteLine(new String('-', 80));
				System.Diagnostics.Trace.WriteLine(String.Format("-- {0} log file", appName));
				System.Diagnostics.Trace.WriteLine(String.Format("-- Created: {0}", now.ToString("dddd, dd-MMM-yyyy HH:mm:ss")));
				System.Diagnostics.Trace.WriteLine("--");
				System.Diagnostics.Trace.WriteLine("-- Assembly info:");
				System.Diagnostics.Trace.WriteLine(String.Format("--   {0}", assem.FullName));
				System.Diagnostics.Trace.WriteLine(String.Format("--     ({0})", assem.Location));
				System.Diagnostics.Trace.WriteLine(String.Format("--   {0}", Assembly.GetExecutingAssembly().FullName));
				System.Diagnostics.Trace.WriteLine(String.Format("--     ({0})", Assembly.GetExecutingAssembly().Location));
				System.Diagnostics.Trace.WriteLine("--");
				System.Diagnostics.Trace.WriteLine(String.Format("-- .NET Framework version: {0}", System.Environment.Version.ToString()));
				System.Diagnostics.Trace.WriteLine("-- Machine info:");
				System.Diagnostics.Trace.WriteLine(String.Format("--   Name: {0}", System.Environment.MachineName));
                // Trace.Write adds no line ending, so the strings from these two helpers must
                // carry their own.
                System.Diagnostics.Trace.Write(DumpProcessorInfo());
                System.Diagnostics.Trace.Write(DumpSystemInfo());
                System.Diagnostics.Trace.WriteLine(String.Format("--   Operating System: {0}", System.Environment.OSVersion));
				System.Diagnostics.Trace.WriteLine(String.Format("--   Service Pack: {0}", GetServicePack()));
				System.Diagnostics.Trace.WriteLine(String.Format("-- Domain: {0}", System.Environment.UserDomainName));
				System.Diagnostics.Trace.WriteLine(String.Format("-- User: {0}", System.Environment.UserName));
				System.Diagnostics.Trace.WriteLine(new String('-', 80));

				// _Initialized becomes true only on the path that added the listener and wrote the
				// header.
				_Initialized = true;
			}
        }
		#endregion
        #region General helper methods

        /// <summary>
        /// Appends the whole text of sFileToAppend to sFileOut, creating the output file if it does
        /// not exist, then deletes the source. Whether anything happens is decided by fi.Exists,
        /// not by sFileToAppend. Exceptions are not caught here, so they reach the caller.
        /// </summary>
        internal static void AppendDebugFile(String  sFileToAppend, FileInfo fi, String sFileOut)
        {
            if (fi.Exists)
            {
                bool appended = false;
                try
                {
                    // The second constructor argument, true, opens sFileOut for appending.
                    // ReadToEnd loads the entire source file into memory before it is written out.
                    using (StreamWriter writer = new StreamWriter(sFileOut, true))
                    using (StreamReader reader = new StreamReader(sFileToAppend)) {
                        // write to file being appended to
                        writer.Write(reader.ReadToEnd());
                    }
                    // appended is set only after both using blocks have disposed their streams, so
                    // the output has been flushed and closed before the source can be deleted.
                    appended = true;
                }
                finally
                {
                    // The source is deleted only after its contents were appended, so a failed
                    // copy keeps it for a later call.
                    if (appended) File.Delete(sFileToAppend);
                }
            }
        }
        #endregion
    } // class MSTrace

}
