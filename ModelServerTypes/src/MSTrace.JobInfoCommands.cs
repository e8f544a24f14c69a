/*
 * Parses the brace-delimited command strings that describe one print job into the string fields of
 * MSTrace.JobInfo. Each public method takes one command string, tries a fixed sequence of regex
 * patterns held in fields, and copies a named capture group into a field whenever a pattern
 * matches. Only JobStartCmd calls Initialize, so it starts a fresh record; the other three add to
 * or overwrite that state and hand the job id and name to CheckID and CheckName instead of storing
 * them. Names, owners, pack lists and spool serials are kept twice, as parsed text and as the
 * result of Encrypt. Every method catches all exceptions and writes them to Trace, so a bad
 * command leaves a partly filled record.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Management;
using System.Diagnostics;
using System.Linq;

namespace ModelServerTypes
{
    public partial class MSTrace
    {
        public partial class JobInfo
        {
            /// <summary>
            /// Builds the job record from the start command. Initialize runs first and the fields
            /// are then filled in a fixed order. A field whose pattern does not match keeps the
            /// value Initialize left in it. Any exception, including a RegexMatchTimeoutException
            /// from the 100 ms limit on each match, skips every step after the one that threw,
            /// while fields already set stay set.
            /// </summary>
            public void JobStartCmd(string jobStartCmd)
            {
                // The try covers the whole parse, so one failed step also ends all later ones for
                // this command.
                try
                {
                    // Must run before any parsing, because the unconditional Encrypt calls and the
                    // nozzle branch below read fields that would otherwise still hold the previous
                    // job's values.
                    Initialize();

                    // {startTime{1/23/2020 11:25:49 AM}}
                    Match m;
                    // Putting the literal command name in front of _strStartTime means the start
                    // time is only taken when its text directly follows "jobStartCmd", not from a
                    // time that appears anywhere else in the string.
                    m = Regex.Match(jobStartCmd, @"jobStartCmd" + _strStartTime, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _startTime = m.Groups["startTime"].Value;
                    }

                    // {id{G45W}}
                    m = Regex.Match(jobStartCmd, _strId, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _id = m.Groups["id"].Value;
                    }

                    // {robust {name {D_2__930x160x170_STD_V5_VKE3SS5preprod2_v2.p3}}}
                    m = Regex.Match(jobStartCmd, _strRobustName, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // The raw name goes through TrimJobInfo before it is kept, and the trimmed
                        // text is what Encrypt receives next.
                        _nameOrig = TrimJobInfo(m.Groups["name"].Value);
                    }
                    // Runs whether or not the name matched, so _nameStored always follows
                    // _nameOrig; with no match it encrypts whatever Initialize put in _nameOrig.
                    _nameStored = Encrypt(_nameOrig, true);

                    // {robust {owner {D_2__930x160x170_STD_V5_VKE3SS5preprod2_v2.p3}}}
                    m = Regex.Match(jobStartCmd, _strRobustOwner, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _ownerOrig = TrimJobInfo(m.Groups["owner"].Value);
                    }
                    // Same pairing as the name: _ownerStored is recomputed from _ownerOrig even
                    // when no owner was found.
                    _ownerStored = Encrypt(_ownerOrig, true);

                    //{timeEst{5.91(hrs)}}
                    m = Regex.Match(jobStartCmd, _strTimeEst, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // Keeps only the whole-number part of the estimate and drops the fraction
                        // without rounding.
                        if (m.Groups["timeEst"].Value.Contains('.'))
                        {
                            string strDurEst = m.Groups["timeEst"].Value;
                            // Worked example: for "5.91", IndexOf gives 1 and Substring(0, 1)
                            // yields "5"; a value such as "12.5" becomes "12".
                            int decimalOffset = strDurEst.IndexOf('.');
                            // An estimate that starts with the decimal point, such as ".5", gives
                            // offset 0 and fails this test, so _durationEstimate keeps its earlier
                            // value.
                            if (decimalOffset > 0)
                            {
                                _durationEstimate = strDurEst.Substring(0, decimalOffset);
                            }

                        }
                        else
                        {
                            _durationEstimate = m.Groups["timeEst"].Value;
                        }
                    }

                    // {part {tip {Heads:FDMPart_0_25}}}
                    m = Regex.Match(jobStartCmd, _strPartTip, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _modelTip = m.Groups["modelTip"].Value;
                    }

                    // {support {tip {Heads:FDMSupport_0_25}}}
                    m = Regex.Match(jobStartCmd, _strSupportTip, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportTip = m.Groups["supportTip"].Value;
                    }

                    // The slice height capture is not used as is; it is split apart below and
                    // rebuilt as a decimal string.
                    m = Regex.Match(jobStartCmd, _strRobustSliceHeight, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        string strSliceHeight = m.Groups["sliceHeight"].Value;

                        // Splitting on both "{slice" and "}" leaves the number as the middle piece
                        // when the capture has exactly the form "{slice" + digits + "}".
                        string[] delim1 = { @"{slice", "}" };
                        string[] strArrSliceHeight = strSliceHeight.Split(delim1, StringSplitOptions.None);

                        // Worked example: "{slice10}" splits into "", "10" and "", three pieces
                        // with a non-empty middle; any other shape, such as an extra brace or an
                        // empty number, leaves _sliceHeight unchanged.
                        if (3 == strArrSliceHeight.Length && !String.IsNullOrEmpty(strArrSliceHeight[1]))
                        {
                            // PadLeft makes a single digit two digits wide, so "10" becomes
                            // "0.010" and "5" becomes "0.005"; a middle piece of three or more
                            // digits is not shortened and gives, for example, "0.0125".
                            _sliceHeight = String.Format("0.0{0}", strArrSliceHeight[1].PadLeft(2, '0'));
                        }
                    }


                    // {part {matl {A_FDMP200_Black_FINav1}}}
                    m = Regex.Match(jobStartCmd, _strPartMaterial, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _modelMaterial = m.Groups["modelMaterial"].Value;
                    }

                    // {support {matl {A_quickcastsupport_scraprec_v2}}}
                    m = Regex.Match(jobStartCmd, _strSupportMaterial, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportMaterial = m.Groups["supportMaterial"].Value;
                    }

                    // {part {matlAmountEst{6(Kg)}}}
                    m = Regex.Match(jobStartCmd, _strPartMatlAmountEst, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _modelMaterialEstimate = m.Groups["modelMaterialAmountEst"].Value;
                    }

                    // {support { matlAmountEst{0.06(Kg)}}}
                    m = Regex.Match(jobStartCmd, _strSupportMatlAmountEst, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportMaterialEstimate = m.Groups["supportMaterialAmountEst"].Value;
                    }

                    // {robust {pack {list}}}
                    m = Regex.Match(jobStartCmd, _strRobustPack, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // The pack list gets the same trim and encrypt pairing as name and owner,
                        // with _packListStored recomputed even when no pack was found.
                        _packListOrig = TrimJobInfo(m.Groups["pack"].Value);
                    }
                    _packListStored = Encrypt(_packListOrig, true);

                    // Counts the parts from the unencrypted list, so this must follow the pack
                    // match; otherwise it would count the list left by Initialize.
                    _numPartsInPack = ParseNumPartsInPack(_packListOrig);

                    // {robust {versionBuild {1.20.7003.0}}}
                    m = Regex.Match(jobStartCmd, _strRobustProducer, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _versionBuild = TrimJobInfo(m.Groups["versionBuild"].Value);
                    }

                    // {robust {string {SN:xx}}}
                    m = Regex.Match(jobStartCmd, _strRobustComment, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _comment = TrimJobInfo(m.Groups["comment"].Value);
                    }

                    //   {robust {bayAssayTarget {140C}}}
                    m = Regex.Match(jobStartCmd, _strPartHeadTemp, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _modelHeadTemp = m.Groups["partHeadTemp"].Value;
                    }

                    // {robust {bayAssayTargetSupport {140C}}}
                    m = Regex.Match(jobStartCmd, _strSupportHeadTemp, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportHeadTemp = m.Groups["supportHeadTemp"].Value;
                    }

                    // {robust {envTemp {21C}}}
                    m = Regex.Match(jobStartCmd, _strEnvTemp, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _envTemp = m.Groups["envTemp"].Value;
                    }

                    // {numberOfExtruders {1}}
                    m = Regex.Match(jobStartCmd, _strNumberOfExtruders, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    // _numberOfExtruders gates the nozzle block below, so it has to be parsed
                    // first.
                    if (m.Success)
                    {
                        _numberOfExtruders = m.Groups["numExtruder"].Value;
                    }

                    // {robust {nozzles {nozzle {{nozzleIdx {0}} {materialId {47}} {material {FDMP200_Black_FINav1}}}}}}
                    if (_numberOfExtruders != _strZero)
                    {
                        // Regex.Matches collects every nozzle entry, and each entry becomes one
                        // string array.
                        MatchCollection mnozzles = Regex.Matches(jobStartCmd, _strNozzles, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (mnozzles.Count > 0)
                        {
                            // Nozzle arrays are assigned by position: the first match always goes
                            // to _nozzle1, because the Count check above guarantees at least one
                            // entry. The next three go to _nozzle2, _nozzle3 and _nozzle4 only if
                            // present, and any match after the fourth is ignored.
                            List<string[]> nozzlearray = new List<string[]>();

                            // Expect individual Match arrays for each nozzle
                            foreach (Match mnozzle in mnozzles)
                            {
                                // Expect individual strings for each field in the nozzle
                                char[] delimiters1 = { '{', '}' };
                                char[] delimiters2 = { ' ' };
                                // Worked example: if the capture were "{nozzleIdx {0}} {materialId
                                // {47}}", trimming the outer braces leaves "nozzleIdx {0}}
                                // {materialId {47", and splitting on single spaces gives
                                // "nozzleIdx", "{0}}", "{materialId" and "{47".
                                string[] singlenozzle = mnozzle.Groups["material"].Value.Trim(delimiters1).Trim().Split(delimiters2);
                                for (int i = 0; i < singlenozzle.Length; i++)
                                {
                                    // Trimming each piece turns the example into "nozzleIdx", "0",
                                    // "materialId" and "47", alternating field names and values.
                                    // Two spaces in a row would leave an empty string in the
                                    // array.
                                    singlenozzle[i] = singlenozzle[i].Trim(delimiters1);
                                }
                                nozzlearray.Add(singlenozzle);
                            }


                            // Set nozzle data
                            _nozzle1.SetNozzleDataStart(nozzlearray[0]);
                            if (nozzlearray.Count > 1) { _nozzle2.SetNozzleDataStart(nozzlearray[1]); }
                            if (nozzlearray.Count > 2) { _nozzle3.SetNozzleDataStart(nozzlearray[2]); }
                            if (nozzlearray.Count > 3) { _nozzle4.SetNozzleDataStart(nozzlearray[3]); }
                        }
                    }

                    //Parse the oven temperature offsetselected out of the startup command
                    // {robust {bayAssayTargetOffset {0C}}}
                    m = Regex.Match(jobStartCmd, _strOvenTempOffset, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _ovenTempOffset = m.Groups["ovenTempOffset"].Value;
                    }

                    // {robust {robust {partBuildStyle {STD}}}
                    m = Regex.Match(jobStartCmd, _strPartBuildStyle, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _partBuildStyle = m.Groups["partBuildStyle"].Value;
                    }

                    // {robust {systemMode 0}}
                    m = Regex.Match(jobStartCmd, _strSystemMode, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _systemMode = m.Groups["systemMode"].Value;
                    }
                }
                catch (Exception e)
                {
                    // MSTrace metrics code shouldn't interfere with overall job server behavior
                    Trace.WriteLine(String.Format("MSTraceJobInfo - JobStartCmd exception: [{0}]", e.Message));
                }
            }

            /// <summary>
            /// Adds the build start data to a record that JobStartCmd has already filled; it does
            /// not call Initialize, so fields with no match keep their earlier values. The id and
            /// name are only checked, not stored, while owner, temperatures and several other
            /// fields are overwritten when found.
            /// </summary>
            public void JobBuildStartCmd(string jobBuildStartCmd)
            {
                try
                {
                    Match m;

                    // We are explicity consuming "startBuildTime"
                    m = Regex.Match(jobBuildStartCmd, @"jobBuildStartCmd" + _strStartBuildTime, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    // Only this one capture is stored from the time match; the literal
                    // "jobBuildStartCmd" prefix ties it to text directly after the command name.
                    if (m.Success)
                    {
                        // {{startBuildTime{1/24/2020 11:17:54 AM}}
                        _startBuildTime = m.Groups["startBuildTime"].Value;
                    }

                    // Just adding some consistency checking
                    m = Regex.Match(jobBuildStartCmd, _strId, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {id{G45W}}
                        string id = m.Groups["id"].Value;
                        // The id here is passed to CheckID rather than written to _id, so the
                        // value from the start command stays in place.
                        CheckID(id);
                    }

                    // Just adding some consistency checking
                    m = Regex.Match(jobBuildStartCmd, _strRobustName, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {robust {name {D_2__930x160x170_STD_V5_VKE3SS5preprod2_v2.p3}}}
                        string name = TrimJobInfo(m.Groups["name"].Value);
                        // The name is trimmed in the same way as in JobStartCmd before CheckName
                        // sees it, so both compare text of the same form.
                        CheckName(name);
                    }

                    // Unlike id and name, the owner found here replaces the one from the start
                    // command.
                    m = Regex.Match(jobBuildStartCmd, _strRobustOwner, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {robust {owner {D_2__930x160x170_STD_V5_VKE3SS5preprod2_v2.p3}}}
                        _ownerOrig = TrimJobInfo(m.Groups["owner"].Value);
                    }
                    // Re-encrypted on every call, so with no owner match here _ownerStored is
                    // rebuilt from the owner kept from JobStartCmd.
                    _ownerStored = Encrypt(_ownerOrig, true);

                    //{robust {bayAssayTarget {140C}}}
                    m = Regex.Match(jobBuildStartCmd, _strPartHeadTemp, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _modelHeadTemp = m.Groups["partHeadTemp"].Value;
                    }

                    // {robust {bayAssayTargetSupport {140C}}}
                    m = Regex.Match(jobBuildStartCmd, _strSupportHeadTemp, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportHeadTemp = m.Groups["supportHeadTemp"].Value;
                    }

                    // {robust {envTemp {21C}}}
                    m = Regex.Match(jobBuildStartCmd, _strEnvTemp, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _envTemp = m.Groups["envTemp"].Value;
                    }

                    // {modelMaterialAmountAtStart{T_1_1396.49_326.97}}
                    m = Regex.Match(jobBuildStartCmd, _strPartMatlAmountAtStart, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _modelMaterialAtStart = m.Groups["modelMaterialAmountAtStart"].Value;
                    }

                    // supportMaterialAmountAtStart
                    m = Regex.Match(jobBuildStartCmd, _strSupportMatlAmountAtStart, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportMaterialAtStart = m.Groups["supportMaterialAmountAtStart"].Value;
                    }

                    // {modelSpoolSerial{MPH2004049}}
                    m = Regex.Match(jobBuildStartCmd, _partSerialPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    // The spool serials are stored separately for build start and build done, each
                    // as parsed text plus its Encrypt result.
                    if (m.Success)
                    {
                        _partSerialBuildStartOrig = m.Groups["partSerialText"].Value;
                    }
                    // Always recomputed; if no serial was found, this encrypts whatever
                    // _partSerialBuildStartOrig already held.
                    _partSerialBuildStartStored = Encrypt(_partSerialBuildStartOrig, true);

                    // {supportSpoolSerial{SH1908056}
                    m = Regex.Match(jobBuildStartCmd, _supportSerialPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportSerialBuildStartOrig = m.Groups["supportSerialText"].Value;
                    }
                    _supportSerialBuildStartStored = Encrypt(_supportSerialBuildStartOrig, true);

                    // {modelSpoolLot{50}}
                    m = Regex.Match(jobBuildStartCmd, _partLotPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _partLotBuildStart = m.Groups["partLotText"].Value;
                    }

                    // {supportSpoolLot{50}}
                    m = Regex.Match(jobBuildStartCmd, _supportLotPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportLotBuildStart = m.Groups["supportLotText"].Value;
                    }

                    // {modelMaterialSpoolVolume{878600}}
                    m = Regex.Match(jobBuildStartCmd, _partSingleSpoolVolume, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _partSingleSpoolVolumeStart = m.Groups["partSingleSpoolVolume"].Value;
                    }

                    // {supportMaterialSpoolVolume{1001600}}
                    m = Regex.Match(jobBuildStartCmd, _supportSingleSpoolVolume, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportSingleSpoolVolumeStart = m.Groups["supportSingleSpoolVolume"].Value;
                    }

                    // { robust {systemCml {0906ae58-2bfc-4a59-9fd9-b70c82b535ea}}}
                    m = Regex.Match(jobBuildStartCmd, _strCmbLock, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _cmbLock = m.Groups["cmblock"].Value;
                    }

                    // {guid {BE6B417C-D8C2-45A8-88FF-1D8DB73F4390}}}
                    m = Regex.Match(jobBuildStartCmd, _strGuid, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _guid = m.Groups["guid"].Value;
                    }

                    // {numberOfBays {4}}
                    m = Regex.Match(jobBuildStartCmd, _strNumBays, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // _numBays gates the bay block below, so it has to be parsed first. With
                        // no match it keeps any earlier value, and that value decides whether the
                        // block runs.
                        _numBays = m.Groups["numBays"].Value;
                    }

                    // {bays {tray {{bayIdx {0}} {friendlyId {317443A-1_P2_07-26-20}} {materialId {51}} {cmdId {0x11ab5b808b2}} {temperature {300}}}
                    if (_numBays != _strZero)
                    {
                        // Each bay match becomes one string array and is handed to the bay objects
                        // by position, as with the nozzles.
                        MatchCollection mbays = Regex.Matches(jobBuildStartCmd, _strBays, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (mbays.Count > 0)
                        {
                            List<string[]> bayarray = new List<string[]>();

                            // Expect individual Match arrays for each bay
                            foreach (Match mbay in mbays)
                            {
                                // Expect individual strings for each field in the bay
                                char[] delimiters1 = { '{', '}' };
                                char[] delimiters2 = { ' ' };
                                // Same split as for nozzles: a capture like "{bayIdx {0}}
                                // {materialId {51}}" ends up as "bayIdx", "0", "materialId", "51"
                                // after the trims below, so any field value containing a space is
                                // broken into more than one element.
                                string[] singlebay = mbay.Groups["bay"].Value.Trim(delimiters1).Trim().Split(delimiters2);
                                for (int i = 0; i < singlebay.Length; i++)
                                {
                                    singlebay[i] = singlebay[i].Trim(delimiters1);
                                }
                                bayarray.Add(singlebay);
                            }


                            // Set bay data
                            _bayA.SetBayDataStart(bayarray[0]);
                            // The first array always goes to _bayA; the next three go to _bayB,
                            // _bayC and _bayD only if present, and any match after the fourth is
                            // ignored.
                            if (bayarray.Count > 1) { _bayB.SetBayDataStart(bayarray[1]); }
                            if (bayarray.Count > 2) { _bayC.SetBayDataStart(bayarray[2]); }
                            if (bayarray.Count > 3) { _bayD.SetBayDataStart(bayarray[3]); }
                        }
                    }
                }
                catch (Exception e)
                {
                    // MSTrace metrics code shouldn't interfere with overall job server behavior
                    Trace.WriteLine(String.Format("MSTraceJobInfo - JobBuildStartCmd exception: [{0}]", e.Message));
                }
            }

            /// <summary>
            /// Records the finished build: end time, status, actual duration, material amounts,
            /// spool data and the done-side values for nozzles and bays. Like JobBuildStartCmd it
            /// works on the existing record, checks rather than stores id and name, and keeps
            /// earlier values where nothing matches.
            /// </summary>
            public void JobBuildDoneCmd(string jobBuildDoneCmd)
            {
                try
                {
                    Match m;

                    // The literal "jobBuildDoneCmd" prefix ties the end time to text directly
                    // after the command name.
                    m = Regex.Match(jobBuildDoneCmd, @"jobBuildDoneCmd" + _strEndBuildTime, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _endBuildTime = m.Groups["endBuildTime"].Value;
                    }

                    // Just adding some consistency checking
                    m = Regex.Match(jobBuildDoneCmd, _strId, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {id{G45W}}
                        string id = m.Groups["id"].Value;
                        CheckID(id);
                    }

                    // Just adding some consistency checking
                    m = Regex.Match(jobBuildDoneCmd, _strRobustName, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {robust {name {D_2__930x160x170_STD_V5_VKE3SS5preprod2_v2.p3}}}
                        string name = TrimJobInfo(m.Groups["name"].Value);
                        CheckName(name);
                    }

                    // {robust {status {C}}}
                    m = Regex.Match(jobBuildDoneCmd, _strRobustStatus, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // The completion status goes through TrimJobInfo, as the name and owner
                        // do, before it is stored.
                        _completionStatus = TrimJobInfo(m.Groups["status"].Value);
                    }

                    // {jobDone{buildTime{6.71739 (hrs)}
                    m = Regex.Match(jobBuildDoneCmd, _strBuildTime, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // The build time is stored as captured, without the whole-number cut that
                        // JobStartCmd applies to the estimate.
                        _durationActual = m.Groups["buildTime"].Value;
                    }

                    // {DONE {modelMaterialAmountActual{T_1_1365.31_18.39;T_2_3188.55_0}}}
                    m = Regex.Match(jobBuildDoneCmd, _strPartMatlAmountActual, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // The material amount strings are stored as captured, without being split
                        // into their semicolon-separated entries.
                        _modelMaterialActual = m.Groups["modelMaterialAmountActual"].Value;
                    }

                    // {supportMaterialAmountActual{T_1_1374.86_52.38;T_2_3272.64_0}}}
                    m = Regex.Match(jobBuildDoneCmd, _strSupportMatlAmountActual, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportMaterialActual = m.Groups["supportMaterialAmountActual"].Value;
                    }

                    // {modelMaterialAmountAtFinish{T_1_1365.31_0;T_2_3188.55_0}}}
                    m = Regex.Match(jobBuildDoneCmd, _strPartMatlAmountAtFinish, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _modelMaterialAtFinish = m.Groups["modelMaterialAmountAtFinish"].Value;
                    }

                    // {supportMaterialAmountAtFinish{T_1_1374.86_0;T_2_3272.64_0}}}
                    m = Regex.Match(jobBuildDoneCmd, _strSupportMatlAmountAtFinish, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportMaterialAtFinish = m.Groups["supportMaterialAmountAtFinish"].Value;
                    }

                    // {robust {partMatlStatus1 {RemovingPartMaterial 1  2020-01-24_11:22:05}}}
                    // {robust {partMatlStatus2 {RemovingPartMaterial 2  2020-01-24_11:22:31}}}
                    // {robust {supportMatlStatus1 {RemovingSupportMaterial 1  2020-01-24_11:22:39}}}
                    // {robust {supportMatlStatus2 {RemovingSupportMaterial 2  2020-01-24_11:26:13}}}
                    if (jobBuildDoneCmd.Contains("partMatlStatus1"))
                    {
                        m = Regex.Match(jobBuildDoneCmd, _strPartMatlStatus1, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (m.Success)
                        {
                            _partMatlStatus1 = m.Groups["partMatlStatus1"].Value;
                        }

                        m = Regex.Match(jobBuildDoneCmd, _strPartMatlStatus2, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (m.Success)
                        {
                            _partMatlStatus2 = m.Groups["partMatlStatus2"].Value;
                        }

                        m = Regex.Match(jobBuildDoneCmd, _strSupportMatlStatus1, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (m.Success)
                        {
                            _supportMatlStatus1 = m.Groups["supportMatlStatus1"].Value;
                        }
                        m = Regex.Match(jobBuildDoneCmd, _strSupportMatlStatus2, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (m.Success)
                        {
                            _supportMatlStatus2 = m.Groups["supportMatlStatus2"].Value;
                        }
                    }

                    // {modelSpoolSerial{MPH2004049}}
                    m = Regex.Match(jobBuildDoneCmd, _partSerialPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _partSerialBuildDoneOrig = m.Groups["partSerialText"].Value;
                    }
                    // Fills the done-side serial pair, which is kept apart from the build start
                    // pair so both readings stay in the record.
                    _partSerialBuildDoneStored = Encrypt(_partSerialBuildDoneOrig, true);

                    // {supportSpoolSerial{SH1908056}
                    m = Regex.Match(jobBuildDoneCmd, _supportSerialPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportSerialBuildDoneOrig = m.Groups["supportSerialText"].Value;
                    }
                    _supportSerialBuildDoneStored = Encrypt(_supportSerialBuildDoneOrig, true);

                    // {modelSpoolLot{50}}
                    m = Regex.Match(jobBuildDoneCmd, _partLotPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _partLotBuildDone = m.Groups["partLotText"].Value;
                    }

                    // {supportSpoolLot{50}}
                    m = Regex.Match(jobBuildDoneCmd, _supportLotPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportLotBuildDone = m.Groups["supportLotText"].Value;
                    }

                    // {modelMaterialSpoolVolume{878600}}
                    m = Regex.Match(jobBuildDoneCmd, _partSingleSpoolVolume, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _partSingleSpoolVolumeDone = m.Groups["partSingleSpoolVolume"].Value;
                    }

                    // {supportMaterialSpoolVolume{1001600}}
                    m = Regex.Match(jobBuildDoneCmd, _supportSingleSpoolVolume, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        _supportSingleSpoolVolumeDone = m.Groups["supportSingleSpoolVolume"].Value;
                    }

                    // {numberOfExtruders {1}}
                    m = Regex.Match(jobBuildDoneCmd, _strNumberOfExtruders, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    // The extruder count is read again here, so the nozzle block below uses this
                    // command's count when it matches and otherwise the count from earlier.
                    if (m.Success)
                    {
                        _numberOfExtruders = m.Groups["numExtruder"].Value;
                    }

                    // {robust {nozzles {nozzle {{nozzleIdx {0}} {materialId {47}} {material {FDMP200_Black_FINav1}}}}}}
                    if (_numberOfExtruders != _strZero)
                    {
                        // Nozzle arrays are built exactly as in JobStartCmd but go to
                        // SetNozzleDataDone, so start and done values are kept apart within each
                        // nozzle object.
                        MatchCollection mnozzles = Regex.Matches(jobBuildDoneCmd, _strNozzles, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (mnozzles.Count > 0)
                        {
                            List<string[]> nozzlearray = new List<string[]>();

                            // Expect individual Match arrays for each nozzle
                            foreach (Match mnozzle in mnozzles)
                            {
                                // Expect individual strings for each field in the nozzle
                                char[] delimiters1 = { '{', '}' };
                                char[] delimiters2 = { ' ' };
                                string[] singlenozzle = mnozzle.Groups["material"].Value.Trim(delimiters1).Trim().Split(delimiters2);
                                for (int i = 0; i < singlenozzle.Length; i++)
                                {
                                    singlenozzle[i] = singlenozzle[i].Trim(delimiters1);
                                }
                                nozzlearray.Add(singlenozzle);
                            }


                            // Set nozzle data
                            _nozzle1.SetNozzleDataDone(nozzlearray[0]);
                            if (nozzlearray.Count > 1) { _nozzle2.SetNozzleDataDone(nozzlearray[1]); }
                            if (nozzlearray.Count > 2) { _nozzle3.SetNozzleDataDone(nozzlearray[2]); }
                            if (nozzlearray.Count > 3) { _nozzle4.SetNozzleDataDone(nozzlearray[3]); }
                        }
                    }

                    // {numberOfBays {4}}
                    m = Regex.Match(jobBuildDoneCmd, _strNumBays, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    // The bay count is read again so the bay block uses this command's value when
                    // present.
                    if (m.Success)
                    {
                        _numBays = m.Groups["numBays"].Value;
                    }

                    // {bays {tray {{bayIdx {0}} {friendlyId {317443A-1_P2_07-26-20}} {materialId {51}} {cmdId {0x11ab5b808b2}} {temperature {300}}}
                    if (_numBays != _strZero)
                    {
                        // Bay arrays are built as in JobBuildStartCmd but go to SetBayDataDone,
                        // keeping done values apart from start values in each bay object.
                        MatchCollection mbays = Regex.Matches(jobBuildDoneCmd, _strBays, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (mbays.Count > 0)
                        {
                            List<string[]> bayarray = new List<string[]>();

                            // Expect individual Match arrays for each bay
                            foreach (Match mbay in mbays)
                            {
                                // Expect individual strings for each field in the bay
                                char[] delimiters1 = { '{', '}' };
                                char[] delimiters2 = { ' ' };
                                string[] singlebay = mbay.Groups["bay"].Value.Trim(delimiters1).Trim().Split(delimiters2);
                                for (int i = 0; i < singlebay.Length; i++)
                                {
                                    singlebay[i] = singlebay[i].Trim(delimiters1);
                                }
                                bayarray.Add(singlebay);
                            }


                            // Set bay data
                            _bayA.SetBayDataDone(bayarray[0]);
                            if (bayarray.Count > 1) { _bayB.SetBayDataDone(bayarray[1]); }
                            if (bayarray.Count > 2) { _bayC.SetBayDataDone(bayarray[2]); }
                            if (bayarray.Count > 3) { _bayD.SetBayDataDone(bayarray[3]); }
                        }
                    }
                }
                catch (Exception e)
                {
                    // MSTrace metrics code shouldn't interfere with overall job server behavior
                    Trace.WriteLine(String.Format("MSTraceJobInfo - JobBuildDoneCmd exception: [{0}]", e.Message));
                }
            }

            /// <summary>
            /// Handles the last command for a job: it stores only the done time and passes the id
            /// and name to CheckID and CheckName. No other field is changed here.
            /// </summary>
            public void JobDoneCmd(string jobDoneCmd)
            {
                try
                {
                    Match m;

                    // The literal "jobDoneCmd" prefix ties the done time to text directly after
                    // the command name.
                    m =  Regex.Match(jobDoneCmd, @"jobDoneCmd" + _strDoneTime, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {statusCmd {string {idle}} {status {statusIdle}} {doneTime {2/2/2020 5:38:43 PM}}}
                        _doneTime = m.Groups["doneTime"].Value;
                    }

                    // Just adding some consistency checking
                    m = Regex.Match(jobDoneCmd, _strId, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {id{G45W}}
                        string id = m.Groups["id"].Value;
                        // As in the build commands, the id is checked but not stored, so _id keeps
                        // its value from JobStartCmd.
                        CheckID(id);
                    }

                    // Just adding some consistency checking
                    m = Regex.Match(jobDoneCmd, _strRobustName, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // {robust {name {D_2__930x160x170_STD_V5_VKE3SS5preprod2_v2.p3}}}
                        string name = TrimJobInfo(m.Groups["name"].Value);
                        CheckName(name);
                    }
                }
                catch (Exception e)
                {
                    // MSTrace metrics code shouldn't interfere with overall job server behavior
                    Trace.WriteLine(String.Format("MSTraceJobInfo - JobDoneCmd exception: [{0}]", e.Message));
                }
            }
        }

    }
}
