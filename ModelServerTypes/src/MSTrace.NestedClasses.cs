/*
 * Nested types that turn status tables in a DataSet into plain string fields for tracing.
 * ExtractedStatus reads the first row of the "ExtractedStatus" table and GeneralStatus reads the
 * first row of "General". FortusStatus first reads modelerType from "General" and then uses that
 * value as the name of a second table to read. Each type's constructor calls Initialize, so its
 * getters and Dump methods return defaults rather than null before any Parse call. JobInfo holds
 * per-job fields, starting from shared default constants, and has helpers that count the parts in
 * a pack list and settle the job's name and ID on first sight.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Data;
using System.Globalization;
using System.Linq;

namespace ModelServerTypes
{
	public partial class MSTrace
	{
		#region private nested classes

		private partial class CassetteStatus
		{
			public string Status { get { return _status; } }
		}

		#region class ExtractedStatus

		/// <summary>
		/// Holds the modeler name, modeler IP and part name. All three start as empty strings and
		/// change only when ParseExtractedStatus is called.
		/// </summary>
		private class ExtractedStatus
		{
			private string _currentModeler;
			private string _currentModelerIP;
			private string _partName;

			private void Initialize()
			{
				_currentModeler = "";
				_currentModelerIP = "";
				_partName = "";
			}

			public ExtractedStatus()
			{
				Initialize();
			}

			/// <summary>
			/// Builds a header line and then one "label: value" line per field. Before any parse,
			/// each value is empty.
			/// </summary>
			public string DumpExtractedStatus()
			{
				StringBuilder returnString = new StringBuilder();
				returnString.AppendLine("--- Extracted Status Information ---");
				returnString.AppendLine("currentModeler: " + _currentModeler);
				returnString.AppendLine("currentModelerIP: " + _currentModelerIP);
				returnString.AppendLine("partName: " + _partName);

				return returnString.ToString();
			}

			/// <summary>
			/// Reads only row 0 of the "ExtractedStatus" table. The table must exist and have at
			/// least one row, or the indexing throws before any field changes. Each column is
			/// converted through MSTrace.ParseValueString.
			/// </summary>
			public void ParseExtractedStatus(DataSet ds)
			{
				DataRow dr = ds.Tables["ExtractedStatus"].Rows[0];
				_currentModeler = MSTrace.ParseValueString(dr, "currentModeler");
				_currentModelerIP = MSTrace.ParseValueString(dr, "currentModelerIP");
				_partName = MSTrace.ParseValueString(dr, "partName");
			}

			public string CurrentModeler {
				get { return _currentModeler; }
			}

			/// <summary>
			/// Returns the value parsed from the partName column, so job name and part name are the
			/// same string here.
			/// </summary>
			public string CurrentJobName {
				get { return _partName; }
			}

			public string CurrentModelerIP {
				get { return _currentModelerIP; }
			}
		}
		
        #endregion

		#region class FortusStatus

		/// <summary>
		/// Holds materials, tip and extruder odometers and serial numbers as strings. They are read
		/// from a table whose name comes from the General table's modelerType value, not from a
		/// fixed table name.
		/// </summary>
		private class FortusStatus
		{
			private string _materialsSupported;
			private string _partTipOdometer;
			private string _supportTipOdomenter;
			private string _modelExtruderOdometer;
			private string _supportExtruderOdometer;
			private string _modelExtruderSerialNumber;
			private string _supportExtruderSerialNumber;
			private string _productSerialNumber;



			private void Initialize()
			{
				_materialsSupported = "";
				_partTipOdometer = "";
				_supportTipOdomenter = "";
				_modelExtruderOdometer = "";
				_supportExtruderOdometer = "";
				_modelExtruderSerialNumber = "";
				_supportExtruderSerialNumber = "";
				_productSerialNumber = "";
			}


			public FortusStatus()
			{
				Initialize();
			}


			/// <summary>
			/// Writes one "label: value" line per field in a fixed order that differs from the
			/// field declaration order. Unparsed fields appear as empty values.
			/// </summary>
			public string DumpFortusStatus()
			{
				StringBuilder returnString = new StringBuilder();
				returnString.AppendLine("--- Extracted Status Information ---");
				returnString.AppendLine("materialsSupported: " + _materialsSupported);
				returnString.AppendLine("partTipOdomenter: " + _partTipOdometer);
				returnString.AppendLine("supportTipOdometer: " + _supportTipOdomenter);
				returnString.AppendLine("productSerialNumber: " + _productSerialNumber);
				returnString.AppendLine("modelExtruderOdometer: " + _modelExtruderOdometer);
				returnString.AppendLine("supportExtruderOdometer: " + _supportExtruderOdometer);
				returnString.AppendLine("modelExtruderSerialNumber: " + _modelExtruderSerialNumber);
				returnString.AppendLine("supportExtruderSerialNumber: " + _supportExtruderSerialNumber);

				return returnString.ToString();
			}

			/// <summary>
			/// Returns true and the first row when a table named modelerType exists and has a row.
			/// Any exception from the lookup, such as a missing table (null from the name indexer)
			/// or an empty table, gives false and a null row.
			/// </summary>
			private bool MatchedFortus(string modelerType, DataSet ds, out DataRow drStatusRow)
			{
				bool modelerTableMatched = false;
				try
				{
					drStatusRow = ds.Tables[modelerType].Rows[0];
					modelerTableMatched = true;
				}
				catch (Exception)
				{
					drStatusRow = null;
				}
				return modelerTableMatched;
			}

			/// <summary>
			/// Fields are filled only when modelerType is non-empty and names a table with at least
			/// one row. Otherwise every field keeps its current value, which is the empty string
			/// after construction. Example: General.modelerType = "fortus400" with a "fortus400"
			/// table holding one row gives a filled status; an empty modelerType gives no change.
			/// </summary>
			public void ParseFortusStatus(DataSet ds)
			{
				string modelerType = string.Empty;
				// The "General" table with at least one row is a precondition; a missing table or
				// empty table throws here and is not caught.
				DataRow generalDataRow = ds.Tables["General"].Rows[0];
				if (generalDataRow.Table.Columns.Contains("modelerType"))
				{
					modelerType = generalDataRow["modelerType"].ToString();
				}

				DataRow drStatus = null;
				// Checking Contains and Rows.Count first lets a missing or empty model table skip
				// parsing instead of throwing.
				if (!modelerType.Equals(string.Empty) && ds.Tables.Contains(modelerType) && (ds.Tables[modelerType].Rows.Count > 0))
				{
					drStatus = ds.Tables[modelerType].Rows[0];
				}

				if (drStatus != null)
				{
					_materialsSupported = MSTrace.ParseValueString(drStatus, "materials");

                    // just get tip odometers.
                    try
                    {
						// The (float) cast unboxes and succeeds only if the cell holds a boxed
						// float. A double, DBNull or missing column throws, and the empty catch
						// leaves the values unchanged. If the model cast succeeds and the support
						// cast fails, only the part tip value is updated. InvariantCulture keeps
						// the decimal point, so 12.5f gives "12.5" under any locale.
						float modelTipOdometer = (float)drStatus["modelTipOdometer"];
						_partTipOdometer = modelTipOdometer.ToString(CultureInfo.InvariantCulture);
						float supportTipOdometer = (float)drStatus["supportTipOdometer"];
						_supportTipOdomenter = supportTipOdometer.ToString(CultureInfo.InvariantCulture);
					}
					catch (Exception) { }

					// These reads run even when the tip odometer block failed, because that block
					// swallows its own exceptions.
					_modelExtruderOdometer = MSTrace.ParseValueString(drStatus, "modelExtruderOdometer");
					_supportExtruderOdometer = MSTrace.ParseValueString(drStatus, "supportExtruderOdometer");
					_modelExtruderSerialNumber = MSTrace.ParseValueString(drStatus, "modelExtruderSerialNumber");
					_supportExtruderSerialNumber = MSTrace.ParseValueString(drStatus, "supportExtruderSerialNumber");
					_productSerialNumber = MSTrace.ParseValueString(drStatus, "productSerialNumber");
				}
			}

			public string MaterialsSupported {
				get { return _materialsSupported; }
			}

			public string PartTipOdometer {
				get { return _partTipOdometer; }
			}

			public string SupportTipOdometer {
				get { return _supportTipOdomenter; }
			}

			public string ProductSerialNumber {
				get { return _productSerialNumber; }
			}

			public string ModelExtruderSerialNumber {
				get { return _modelExtruderSerialNumber; }
			}

			public string SupportExtruderSerialNumber {
				get { return _supportExtruderSerialNumber; }
			}

			public string ModelExtruderOdometer {
				get { return _modelExtruderOdometer; }
			}

			public string SupportExtruderOdometer {
				get { return _supportExtruderOdometer; }
			}
		}

		#endregion

		#region class GeneralStatus

		/// <summary>
		/// Holds modeler type, controller version, server time and, for one modeler type only, a
		/// serial number. All fields are read from row 0 of the "General" table.
		/// </summary>
		private class GeneralStatus
		{
			private string _modelerType;
			private string _controllerVersion;
			private string _serverTime;
			private string _serialNumber; // used for Tarpon only, udn

			public GeneralStatus()
			{
				Initialize();
			}

			public string ControllerVersion
			{
				get { return _controllerVersion; }
			}

			public string ModelerType
			{
				get { return _modelerType; }
			}

			public string ServerTime
			{
				get { return _serverTime; }
			}

			public string SerialNumber
			{
				get { return _serialNumber; }
			}

			private void Initialize()
			{
				_modelerType = "";
				_controllerVersion = "";
				_serverTime = "";
				_serialNumber = "";
			}

			public string DumpGeneralStatus()
			{
				StringBuilder returnString = new StringBuilder();
				returnString.AppendLine("--- Extracted General Information ---");
				returnString.AppendLine("modelerType: " + _modelerType);
				returnString.AppendLine("controllerVersion: " + _controllerVersion);
				returnString.AppendLine("serverTime: " + _serverTime);
				// The comparison is exact and case-sensitive, so "Tarpon1" would not print the
				// serial number line.
				if (_modelerType == "tarpon1")
				{
					returnString.AppendLine("serialNumber: " + _serialNumber);
				}

				return returnString.ToString();
			}

			public void ParseGeneralStatus(DataSet ds)
			{
				// Requires a "General" table with at least one row; otherwise this throws before
				// any field is set.
				DataRow dr = ds.Tables["General"].Rows[0];
				_modelerType = MSTrace.ParseValueString(dr, "modelerType");
				_controllerVersion = MSTrace.ParseValueString(dr, "controllerVersion");
				// Server time goes through the date-specific parser rather than ParseValueString.
				_serverTime = MSTrace.ParseDateValueString(dr, "serverTime");
				// If a later parse reports a different modeler type, _serialNumber keeps its
				// earlier value, but DumpGeneralStatus hides it because it tests the same
				// condition.
				if (_modelerType == "tarpon1")
				{
					_serialNumber = MSTrace.ParseValueString(dr, "udn");
				}
			}
		}

		#endregion

		public partial class JobInfo
		{
			/// <summary>
			/// Every job field is kept as a string except _timeOffset (double) and _numPartsInPack
			/// (int). Defaults come from shared MSTrace constants set in Initialize.
			/// </summary>
			private string _id;
			private string _nameOrig;
			private string _nameStored;
			private string _ownerOrig;
			private string _ownerStored;
			private string _startTime;
			private string _startBuildTime;
			private string _durationEstimate;
			private string _modelTip;
			private string _modelMaterial;
			private string _modelMaterialEstimate;

			private string _supportTip;
			private string _sliceHeight;
			private string _supportMaterial;
			private string _supportMaterialEstimate;
			private string _packListOrig;
			private string _packListStored;

			private string _versionBuild;
			private string _comment;

			private string _modelMaterialAtStart;
			private string _supportMaterialAtStart;

			private string _endBuildTime;
			private string _durationActual;
			private string _completionStatus;

			private string _modelMaterialActual;
			private string _supportMaterialActual;

			private string _modelMaterialAtFinish;
			private string _supportMaterialAtFinish;

			private string _doneTime;
			private double _timeOffset;

			private string _partMatlStatus1;
			private string _partMatlStatus2;
			private string _supportMatlStatus1;
			private string _supportMatlStatus2;

			private string _partSerialBuildStartOrig;
			private string _partSerialBuildStartStored;
			private string _partSerialBuildDoneOrig;
			private string _partSerialBuildDoneStored;
			private string _supportSerialBuildStartOrig;
			private string _supportSerialBuildStartStored;
			private string _supportSerialBuildDoneOrig;
			private string _supportSerialBuildDoneStored;

			private string _partLotBuildStart;
			private string _partLotBuildDone;
			private string _supportLotBuildStart;
			private string _supportLotBuildDone;

			private string _partSingleSpoolVolumeStart;
			private string _partSingleSpoolVolumeDone;
			private string _supportSingleSpoolVolumeStart;
			private string _supportSingleSpoolVolumeDone;

			private string _modelHeadTemp;
			private string _supportHeadTemp;
			private string _envTemp;

			/// <summary>
			/// Initialize does not set this field, so NumPartsInPack returns "0" until it is
			/// assigned.
			/// </summary>
			private int _numPartsInPack;
			private string _ovenTempOffset;

			private string _partBuildStyle;
			private string _systemMode;
			private string _cmbLock;
			private string _guid;
			
			private string _numberOfExtruders;
			private MultiExtruderNozzle _nozzle1;
			private MultiExtruderNozzle _nozzle2;
			private MultiExtruderNozzle _nozzle3;
			private MultiExtruderNozzle _nozzle4;

			private string _numBays;
			private MultiExtruderBay _bayA;
			private MultiExtruderBay _bayB;
			private MultiExtruderBay _bayC;
			private MultiExtruderBay _bayD;

			/// <summary>
			/// Sets defaults from the shared constants. _modelMaterialEstimate and
			/// _supportMaterialEstimate are not assigned here, so their getters return null until
			/// set.
			/// </summary>
			private void Initialize()
			{
				// "0" (like "") marks the ID as not yet known; CheckID relies on this to accept
				// the first real ID.
				_id = "0";
				// _nameOrig starts empty, unlike _nameStored, because CheckName treats a blank
				// _nameOrig as "no name yet".
				_nameOrig = "";
				_nameStored = _strUndefined;
				_ownerOrig = _strUndefined;
				_ownerStored = _strUndefined;
				_startTime = "";
				_startBuildTime = "";
				_durationEstimate = _strNegative1;
				_modelMaterial = _strUndefined;
				_modelTip = _strUndefined;
				_supportMaterial = _strUndefined;
				_supportTip = _strUndefined;
				_sliceHeight = _strFloatingZero;
				_modelMaterialAtStart = _strNegative1;
				_supportMaterialAtStart = _strNegative1;
				_packListOrig = _strUndefined;
				_packListStored = _strUndefined;
				_versionBuild = _strNegative1;
				_comment = _strUndefined;

				_endBuildTime = "";
				_durationActual = _strNegative1;
				_completionStatus = _strUndefined;
				_modelMaterialActual = _strNegative1;
				_supportMaterialActual = _strNegative1;
				_modelMaterialAtFinish = _strNegative1;
				_supportMaterialAtFinish = _strNegative1;
				_doneTime = "";
				_timeOffset = 0.0;

				_partMatlStatus1 = _strZero;
				_partMatlStatus2 = _strZero;
				_supportMatlStatus1 = _strZero;
				_supportMatlStatus2 = _strZero;
				_partSerialBuildStartOrig = _strZero;
				_partSerialBuildDoneOrig = _strZero;
				_supportSerialBuildStartOrig = _strZero;
				_supportSerialBuildDoneOrig = _strZero;
				_partSerialBuildStartStored = _strZero;
				_partSerialBuildDoneStored = _strZero;
				_supportSerialBuildStartStored = _strZero;
				_supportSerialBuildDoneStored = _strZero;

				_partLotBuildStart = _strZero;
				_partLotBuildDone = _strZero;
				_supportLotBuildStart = _strZero;
				_supportLotBuildDone = _strZero;

				_partSingleSpoolVolumeStart = _strZero;
				_partSingleSpoolVolumeDone = _strZero;
				_supportSingleSpoolVolumeStart = _strZero;
				_supportSingleSpoolVolumeDone = _strZero;

				_modelHeadTemp = _strNegative1;
				_supportHeadTemp = _strNegative1;
				_envTemp = _strNegative1;

				_ovenTempOffset = _strZero;

				_partBuildStyle = _strUndefined;
				_systemMode = _strUndefined;

				_cmbLock = _strUndefined;
				_guid = _strDefaultGuid;

				// Four nozzle objects labelled "1" to "4" always exist, whatever
				// _numberOfExtruders says. Code reading them need not test for null unless a
				// setter replaces one with null.
				_numberOfExtruders = _strZero;
				_nozzle1 = new MultiExtruderNozzle("1");
				_nozzle2 = new MultiExtruderNozzle("2");
				_nozzle3 = new MultiExtruderNozzle("3");
				_nozzle4 = new MultiExtruderNozzle("4");

				// Bays A to D are created up front in the same way as the nozzles, independent of
				// the _numBays count.
				_numBays = _strZero;
				_bayA = new MultiExtruderBay("A");
				_bayB = new MultiExtruderBay("B");
				_bayC = new MultiExtruderBay("C");
				_bayD = new MultiExtruderBay("D");
			}

			public JobInfo()
			{	
				Initialize();
			}

			public string NameOrig { get { return _nameOrig; } }
			public string NameStored { get { return _nameStored; } }
			public string OwnerOrig { get { return _ownerOrig; } }
			public string OwnerStored { get { return _ownerStored; } }
			public string StartTime { get { return _startTime; } }
			public string StartBuildTime { get { return _startBuildTime; } }
			public string EndBuildTime { get { return _endBuildTime; } }
			public string DoneTime { get { return _doneTime; } }
			public string DurationEstimate { get { return _durationEstimate; } }
			public string DurationActual { get { return _durationActual; } }
			public string ModelMaterial { get { return _modelMaterial; } }
			public string ModelTip { get { return _modelTip; } }
			public string ModelMaterialEstimate { get { return _modelMaterialEstimate; } }
			public string SupportMaterial { get { return _supportMaterial; } }
			public string SupportTip { get { return _supportTip; } }
			public string SliceHeight { get { return _sliceHeight; } }
			public string SupportMaterialEstimate { get { return _supportMaterialEstimate; } }
			public string ModelMaterialAtStart { get { return _modelMaterialAtStart; } }
			public string SupportMaterialAtStart { get { return _supportMaterialAtStart; } }
			public string PackListOrig { get { return _packListOrig; } }
			public string PackListStored { get { return _packListStored; } }
			/// <summary>
			/// Converts the int on each read using the current culture's formatting.
			/// </summary>
			public string NumPartsInPack { get { return _numPartsInPack.ToString(); } }
			public string VersionBuild { get { return _versionBuild; } }
			public string Comment { get { return _comment; } }
			public string CompletionStatus { get { return _completionStatus; } }
			public string ModelMaterialActual { get { return _modelMaterialActual; } }
			public string SupportMaterialActual { get { return _supportMaterialActual; } }
			public string ModelMaterialAtFinish { get { return _modelMaterialAtFinish; } }
			public string SupportMaterialAtFinish { get { return _supportMaterialAtFinish; } }
			public string ModelHeadTemp { get { return _modelHeadTemp; } }
			public string SupportHeadTemp { get { return _supportHeadTemp; } }
			public string EnvTemp { get { return _envTemp; } }
			/// <summary>
			/// From here on, the properties have setters, so callers can overwrite these values
			/// after construction.
			/// </summary>
			public double TimeOffset { get { return _timeOffset; } set { _timeOffset = value; } }
			public string PartMatlStatus1 { get { return _partMatlStatus1; } set { _partMatlStatus1 = value; } }
			public string PartMatlStatus2 { get { return _partMatlStatus2; } set { _partMatlStatus2 = value; } }
			public string SupportMatlStatus1 { get { return _supportMatlStatus1; } set { _supportMatlStatus1 = value; } }
			public string SupportMatlStatus2 { get { return _supportMatlStatus2; } set { _supportMatlStatus2 = value; } }
			public string PartSerialBuildStartOrig { get { return _partSerialBuildStartOrig; } set { _partSerialBuildStartOrig = value; } }
			public string PartSerialBuildStartStored { get { return _partSerialBuildStartStored; } set { _partSerialBuildStartStored = value; } }
			public string PartSerialBuildDoneOrig { get { return _partSerialBuildDoneOrig; } set { _partSerialBuildDoneOrig = value; } }
			public string PartSerialBuildDoneStored { get { return _partSerialBuildDoneStored; } set { _partSerialBuildDoneStored = value; } }
			public string SupportSerialBuildStartOrig { get { return _supportSerialBuildStartOrig; } set { _supportSerialBuildStartOrig = value; } }
			public string SupportSerialBuildStartStored { get { return _supportSerialBuildStartStored; } set { _supportSerialBuildStartStored = value; } }
			public string SupportSerialBuildDoneOrig { get { return _supportSerialBuildDoneOrig; } set { _supportSerialBuildDoneOrig = value; } }
			public string SupportSerialBuildDoneStored { get { return _supportSerialBuildDoneStored; } set { _supportSerialBuildDoneStored = value; } }
			public string PartLotBuildStart { get { return _partLotBuildStart; } set { _partLotBuildStart = value; } }
			public string PartLotBuildDone { get { return _partLotBuildDone; } set { _partLotBuildDone = value; } }
			public string SupportLotBuildStart { get { return _supportLotBuildStart; } set { _supportLotBuildStart = value; } }
			public string SupportLotBuildDone { get { return _supportLotBuildDone; } set { _supportLotBuildDone = value; } }
			public string PartSingleSpoolVolumeStart { get { return _partSingleSpoolVolumeStart; } set { _partSingleSpoolVolumeStart = value; } }
			public string PartSingleSpoolVolumeDone { get { return _partSingleSpoolVolumeDone; } set { _partSingleSpoolVolumeDone = value; } }
			public string SupportSingleSpoolVolumeStart { get { return _supportSingleSpoolVolumeStart; } set { _supportSingleSpoolVolumeStart = value; } }
			public string SupportSingleSpoolVolumeDone { get { return _supportSingleSpoolVolumeDone; } set { _supportSingleSpoolVolumeDone = value; } }
			public string CmbLock { get { return _cmbLock; } set { _cmbLock = value; } }
			public string Guid { get { return _guid; } set { _guid = value; } }

			public string NumberOfExtruders { get { return _numberOfExtruders; } set { _numberOfExtruders = value; } }
			public MultiExtruderNozzle Nozzle1 { get { return _nozzle1; } set { _nozzle1 = value; } }
			public MultiExtruderNozzle Nozzle2 { get { return _nozzle2; } set { _nozzle2 = value; } }
			public MultiExtruderNozzle Nozzle3 { get { return _nozzle3; } set { _nozzle3 = value; } }
			public MultiExtruderNozzle Nozzle4 { get { return _nozzle4; } set { _nozzle4 = value; } }

			public string OvenTempOffset { get { return _ovenTempOffset; } set { _ovenTempOffset = value; } }

			public string PartBuildStyle { get { return _partBuildStyle; } set { _partBuildStyle = value; } }

			public string SystemMode { get { return _systemMode; } set { _systemMode = value; } }

			public string NumBays { get { return _numBays; } set { _numBays = value; } }
			public MultiExtruderBay BayA { get { return _bayA; } set { _bayA = value; } }
			public MultiExtruderBay BayB { get { return _bayB; } set { _bayB = value; } }
			public MultiExtruderBay BayC { get { return _bayC; } set { _bayC = value; } }
			public MultiExtruderBay BayD { get { return _bayD; } set { _bayD = value; } }

			/// <summary>
			/// Removes only one trailing comma: "a,b," becomes "a,b" and "a,," becomes "a,". An
			/// empty string is returned unchanged.
			/// </summary>
			private string StripEndingComma(string packList)
			{
				string returnString = packList;
				int len = packList.Length;
				if (len > 0)
				{
					char commaChar = ',';
					char lastChar = packList[len - 1];
					if (lastChar == commaChar)
					{
						returnString = packList.Remove(len - 1);
					}
				}
				return returnString;
			}

			/// <summary>
			/// Counts one part per comma-separated entry. An entry of the form name*N adds N
			/// instead of 1. Example: "a*3,b,c*x," is stripped to "a*3,b,c*x", which gives 3 + 1 +
			/// 2 = 6, because "x" fails to parse and adds 2. An empty list splits into one empty
			/// entry and returns 1. A null list throws inside StripEndingComma, and the outer catch
			/// logs it and returns the initial 1.
			/// </summary>
			private int ParseNumPartsInPack(string packList)
			{
				int numParts = 1;
				try
				{
					string commaString = ",";

					// strip ending comma before splitting packlist string
					string[] partArray = StripEndingComma(packList).Split(commaString.ToCharArray());
					// Empty entries from ",," still count as one part each, since they contain no
					// '*'.
					if (partArray.Length > 0)
					{
						numParts = 0;
						foreach (string part in partArray)
						{
							if (part.Contains('*'))
							{
								try
								{
									// Only the text after the first '*' is parsed, so "a*3*4"
									// fails. "a*" fails too, because the remainder is empty. A
									// negative value such as "a*-2" parses and reduces the total.
									int num = Int32.Parse(part.Substring(part.IndexOf('*') + 1));
									numParts += num;
								}
								catch (Exception e)
								{
									Trace.WriteLine(String.Format("MSTraceJobInfo - ParseNumPartsInPack exception: [{0}]", e.Message));
									// When the count after '*' cannot be parsed, the entry is
									// logged and counted as 2 parts.
									numParts += 2;
								}
							}
							else
							{
								numParts++;
							}
						}
					}
					else
					{
						numParts = 1;
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine(String.Format("MSTraceJobInfo - ParseNumPartsInPack exception: [{0}]", e.Message));
				}
				return numParts;
			}

			/// <summary>
			/// The first non-blank name is adopted and its stored form is made with Encrypt. A
			/// later, different name replaces it with "Name Mismatch " plus the new name. Example:
			/// "Part1" is accepted; then "Part2" gives "Name Mismatch Part2". Repeating "Part2"
			/// gives the same marked value again, because the comparison is against the marked
			/// string. A null name throws on Equals.
			/// </summary>
			private void CheckName(string name)
			{
				if (!name.Equals(_nameOrig))
				{
					// Trim means a name made only of spaces still counts as unset and will be
					// overwritten.
					if (_nameOrig.Trim() == "")
					{
						// first time expected
						_nameOrig = name;
						_nameStored = Encrypt(_nameOrig, true);
					}
					else
					{
						// unexpected name mismatches
						Trace.WriteLine(String.Format("MSTraceJobInfo - unexpected job name mismatch orig: [{0}], new: [{1}]'", _nameOrig, name));
						// _nameStored is recomputed so the stored form always follows the current
						// _nameOrig.
						_nameOrig = "Name Mismatch " + name;
						_nameStored = Encrypt(_nameOrig, true);
					}
				}
			}


			/// <summary>
			/// Accepts the first ID when the current one is "" or the initial "0". Any later,
			/// different ID is logged and replaced by a marked value. Example: "17" is accepted;
			/// then "18" gives "ID Mismatch 18".
			/// </summary>
			private void CheckID(string id)
			{
				if (!id.Equals(_id))
				{
					if (_id.Equals("") || _id.Equals("0"))
					{
						// first time expected
						_id = id;
					}
					else
					{
						// unexpected ID mismatches
						Trace.WriteLine(String.Format("MSTraceJobInfo - unexpected ID mismatches, orig: [{0}], parsed: [{1}]", _id, id));
						// The marked value is not "" or "0", so every later, different ID is also
						// treated as a mismatch.
						_id = "ID Mismatch " + id;
					}
				}
			}
		}

		#endregion
	}
}
