/*
 * Wraps a native slicing and packing API in a service that builds, merges, rotates, inspects and
 * validates CMB files and maps client build settings into parameter trees. The heavy objects are
 * created lazily: the native API object, the printer gender metadata read from its NT directory,
 * and a printer-control API built from the gender list, so constructing the manager does no native
 * work. Most file operations pass input and output paths through copy, rename or safe-path
 * helpers, and the native call runs inside the callback those helpers are handed. Generation
 * follows one order: validate inputs, expand the printer's metadata into a PropertiesTree, save it
 * as a PRM beside the output, call the API, then read the produced CMB back through GetCmbInfo. A
 * static processing id, shared by every instance, holds the guid of the last CMB generated so that
 * a later request can resume from a later processing stage.
 */
using NORVEVEX.Utils;
using Microsoft.Diagnostics.Runtime;
using Newtonsoft.Json;
using NLog;
using Peldenor.Admin;
using Peldenor.Parameters.Parameters;
using Peldenor.Shared.Mapping;
using Peldenor.Types.Parameter;
using PeldenorBuildService.BSUtil;
using PeldenorAPI;
using PeldenorAPI.Interop;
using Telnedex;
using Telnedex.Cmb;
using Telnedex.DirectoryStructure;
using Telnedex.Model;
using Telnedex.Structs;
using StlUtilities;
using Telnedex.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using static NORVEVEX.Utils.SanitizerUtil;
using AlveRia;
using AlveRia.Transports;
using CmbInfo = Telnedex.Model.CmbInfo;
using ParameterCategory = Telnedex.Model.ParameterCategory;

namespace PeldenorBuildService
{
	/// <summary>
	/// Implements both the service and the event interfaces. Progress and message callbacks from
	/// the native API are raised again as OperationProgress and OperationMessage, with the request
	/// that started the operation attached.
	/// </summary>
	public class FdmBuildManager : ServiceManager, IServiceApi, IEventApi
	{
		/// <summary>
		/// Created lazily so the program data folders are ensured at most once.
		/// ExecutionAndPublication makes concurrent first callers wait for one run, and an
		/// exception thrown by the factory is cached and rethrown on every later read.
		/// </summary>
		private readonly Lazy<bool> _programDataIsAvailable;
		/// <summary>
		/// Built from the constructor's factory on first use of Api. For the default constructors
		/// the installation lookup runs inside that factory, so a missing installation surfaces on
		/// first use rather than during construction.
		/// </summary>
		private readonly Lazy<PeldenorApi> _api;
		/// <summary>
		/// The factory reads Api.NtDir, so the first read of the gender metadata also forces the
		/// native API to be created.
		/// </summary>
		private readonly Lazy<PrinterGenderApi> _genders;
		/// <summary>
		/// The single-argument Lazy constructor also uses a thread-safe mode, so the password is
		/// fetched from the API once per instance and reused after that.
		/// </summary>
		private readonly Lazy<string> _updatePassword;
		/// <summary>
		/// Constructed from AllPrinterTypes, so its first use also loads the gender metadata and,
		/// through it, the native API.
		/// </summary>
		private readonly Lazy<PrinterApi> _printerApi;

		/// <summary>
		/// Extruder indexes 0 and 1 are the primary model and support extruders. Any index above
		/// this value refers to an entry in the tray's additionalExtruderInfo list.
		/// </summary>
		private const int MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX = 1;
		/// <summary>
		/// Subtracted from an extruder index to get its position in additionalExtruderInfo. For
		/// example, extruder index 2 maps to additionalExtruderInfo[0] and index 3 maps to [1].
		/// </summary>
		private const int MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET = 2;
		/// <summary>
		/// A model file with this extension may have a companion file whose name is the full model
		/// path plus TREATMENTS_FILE_EXTENSION. RenameUnsafeFiles moves both files together.
		/// </summary>
		private const string GCMESH_EXTENSION = ".gcmesh";
		private const string TREATMENTS_FILE_EXTENSION = ".treatments.json";

		/// <summary>
		/// Only COAT_READY_MODE_YES is compared in this code. When a part's coatReadyMode equals
		/// it, the tray's default bead mode sequence is not selected.
		/// </summary>
		private const string COAT_READY_MODE_YES = "yes";
		private const string COAT_READY_MODE_NO = "no";

		/// <summary>
		/// Equals π/180. Multiplying degrees by it gives the radians that Math.Sin and Math.Cos
		/// expect.
		/// </summary>
		private const double DegreeToRadian = 0.017453292519943295;
		private const double MetersToInches = 39.37007874015748;
		/// <summary>
		/// Subtracted from the part gutter before intersection checks, and the result is clamped at
		/// zero.
		/// </summary>
		private const double IntersectionDelta = 0.00039370078740157485;


		/// <summary>
		/// A named logger shared by all instances. Several methods check IsDebugEnabled or
		/// IsTraceEnabled first, so string building and JSON serialization are skipped when that
		/// level is off.
		/// </summary>
		private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger("FdmBuildManager");
		/// <summary>
		/// Both files must exist in a directory for DetermineInsightInstallation to accept it.
		/// </summary>
		private static readonly string[] NecessaryFiles = new [] { "peldenor.bin", "peldenor.dll" };

		/// <summary>
		/// Static, so it is shared by every FdmBuildManager in the process. GenerateCmbTask clears
		/// it when a CMB generation finishes and sets it to the new CMB's guid on success.
		/// validateStatefulRequest compares a client's previous processing id against it. An empty
		/// value means there is no state to resume from.
		/// </summary>
		private static string cmbProcessingId = "";

		#region Constructors

		/// <summary>
		/// Initialize FDM build manager with the default installation
		/// </summary>
		public FdmBuildManager()
			: this(false, null, false)
		{ }

		/// <summary>
		/// Initialize FDM build manager from lazy attribute
		/// </summary>
		/// <param name="perUser"></param>
		/// <param name="dllLocation"></param>
		/// <param name="debug"></param>
		public FdmBuildManager(bool perUser, string dllLocation = null, bool debug = false)
			: this(
					perUser,
					() => new PeldenorApi(DetermineInsightInstallation(dllLocation),debug)
				)
		{ }

		/// <summary>
		/// Resolves the native API directory. With no suggestion it tries the relative development
		/// tree first, which resolves against the process working directory, and then the Program
		/// Files install. With a suggestion, only that path is tried. The first candidate that
		/// holds all NecessaryFiles wins, and anything else throws. For example, a suggested path
		/// missing one of the two files throws even if the default install is complete.
		/// </summary>
		private static string DetermineInsightInstallation(string suggestedPath)
		{
			var variablePath = string.Empty;
			if (suggestedPath == null)
			{
				var noInstallationProdDir = @"..\..\..\pucbuild\system\nt";
				var defaultProdDir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)), "Brisavia", "InsightCore", "nt");

				if (CheckInsightNtIntegrity(noInstallationProdDir))
				{
					variablePath = noInstallationProdDir;
				}
				else if (CheckInsightNtIntegrity(defaultProdDir))
				{
					variablePath = defaultProdDir;
				}
			}
			else if (CheckInsightNtIntegrity(suggestedPath))
			{
				variablePath = suggestedPath;
			}
			
			// variablePath stays empty only when no candidate passed the integrity check.
			if(variablePath == string.Empty)
			{
				throw new Exception("Cannot find one or more of " + string.Join(", ",NecessaryFiles) + " from " + variablePath + "!");
			}
			return variablePath;
		}

		private static bool CheckInsightNtIntegrity(string path)
		{
			// Returns false at once for a missing directory, then requires every file in
			// NecessaryFiles. One missing file rejects the path.
			return Directory.Exists(path) &&
				NecessaryFiles.All(f => File.Exists(Path.Combine(path, f)));
		}

		/// <summary>
		/// Initialize FDM build manager from lazy attribute
		/// </summary>
		/// <param name="perUser"></param>
		/// <param name="apiFactory"></param>
		public FdmBuildManager(bool perUser, Func<PeldenorApi> apiFactory)
		{

			// Must be assigned before the CheckProgramDataStructure call below, because that call
			// reads its Value.
			_programDataIsAvailable = new Lazy<bool>(() =>
			{
				ProductDirectory.EnsureProgramDataStructure(true);

				return true;
			}, LazyThreadSafetyMode.ExecutionAndPublication);

			// The eager check reports access problems early, but only to the log. Because the Lazy
			// caches a factory exception, each later call to CheckProgramDataStructure throws that
			// same exception again.
			try
			{
				CheckProgramDataStructure();
			}
			catch (Exception e)
			{
				Logger.Error(e, "Error trying to initialize/check program data access rights");
			}

			// Only wrapped here. The factory, and with it the installation lookup of the default
			// constructors, runs on the first access to Api.
			_api = new Lazy<PeldenorApi>(apiFactory, LazyThreadSafetyMode.ExecutionAndPublication);
			_genders = new Lazy<PrinterGenderApi>(LoadGenders, LazyThreadSafetyMode.ExecutionAndPublication);
			_updatePassword = new Lazy<string>(UpdatePassword);
			_printerApi = new Lazy<PrinterApi>(CreatePrinterApi, LazyThreadSafetyMode.ExecutionAndPublication);
		}

		/// <summary>
		/// Both events start with an empty handler, so raising them never needs a null check even
		/// when nothing subscribes.
		/// </summary>
		public event EventHandler<FdmBuildServiceEventArgs> OperationProgress = (e, f) => { };
		public event EventHandler<FdmBuildServiceMessageArgs> OperationMessage = (e, f) => { };
		
		public PrinterApi PrinterApi { get { return _printerApi.Value; } }

		private PrinterApi CreatePrinterApi()
		{
			return new PrinterApi(AllPrinterTypes, false);
		}

		/// <summary>
		/// Goes through _genders, so the first call loads all printer gender metadata from the NT
		/// directory.
		/// </summary>
		private PrinterGender FromPrinterType(PrinterType type)
		{
			return _genders.Value.FromPrinterType(type).Gender;
		}

		private ParametersMetadata Metadata(PrinterType type)
		{
			return _genders.Value.FromPrinterType(type);
		}

		private PrinterGenderApi LoadGenders()
		{
			return new PrinterGenderApi(_api.Value.NtDir);
		}

		/// <summary>
		/// Reading this property forces creation of the native API through Api.
		/// </summary>
		public string NtDir { get => Api.NtDir; }

		/// <summary>
		/// Returns true, or rethrows the cached exception from ensuring the program data structure.
		/// Callers invoke it at the start of build operations only for that side effect.
		/// </summary>
		private bool CheckProgramDataStructure()
		{
			return _programDataIsAvailable.Value;
		}

		#endregion

		#region Printer API

		/// <summary>
		/// The first read creates the native API. Any exception from construction is cached and
		/// rethrown on every later read.
		/// </summary>
		public PeldenorApi Api { get { return _api.Value; } }

		/// <summary>
		/// Returns all printer types
		/// </summary>
		public PrinterType[] AllPrinterTypes { get { return _genders.Value.PrinterTypeList.Keys.ToArray(); } }

		/// <summary>
		/// Returns non-Dorado printer types
		/// </summary>
		public PrinterType[] NonDoradoPrinters { get { return AllPrinterTypes.Where(type => !PrinterCategory.DoradoPrinterTypes.Contains(type)).ToArray(); } }

		/// <summary>
		/// Returns only VWRF printer types
		/// </summary>
		public PrinterType[] VWRFPrinterTypes { get { return AllPrinterTypes.Where(type => PrinterCategory.VariableWidthRoadsPrinterTypes.Contains(type)).ToArray(); } }

		/// <summary>
		/// Returns the insight processing version
		/// </summary>
		public virtual string GetInsightVersion()
		{
			// Formats the version as "major.minor (build)" with the invariant culture. For
			// example, version 3.12.405 becomes "3.12 (405)".
			var version = Api.Version;
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1} ({2})", version.Major, version.Minor, version.Build);
		}

		/// <summary>
		/// Returns the parameters version
		/// </summary>
		public virtual string GetParametersVersion()
		{
			// This is the version of the parameter metadata loaded from the NT directory, which is
			// separate from the native API version that GetInsightVersion reports.
			return _genders.Value.Version;
		}

		/// <summary>
		/// Returns parameters metadata for particular printer
		/// </summary>
		/// <param name="printerType"></param>
		/// <returns></returns>
		public ParametersMetadata GetPrinterMetadata(PrinterType printerType)
		{
			return _genders.Value.FromPrinterType(printerType);
		}


		/// <summary>
		/// Start and Stop forward to the native API. Start returns whatever the API reports.
		/// </summary>
		public bool Start()
		{
			return Api.Start();
		}

		public void Stop()
		{
			Api.Stop();
		}

		/// <summary>
		/// Throws for an uninstalled printer type, then computes the purge part placement for the
		/// given parts inside the printer's build envelope.
		/// </summary>
		public Vector CalculatePurgePartPlacement(PrinterType printerType, List<PlacementInfo> placementInfo)
		{
			printerType.CheckIfInstalled();

			var gender = FromPrinterType(printerType);
			var env = gender.envelope;

			// Each placement is rebuilt with the path handed back by ZipWithCopiedFilepaths in
			// place of its cmbFilePath, and its offsets and rotation are kept. The final lambda
			// receives the rebuilt list and runs the native placement against the envelope.
			return ZipWithCopiedFilepaths(placementInfo, info => info.cmbFilePath,
				(info, safeCmbPath) => new PlacementInfo
				{
					cmbFilePath = safeCmbPath,
					offsets = info.offsets,
					rotationInZ = info.rotationInZ,
					rotationContourShift = info.rotationContourShift
				},
				placements =>
					Api.CalculatePurgePartPlacement(env, placements));
		}

		/// <summary>
		/// Throws for an uninstalled printer type, then asks the API which parameter aliases the
		/// operation needs, passing printerType.ToUnmString() as the printer identifier.
		/// </summary>
		public Dictionary<string, string> RequiredParameterAliases(PeldenorApi.OperationType operation, PrinterType printerType)
		{
			printerType.CheckIfInstalled();

			return Api.RequiredParameterAliases(operation, printerType.ToUnmString());
        }


        /// <summary>
        /// Merges cmb files
        /// </summary>
        /// <param name="printerType"></param>
        /// <param name="placementInfo"></param>
        /// <param name="partGutter"></param>
        /// <param name="outputFilename"></param>
        /// <param name="purgePart"></param>
        /// <param name="outputVersion"></param>
        /// <param name="imageData"></param>
        /// <param name="zPauses"></param>
        /// <returns></returns>
        public virtual MergeCmbsResponse MergeCMBs(
			PrinterType printerType,
			List<PlacementInfo> placementInfo,
			double partGutter,
			string outputFilename,
			PlacementInfo purgePart,
			CmbVersion? outputVersion,
			DataUrl imageData,
			int[] zPauses,
			bool confidential = false,
			string userId = null,
			bool cmbLock = false,
			string modellerSerialNumber = null,
			string controllerSWVersion = null,
			bool variableWidth = false)
		{
			// Lower-casing first makes the extension check case-insensitive. For example,
			// "Tray.CMB.GZ" passes, while "tray.cmbx" returns an error response without any merge.
			var output = outputFilename.ToLower();

			if (!output.EndsWith(".cmb") && !output.EndsWith(".cmb.gz"))
			{
				var errorResponse = new MergeCmbsResponse();
				errorResponse.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.decoration, DiagnosticInfoStatusCode.peldenor_invalid_output_cmb, "Output filename extension must be cmb or cmb.gz");

				return errorResponse;
			}
			
			// DoMergeCMBs deletes any existing output before merging, so the File.Exists check
			// below reflects only this merge.
			var response = DoMergeCMBs(printerType, placementInfo, partGutter, outputFilename, purgePart, outputVersion, imageData, 
				zPauses, confidential, userId, cmbLock, modellerSerialNumber, controllerSWVersion, variableWidth);

			// Resolves a relative name against the temp directory exactly as DoMergeCMBs does, so
			// both look at the same file.
			if (!Path.IsPathRooted(outputFilename))
			{
				outputFilename = Path.Combine(Path.GetTempPath(), outputFilename);
			}

			if (!File.Exists(outputFilename))
			{
				response.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.decoration, DiagnosticInfoStatusCode.peldenor_merge_failed, "Merged cmb file was not created.");
				Logger.Error("Merged cmb file {0} was not created.", outputFilename);
			}
			else
			{
				// Reads the merged file back with first-layer analysis turned on, which also fills
				// cmbInfo.firstLayerMaterial.
				var outputInfo = GetCmbInfo(outputFilename, null, true);

				if (outputInfo.diagnostic_info.hasDiagnosticError())
				{
					// Puts the read error first in the diagnostics, ahead of whatever the merge
					// itself reported.
					response.diagnostic_info.Insert(0, outputInfo.diagnostic_info[0]);
		}

				response.cmbInfo = outputInfo.cmbInfo;
			}

			return response;
		}

		public virtual string ExportSimulationData(
			PrinterType printerType,
			List<PlacementInfo> placementInfo,
			double partGutter,
			PlacementInfo purgePart,
			CmbVersion? outputVersion,
			int[] zPauses,
			SimulationInfo simulationInfo,
			bool confidential = false,
			string userId = null,
			bool cmbLock = false,
			string modellerSerialNumber = null,
			string controllerSWVersion = null,
			bool variableWidth = false)
		{
			// The simulation data is written to outputFile, so it must be named before any merge
			// work starts.
			if (simulationInfo == null || string.IsNullOrWhiteSpace(simulationInfo.outputFile))
			{
				throw new ArgumentException("Simulation data export output filename must not be empty");
			}
			
			// No image is passed. The merge response is discarded, and the method returns
			// simulationInfo.outputFile.
			DoMergeCMBs(printerType, placementInfo, partGutter, simulationInfo.outputFile, purgePart, outputVersion, null,
				zPauses, confidential, userId, cmbLock, modellerSerialNumber, controllerSWVersion, variableWidth, simulationInfo);

			return simulationInfo.outputFile;
		}

		/// <summary>
		/// Merges the CMBs.
		/// </summary>
		/// <param name="printerType">Printer type to be used.</param>
		/// <param name="placementInfo">Placement information of CMBs.</param>
		/// <param name="partGutter">Gutter between parts.</param>
		/// <param name="outputFilename">Output file name.</param>
		/// <param name="purgePart">Purge part placement info.</param>
		/// <param name="outputVersion">Version of cmb that the merge command will use if specified.</param>
		/// <param name="imageData">image data to be saved with the merged cmbd.</param>
		/// <param name="zPauses">Optional z pauses for the disMan</param>
		/// <returns>A diagnostic info with error or success information</returns>
		protected MergeCmbsResponse DoMergeCMBs(
			PrinterType printerType,
			List<PlacementInfo> placementInfo,
			double partGutter,
			string outputFilename,
			PlacementInfo purgePart,
			CmbVersion? outputVersion,
			DataUrl imageData,
			int[] zPauses,
			bool confidential = false,
			string userId = null,
			bool cmbLock = false,
			string modellerSerialNumber = null,
			string controllerSWVersion = null,
			bool variableWidth = false,
			SimulationInfo simulationInfo = null)
		{
			// A locked CMB needs both the modeller serial number and the controller software
			// version. A null or empty value for either throws before any file is touched.
			if (cmbLock)
			{
				if (string.IsNullOrEmpty(controllerSWVersion) || string.IsNullOrEmpty(modellerSerialNumber))
				{
					throw new ArgumentException("Locked cmb should have modeller serial number and controller software version.");
				}
			}

			// Variable-width output requires an explicit outputVersion.
			if(variableWidth && outputVersion == null)
			{
				throw new ArgumentException("Variable width cmb should have output version.");
			}


			CheckProgramDataStructure();

			// Check for printer type
			printerType.CheckIfInstalled();

			// A relative output name is placed in the temp directory. For example, "merged.cmb"
			// becomes <temp>\merged.cmb.
			if (!Path.IsPathRooted(outputFilename))
			{
				outputFilename = Path.Combine(Path.GetTempPath(), outputFilename);
			}

			// Deleting first stops a leftover file from an earlier run from being taken by
			// MergeCMBs as this merge's result.
			if (File.Exists(outputFilename))
			{
				File.Delete(outputFilename);
			}

			// The envelope, the modeler CMB version and the remnant-fill support flag come from
			// the printer's gender metadata and are passed unchanged to the native pack-and-merge
			// call.
			var gender = FromPrinterType(printerType);
			var envelope = gender.envelope;
			var version = gender.ModelerCmbVersion();
			var supportsVariableWidthRemnantFill = gender.supportsVariableWidthRemnantFill;

			// Capture the diagnostic info
			// Avoid the file name is non-ascii character, else the C++ InsightInterface can't support it.
			return OutputToSafePath(outputFilename, safeOutputFilename =>
			{
				// Make a list of CMB files' name.
				return ZipWithCopiedFilepaths(placementInfo, placement => placement.cmbFilePath,
					(placement, safeCmbPath) => new PlacementInfo
					{
						cmbFilePath = safeCmbPath,
						offsets = placement.offsets,
						rotationInZ = placement.rotationInZ,
						rotationContourShift = placement.rotationContourShift,
					}, input =>
					{
						// Assigned inside whichever branch runs. With a purge part it is set
						// inside the nested callback, and the outer lambda returns the value
						// captured there.
						MergeCmbsResponse response = null;
						// Without a purge part, ppInput is null. With one, the purge part's file
						// is also routed through DoWithCopiedFilepath, and the part is passed as
						// the pick-bottom placement with its own offsets and rotation.
						if (purgePart == null)
						{
							response = Api.PackAndMergeCMBs(printerType, envelope, version, supportsVariableWidthRemnantFill, input, partGutter, ppInput: null, outputVersion: outputVersion,
							safeOutputFilename, imageData, zPauses, confidential, userId, cmbLock, modellerSerialNumber, controllerSWVersion, variableWidth, simulationInfo);
						}
						else
						{
							DoWithCopiedFilepath(purgePart.cmbFilePath, safePurgePartPath =>
							{
								PlacementInfo pickBottom = new PlacementInfo
								{
									cmbFilePath = safePurgePartPath,
									offsets = purgePart.offsets,
									rotationInZ = purgePart.rotationInZ,
									rotationContourShift = purgePart.rotationContourShift
								};
								response = Api.PackAndMergeCMBs(printerType, envelope, version, supportsVariableWidthRemnantFill, input, partGutter, pickBottom, outputVersion: outputVersion,
									safeOutputFilename, imageData, zPauses, confidential, userId, cmbLock, modellerSerialNumber, controllerSWVersion, variableWidth, simulationInfo);

								// DoWithCopiedFilepath needs a return value. The real result
								// leaves through the captured response variable.
								return 0;
							});
						}
						return response;
					});
			});
		}
    
		/// <summary>
		/// Checks the target before the API writes the JSON: the path must not be blank and its
		/// directory must already exist. A bare file name such as "materials.json" has an empty
		/// directory part, which Directory.Exists rejects, so it throws.
		/// </summary>
		public virtual void getAllMaterialsJson(string jsonPath)
		{
            Logger.Info(string.Format(CultureInfo.InvariantCulture, "getAllMaterialsJson() => jsonPath={0}", jsonPath));

			if (string.IsNullOrWhiteSpace(jsonPath))
			{
				throw new ArgumentException("Path to json file should not be empty");
			}

			var dir = Path.GetDirectoryName(jsonPath);
			if (!Directory.Exists(dir))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "getAllMaterialsJson() => Directory {0} does not exist", dir));
			}

			Api.GetAllMaterialsJson(jsonPath);
		}

        /// <summary>
        /// Uses the same validation as getAllMaterialsJson, then has the API write the printer
        /// families JSON to jsonPath.
        /// </summary>
        public virtual void getPrinterFamiliesJson(string jsonPath)
        {
            Logger.Info(string.Format(CultureInfo.InvariantCulture, "getPrinterFamiliesJson() => jsonPath={0}", jsonPath));

            if (string.IsNullOrWhiteSpace(jsonPath))
            {
                throw new ArgumentException("Path to json file should not be empty");
            }

            var dir = Path.GetDirectoryName(jsonPath);
            if (!Directory.Exists(dir))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "getPrinterFamiliesJson() => Directory {0} does not exist", dir));
            }

            Api.GetPrinterFamiliesJson(jsonPath);
        }

        /// <summary>
        /// Rotates one CMB about Z into outputFilename. It returns the output's CmbInfo, the
        /// contour shift used for the rotation, and, when requested, the XY bounding box of the STL
        /// after stlTransform. The variable-width and extension checks run before the printer
        /// check, and a relative output name resolves to the temp directory. The tuple is built
        /// inside the copied-path callback because it reads the output after the native update.
        /// </summary>
        public virtual Tuple<CmbInfo, Vector, BoundingBox> RotateCmb(PrinterType printerType, string inputCmbFileName, double zRotation,
			string outputFilename, CmbVersion? outputVersion, bool variableWidth = false, string stlFilePath = null, float[] stlTransform = null)
		{
			if (variableWidth && outputVersion == null)
			{
				throw new ArgumentException("Variable width cmb should have output version.");
			}

			CheckProgramDataStructure();

			// The extension check is case-insensitive like MergeCMBs, but a bad extension throws
			// here instead of returning an error response.
			var output = outputFilename.ToLower();

			if (!output.EndsWith(".cmb") && !output.EndsWith(".cmb.gz"))
			{
				throw new Exception("Output filename extension must be cmb or cmb.gz");
			}

			// Check for printer type
			printerType.CheckIfInstalled();

			if (!Path.IsPathRooted(outputFilename))
			{
				outputFilename = Path.Combine(Path.GetTempPath(), outputFilename);
			}

			BoundingBox stlBoundingBox = null;

			// The STL bounding box is computed only when both a path and a transform are given;
			// otherwise the third tuple item is null. Only X and Y of the transformed bounds are
			// kept, and the transformed STL file is deleted once its bounds are read.
			if (stlFilePath != null && stlTransform != null)
			{
				var transformResult = StlUtilities.Operations.TransformSTL(stlFilePath, new Transform(stlTransform));

				stlBoundingBox = new BoundingBox
				{
					min = new Vector
					{
						x = transformResult.BoundingBoxMinimum.X,
						y = transformResult.BoundingBoxMinimum.Y
					},
					max = new Vector
					{
						x = transformResult.BoundingBoxMaximum.X,
						y = transformResult.BoundingBoxMaximum.Y
					}
				};

				if (File.Exists(transformResult.FilePath))
				{
					File.Delete(transformResult.FilePath);
				}
			}

			var gender = FromPrinterType(printerType);
			var envelope = gender.envelope;
			var version = gender.ModelerCmbVersion();
			var supportsVariableWidthRemnantFill = gender.supportsVariableWidthRemnantFill;

			// Avoid the file name is non-ascii character, else the InsightInterface can't support it.
			// Note that we need the scoping variables in this case, since the cmbInfo will be used in the returned Tuple
			return DoWithCopiedFilepath(inputCmbFileName, safeCmbPath =>
			{
				// Get the cmb info.
				CmbInfo cmbInfo = GetCmbInfo(safeCmbPath, null, true).cmbInfo;

				// Calculate the location of the min point
				zRotation %= 360;
				// C# % keeps the sign of the dividend, so 450 becomes 90 and -90 stays -90 before
				// conversion to radians. The same reduced angle is stored in rotationInZ.
				double cos = Math.Cos(zRotation * DegreeToRadian);
				double sin = Math.Sin(zRotation * DegreeToRadian);

				// The shift is the bottom-left corner of the rotated contours, so it depends on
				// both the input CMB's contour points and the angle.
				var rotationContourShift = CalculateShiftContours(cos, sin, cmbInfo);

				// Create a PlacementInfo
				PlacementInfo newPlacement = new PlacementInfo
				{
					cmbFilePath = safeCmbPath,
					offsets = null,// For the single part, BSAPI determines the desirable offsets itself.
					rotationInZ = zRotation,
					rotationContourShift = rotationContourShift,
				};

				// The native update reads the copied input and writes outputFilename. The output
				// is then parsed again to give the first tuple item.
				Api.UpdateCMB(printerType, envelope, version, supportsVariableWidthRemnantFill, newPlacement, 0, outputVersion, outputFilename, variableWidth);

				return new Tuple<CmbInfo, Vector, BoundingBox>(
						GetCmbInfo(outputFilename, null, true).cmbInfo, // Parse the output cmb info
						rotationContourShift,
						stlBoundingBox);
			});
		}

		/// <summary>
		/// Rotates every contour point about the origin with x' = x·cos − y·sin and y' = x·sin +
		/// y·cos, tracks the extremes, and returns the minimum X and minimum Y. For example, at 90
		/// degrees the points (0, 0), (1, 0) and (0, 2) map to (0, 0), (0, 1) and (−2, 0), which
		/// gives a shift of (−2, 0). With no points at all, both coordinates stay at
		/// double.MaxValue.
		/// </summary>
		private Vector CalculateShiftContours(double cos, double sin, CmbInfo cmbInfo)
		{

			double minLeft = double.MaxValue;
			double minBottom = double.MaxValue;
			double maxRight = double.MinValue;
			double maxTop = double.MinValue;

			// Seek min left and min bottom of contours
			foreach (var commonContour in cmbInfo.contourData.contours)
			{
				var contourPoints = commonContour.points;

				foreach (var point in contourPoints)
				{
					// Point here is (0,0) centered.
					var x = point.x;
					var y = point.y;

					// Calculate the location after rotation without offsets.
					// Offsets might be added at TCP side.
					var rotatedX = cos * x - sin * y;
					var rotatedY = sin * x + cos * y;

					// Record the min and max
					minLeft = Math.Min(minLeft, rotatedX);
					minBottom = Math.Min(minBottom, rotatedY);
					maxRight = Math.Max(maxRight, rotatedX);
					maxTop = Math.Max(maxTop, rotatedY);
				}
			}

			// Gets the bottom left corner as the shift
			return new Vector(minLeft, minBottom);
		}


		/// <summary>
		/// Returns pairs of integers from the native intersection check for the given placements.
		/// The gutter is reduced by IntersectionDelta and never goes below zero, so a gutter of 0
		/// stays 0. Each offset is shifted by minus its CMB bounding-box minimum. For example, an
		/// offset of (5, 5) for a part whose box starts at (−1, −2) is sent as (6, 7).
		/// </summary>
		public virtual IEnumerable<Tuple<int, int>> ListCMBSilhouetteIntersections(PrinterType printerType, IEnumerable<PlacementInfo> placementInfo, double partGutter)
		{
			double partGutterAdjustedForConversion = Math.Max(0, partGutter - IntersectionDelta);
			// Guarded because the message serializes every placement to JSON, which would cost
			// work even when debug output is off.
			if (Logger.IsDebugEnabled)
			{
				Logger.Debug("ListCMBSilhouetteIntersections partGutter=" + partGutter + " Adjusted part Gutter="+ partGutterAdjustedForConversion
					+ " parts=" + JsonConvert.SerializeObject(placementInfo));
			}

			CheckProgramDataStructure();

			var gender = FromPrinterType(printerType);
			var envelope = gender.envelope;

			return ZipWithCopiedFilepaths(placementInfo, placement => placement.cmbFilePath, (safePlacementInfo, safeCmbPath) =>
			{
				// Create a BoundingBox
				var boundingBox = GetCmbInfo(safeCmbPath).cmbInfo.boundingBox;
				return new PlacementInfo
				{
					cmbFilePath = safeCmbPath,
					offsets = new Vector(safePlacementInfo.offsets.x - boundingBox.min.x, safePlacementInfo.offsets.y - boundingBox.min.y),
					rotationInZ = safePlacementInfo.rotationInZ,
					rotationContourShift = safePlacementInfo.rotationContourShift
				};
			}, telnedexPlacements =>
			{
				// Check for printer type
				printerType.CheckIfInstalled();
				// The printer check runs inside the callback, after the CMB paths have been copied
				// and their bounding boxes read.
				return Api.ListCMBIntersections(printerType, envelope, telnedexPlacements, partGutterAdjustedForConversion);
			});
		}

		/// <summary>
		/// Builds a purge tower CMB for the given source CMBs. The tarpon1 printer type goes to
		/// GenerateTarponPurgePart. For other types, a bad height or tower type becomes an error
		/// response. The tower support height and the every-layer-support flag are looked up from
		/// the first source CMB's materials and slice height, and the tower is generated with the
		/// envelope's X gutter. The source list must hold at least one path, because the first one
		/// is read.
		/// </summary>
		public virtual GeneratePurgePartResponse GeneratePurgePart(PrinterType printerType, List<string> cmbFileSources, string purgePartHeight, PurgePartType purgePartType)
		{
			if(printerType == PrinterType.tarpon1) {
				return GenerateTarponPurgePart(printerType, cmbFileSources, purgePartHeight, purgePartType);
            }

			CheckProgramDataStructure();

			// If the output file name contains non-ascii character,
			// the peldenor C++ dll InsightInterface can not support it.
			// In that case we should copy the file name to a temp file
			// for what InsightInterface need and copy back (in the deconstruct function)
			// after InsightInterface finished.
			// Note that we need to do this thing even in the nested function
			// that also uses safeOutputFilename
			return DoWithCopiedFilepaths(cmbFileSources, (safeFileSources) =>
			{
				// Check for printer type after copying file
				printerType.CheckIfInstalled();

				CmbTowerHeight height;

				// The parse into CmbTowerHeight is case-sensitive. Enum.TryParse also accepts
				// numeric strings. Any other failure becomes an invalid-height response instead of
				// an exception.
				if (!Enum.TryParse(purgePartHeight, false, out height))
				{
					var errorResp = new GeneratePurgePartResponse();
					errorResp.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.tower, DiagnosticInfoStatusCode.peldenor_invalid_tower_height,
						"Invalid tower height");

					return errorResp;
				}

				// CmbTowerType.none means the requested purge part type should produce no tower,
				// and that is reported as an error.
				var cmbTowerType = purgePartType.Map();

				if (cmbTowerType == CmbTowerType.none)
				{
					var errorResp = new GeneratePurgePartResponse();
					errorResp.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.tower, DiagnosticInfoStatusCode.peldenor_invalid_tower_type,
						"Purge part should not be generated");

					return errorResp;
				}

				// Only the first source CMB decides the tower's support height.
				// PurgeTowerSupportHeight throws if the metadata value does not parse.
				CmbTowerSupportHeight towerSupportHeight = PurgeTowerSupportHeight(printerType, safeFileSources[0]);

				var envelope = FromPrinterType(printerType).envelope;

				var gutterX = envelope.gutterX;

				return Api.GenerateTower(printerType, envelope, gutterX, cmbTowerType, height,
					safeFileSources, SupportOnEveryLayerOfPurgeTower(printerType, safeFileSources[0]), towerSupportHeight);
			});
		}

		/// <summary>
		/// Builds a multi-extruder tower. It reads every source CMB and requires a single oven
		/// temperature offset, then maps the extruders found in the copied files into a tray
		/// description. That description is expanded into a parameter tree, saved as a temporary
		/// PRM beside the first copied file, and handed to the native tower generator. Any
		/// exception from saving or generation becomes a tower_creation_failed response, and the
		/// PRM is deleted in every case.
		/// </summary>
		public virtual GeneratePurgePartResponse GenerateTarponPurgePart(PrinterType printerType, List<string> cmbFileSources, string purgePartHeight, PurgePartType purgePartType)
		{
			CheckProgramDataStructure();

			// we need material offset from all cmbs
			var ovenTemperatureOffsets = new HashSet<float>();

			// Overwritten while it equals the empty string, so it ends up as the first non-empty
			// buildMode among the sources. A null buildMode also stops further assignment.
			string cmbBuildMode = "";
			foreach (string cmbFilePath in cmbFileSources) {
				// These reads use the caller's paths, before the files are copied below.
				var info = GetCmbInfo(cmbFilePath);
				ovenTemperatureOffsets.Add(info.cmbInfo.ovenTempOffset);
				if (cmbBuildMode == ""){
					cmbBuildMode = info.cmbInfo.buildMode;
                }
			}

			if (ovenTemperatureOffsets.Count > 1)
			{
				var errorResp = new GeneratePurgePartResponse();
				errorResp.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.tower,
					DiagnosticInfoStatusCode.peldenor_multiple_oven_temp_offsets,
					"Unable to generate purge part because of multiple oven temperature offsets");

				return errorResp;
			}

			// With no source CMBs the set is empty and the offset defaults to 0.
			var ovenTemperatureOffset = ovenTemperatureOffsets.Count == 1 ? ovenTemperatureOffsets.First() : 0;

			return DoWithCopiedFilepaths(cmbFileSources, (safeFileSources) =>
			{
				// Check for printer type after copying file
				printerType.CheckIfInstalled();

				CmbTowerHeight height;

				if (!Enum.TryParse(purgePartHeight, false, out height))
				{
					var errorResp = new GeneratePurgePartResponse();
					errorResp.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.tower, DiagnosticInfoStatusCode.peldenor_invalid_tower_height,
						"Invalid tower height");

					return errorResp;
				}

				var cmbTowerType = purgePartType.Map();
				if (cmbTowerType == CmbTowerType.none)
				{
					var errorResp = new GeneratePurgePartResponse();
					errorResp.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.tower, DiagnosticInfoStatusCode.peldenor_invalid_tower_type,
						"Purge part should not be generated");

					return errorResp;
				}

				// get extruder list based on cmbs
				var extruders = Api.GetExtruderList(printerType, safeFileSources);
				ReconcileExtruders(printerType, extruders);

				// At least two extruders are needed: index 0 fills the model fields and index 1
				// fills the support fields.
				GenerateCmbTrayInfo trayInfo = new GenerateCmbTrayInfo
				{
					modelMaterialType = extruders[0].material.materialType, // 0 is considered model
					modelTip = extruders[0].tip,
					modelColor = extruders[0].material.color,
					sliceHeight = extruders[0].sliceHeight,

					supportMaterialType = extruders[1].material.materialType, // 1 is considered support
					supportTip = extruders[1].tip,

					ovenTempOffset = ovenTemperatureOffset,

					modelTempOffset = extruders[0].temperatureOffset,
					supportTempOffset = extruders[1].temperatureOffset,

					buildMode = cmbBuildMode,

					modelMaterialId = extruders[0].material.id,
					supportMaterialId = extruders[1].material.id,
				};

				// add alll other extruders (>2)
				for (int i = 2; i < extruders.Count; i++)
				{
					// Every extruder from index 2 onward is added as an additional extruder with
					// its material use forced to model. This matches how CreatePropertiesSelection
					// maps extruder indexes above 1 to additionalExtruderInfo[index − 2].
					var additionalExtruder = new Telnedex.Model.ExtruderInfo()
					{
						sliceHeight = extruders[i].sliceHeight,

						material = new MaterialDefinition
						{
							materialType = extruders[i].material.materialType,
							color = extruders[i].material.color,
							use = MaterialUse.model,
							id = extruders[i].material.id
						},

						tip = extruders[i].tip,

						temperatureOffset = extruders[i].temperatureOffset
					};
					trayInfo.additionalExtruderInfo.Add(additionalExtruder);
				}

				// Only tray data is mapped. The part, support, fixture, stabilizer and anchor
				// inputs are null, so their selections are skipped.
				Peldenor.Parameters.Parameters.PropertiesTree resultingTree = ValidateAndMapParameters(printerType, trayInfo, null, null, null, null, null);

				// The temporary PRM sits beside the first copied CMB; for example, tray.cmb
				// becomes tray.cmb.tower.prm.
				var safeOutputFilename = safeFileSources[0] + ".tower.prm";

				try
				{
					resultingTree.Save(safeOutputFilename);
					return Api.GenerateMultiextruderTower(printerType, safeOutputFilename, height, safeFileSources);
				}
				catch (Exception ex)
				{
					Logger.Error(ex, string.Format(CultureInfo.InvariantCulture, "=> FdmBuildManager.GenerateTarponPurgePart - failed to generate tower cmb. cmbFilePath={0}", safeFileSources[0]));

					var errorResp = new GeneratePurgePartResponse();
					errorResp.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.tower,
						DiagnosticInfoStatusCode.peldenor_tower_creation_failed, "Failed to generate tower cmb");

					return errorResp;
				}
				finally
				{
					// delete prm file
					File.Delete(safeOutputFilename);
				}
            });
		}

		/// <summary>
		/// Selects the part material, slice height and support material from the CMB's header,
		/// expands them with the printer's metadata, and reads the every-layer purge tower support
		/// definition from the result.
		/// </summary>
		private bool SupportOnEveryLayerOfPurgeTower(PrinterType printerType, string cmbFile)
		{
			// Create a PropertiesSelection
			PropertiesSelection selection = new PropertiesSelection();
			CmbInfo cmbInfo = GetCmbInfo(cmbFile, null, false).cmbInfo;

			selection.Select(Telnedex.Model.ParameterCategory.partMaterial, cmbInfo.partMaterial);
			selection.Select(Telnedex.Model.ParameterCategory.sliceHeight, ParameterCategory.sliceHeight.FromDoubleAsFloat(cmbInfo.sliceHeight));
			selection.Select(Telnedex.Model.ParameterCategory.supportMaterial, cmbInfo.supportMaterial);

			var obtained = GetPrinterMetadata(printerType).ExpandAll(selection, false);

			return MetadataDefinitions.Instance.SupportOnEveryLayerOfPurgeTower.From(obtained);
		}

		/// <summary>
		/// Uses the same selection as SupportOnEveryLayerOfPurgeTower, but reads the purge part
		/// support height text and parses it into CmbTowerSupportHeight. A value that does not
		/// parse throws.
		/// </summary>
		private CmbTowerSupportHeight PurgeTowerSupportHeight(PrinterType printerType, string cmbFile)
		{

			// Create a PropertiesSelection
			PropertiesSelection selection = new PropertiesSelection();
			CmbInfo cmbInfo = GetCmbInfo(cmbFile).cmbInfo;

			selection.Select(Telnedex.Model.ParameterCategory.partMaterial, cmbInfo.partMaterial);
			selection.Select(Telnedex.Model.ParameterCategory.sliceHeight, ParameterCategory.sliceHeight.FromDoubleAsFloat(cmbInfo.sliceHeight));
			selection.Select(Telnedex.Model.ParameterCategory.supportMaterial, cmbInfo.supportMaterial);

			var obtained = GetPrinterMetadata(printerType).ExpandAll(selection, false);

			CmbTowerSupportHeight towerSupportHeight;

			if (!Enum.TryParse(MetadataDefinitions.Instance.PurgePartSupportHeight.From(obtained), out towerSupportHeight))
			{
				throw new Exception("Unable to parse purge part option");
			}

			return towerSupportHeight;
		}
		
		#endregion

		#region Validation and mapping of settings

		/// <summary>
		/// Rebuilds the selection a CMB was made with from its header's materials, tips and slice
		/// height, and passes it through the printer metadata's ExpandAndValidate. Nothing is
		/// returned. The expanded settings are only logged, and only when debug logging is enabled.
		/// </summary>
		public virtual void ValidateCMBParameters(CmbInfo cmbInfo)
		{
			var printer = cmbInfo.printerType;
			PropertiesSelection selection = new PropertiesSelection();

			selection.Select(Telnedex.Model.ParameterCategory.partMaterial, cmbInfo.partMaterial);
			selection.Select(Telnedex.Model.ParameterCategory.supportMaterial, cmbInfo.supportMaterial);
			selection.Select(Telnedex.Model.ParameterCategory.partTip, cmbInfo.partTip);
			selection.Select(Telnedex.Model.ParameterCategory.supportTip, cmbInfo.supportTip);
			selection.Select(Telnedex.Model.ParameterCategory.sliceHeight, ParameterCategory.sliceHeight.FromDoubleAsFloat(cmbInfo.sliceHeight));

			var obtained = GetPrinterMetadata(printer).ExpandAndValidate(selection);

			if (Logger.IsDebugEnabled)
			{
				Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> FdmBuildManager.ValidateCMBParameters. cmb setting{0} for printer={1}", obtained.ToString(), printer));
			}
		}

		/// <summary>
		/// Builds the selection used for auto-orientation. Only keys the printer's metadata
		/// declares are selected, so a printer without a partBuildStyle key ignores that input. A
		/// null sliceHeight leaves slice height unselected. The result comes from ExpandAndValidate
		/// on that selection.
		/// </summary>
		public PropertiesSelection createStlOrientSelection(ParametersMetadata printerMetadata, double? sliceHeight, string partInterior, string supportType,
			string modelMaterialType, string supportMaterialType, string partBuildStyle)
		{
			// The strings are mapped before the loop, so each mapping runs even when its key is
			// not declared.
			PartInteriorStyles pis = partInterior.Map<PartInteriorStyles>();
			SupportTypes supportTypeMapped = supportType.Map<SupportTypes>();
			var partBuildStyleMapped = partBuildStyle.MapOptional<PartBuildStyles>();
			var printerKeys = printerMetadata.Keys();

			var propertySelection = new PropertiesSelection();

			foreach (var key in printerKeys)
			{
				switch (key)
				{
				case Telnedex.Model.ParameterCategory.partInterior:
					propertySelection.Select(Telnedex.Model.ParameterCategory.partInterior, pis.Value());
					break;
				case Telnedex.Model.ParameterCategory.supportType:
					propertySelection.Select(Telnedex.Model.ParameterCategory.supportType, supportTypeMapped.Value());
					break;
				case Telnedex.Model.ParameterCategory.partBuildStyle:
					propertySelection.Select(Telnedex.Model.ParameterCategory.partBuildStyle, partBuildStyleMapped);
					break;
				case Telnedex.Model.ParameterCategory.partMaterial:
					propertySelection.Select(Telnedex.Model.ParameterCategory.partMaterial, modelMaterialType);
					break;
				case Telnedex.Model.ParameterCategory.supportMaterial:
					propertySelection.Select(Telnedex.Model.ParameterCategory.supportMaterial, supportMaterialType);
					break;
				case Telnedex.Model.ParameterCategory.sliceHeight:
					if (sliceHeight != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.sliceHeight, ParameterCategory.sliceHeight.FromDoubleAsFloat(sliceHeight.Value));
					}
					break;
				// no default
				}
			}

			return printerMetadata.ExpandAndValidate(propertySelection);
		}

		/// <summary>
		/// Reads a CMB's header through the native API and converts it to the service's CmbInfo,
		/// then optionally scans the layer data. A missing file returns an error response rather
		/// than throwing, and the CMB's stored printer type must be installed. A non-blank
		/// previewPath adds an IncrementalCmbExtruder given that path and the new CmbInfo.
		/// firstLayerMaterial adds a FirstLayerReader. Both readers share one pass through
		/// AggregateCmbReader.
		/// </summary>
		public virtual GetCmbInfoResponse GetCmbInfo(string cmbFilePath, string previewPath = null, bool firstLayerMaterial = false)
		{
			Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> FdmBuildManager.GetCmbInfo. cmbFilePath={0}", cmbFilePath));

			var response = new GetCmbInfoResponse();

			if (!File.Exists(cmbFilePath))
			{
				response.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.cmb, DiagnosticInfoStatusCode.peldenor_invalid_output_cmb,
					"Output filename extension must be cmb or cmb.gz");

				return response;
			}

			FileInfo fi = new FileInfo(cmbFilePath);

			if (fi.Length < 0)
			{
				response.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.cmb, DiagnosticInfoStatusCode.peldenor_invalid_cmb,
					"CMB file is empty");

				return response;
			}

			// Avoid the file name is non-ascii character, else the C++ InsightInterface can't support it.
			return DoWithCopiedFilepath(cmbFilePath, fixedCmbPath =>
			{

				var cmbInfo = Api.GetCmbInfo(fixedCmbPath, true);

				// Check for printer type
				cmbInfo.MachineType.CheckIfInstalled();

				// The header's parallel contour arrays become contour objects through
				// ContourDataToProtobuf. As a worked value for the time conversion, 5400 seconds
				// becomes 90.
				var info = new CmbInfo
				{
					buildMode = cmbInfo.BuildMode,
					buildVersion = cmbInfo.BuildVersion,
					comment = cmbInfo.Comment,
					majorVersion = cmbInfo.MajorVersion,
					minorVersion = cmbInfo.MinorVersion,
					timeEstimate = cmbInfo.TimeEstimate / 60, // Convert seconds to minutes
					partVolume = cmbInfo.PartVolume,
					supportVolume = cmbInfo.SupportVolume,
					packString = cmbInfo.PackString,
					printerType = cmbInfo.MachineType,
					partMaterial = cmbInfo.PartMaterial,
					partTip = cmbInfo.PartTip,
					supportMaterial = cmbInfo.SupportMaterial,
					supportTip = cmbInfo.SupportTip,
					sliceHeight = cmbInfo.SliceHeight,
					numLayers = cmbInfo.NumLayers,
					boundingBox = cmbInfo.BoundingBox,
					contourData = ContourDataToProtobuf(cmbInfo.NumContour, cmbInfo.ContourCounts, cmbInfo.ContourPts),
					towerType = cmbInfo.TowerType,
					confidential = cmbInfo.Confidential,
					partBuildStyle = cmbInfo.PartBuildStyle,
					guid = cmbInfo.Guid,
					color = cmbInfo.Color,
					xShrink = cmbInfo.XShrink,
					yShrink = cmbInfo.YShrink,
					zShrink = cmbInfo.ZShrink,
					xShift = cmbInfo.XShift,
					yShift = cmbInfo.YShift,
					zShift = cmbInfo.ZShift,
					partTipLabel = cmbInfo.PartTipLabel,
					supportTipLabel = cmbInfo.SupportTipLabel,
					cmblock = cmbInfo.CmbLock,
					hasVarWidth = cmbInfo.HasVarWidth,
					userName = cmbInfo.UserName,
					controllerVersion = cmbInfo.ControllerVersion,
					modelerSerialNumber = cmbInfo.ModelerSerialNumber,
					adaptiveSliceOption = cmbInfo.AdaptiveSliceOption,
					ovenTempOffset = cmbInfo.OvenTempOffset,
					topMaterialChangeLayer = cmbInfo.TopMaterialChangeLayer,
					timeEstExtrusion = cmbInfo.TimeEstExtrusion,
					timeEstGlueless = cmbInfo.TimeEstGlueless,
					timeEstSwap = cmbInfo.TimeEstSwap,
					userDefinedInt1 = cmbInfo.UserDefinedInt1,
					userDefinedInt2 = cmbInfo.UserDefinedInt2,
					userDefinedInt3 = cmbInfo.UserDefinedInt3,
					userDefinedFloat1 = cmbInfo.UserDefinedFloat1,
					userDefinedFloat2 = cmbInfo.UserDefinedFloat2,
					userDefinedFloat3 = cmbInfo.UserDefinedFloat3,
					userDefinedString1 = cmbInfo.UserDefinedString1,
					userDefinedString2 = cmbInfo.UserDefinedString2,
					userDefinedString3 = cmbInfo.UserDefinedString3,
					cadBodyVolume = cmbInfo.cadBodyVolume,
					nonCADBodyVolume = cmbInfo.nonCADBodyVolume,

					sliceHeights = cmbInfo.SliceHeights,
					extruderVolumes = cmbInfo.ExtruderVolumes
				};

				// Reconcile extruders with materials
				ReconcileExtruders(cmbInfo.MachineType, cmbInfo.Extruders);

				// Add extruders from the CMB
				info.extruders.AddRange(cmbInfo.Extruders);

				// A preview path means the layer data must be scanned even when first-layer
				// material is not requested.
				var needsCmbAnalysis = !string.IsNullOrWhiteSpace(previewPath);

				if (needsCmbAnalysis || firstLayerMaterial)
				{
					// read cmb data
					try
					{
						// Both readers are registered on one aggregate, so a single ReadCmbData
						// pass feeds them both.
						var firstLayerReader = firstLayerMaterial ? new FirstLayerReader() : null;
						var aggregateCmbReader = new AggregateCmbReader();

						if (firstLayerReader != null)
						{
							aggregateCmbReader.AddReader(firstLayerReader);
						}

						if (needsCmbAnalysis)
						{
							aggregateCmbReader.AddReader(new IncrementalCmbExtruder(previewPath, info));
						}

						// Reads the caller's path, not the copied fixedCmbPath that was used for
						// the header.
						ReadCmbData(cmbFilePath, aggregateCmbReader);

						if (firstLayerReader != null)
						{
							var firstLayer = firstLayerReader.FirstLayer();

							// A first-layer request that yields nothing is turned into an
							// exception, so it is handled by the catch below.
							if (firstLayer == null)
							{
								throw new Exception("Failed to extract first layer info for " + cmbFilePath);
							}
							else
							{
								info.firstLayerMaterial = firstLayer.Value.Value();
							}
						}
					}
					catch (Exception e)
					{
						// A read failure is logged and any partial preview is deleted, but the
						// header-based CmbInfo is still returned, without firstLayerMaterial.
						// File.Exists returns false for a null previewPath, so nothing is deleted
						// in that case.
						Logger.Error(e, string.Format(CultureInfo.InvariantCulture, "=> FdmBuildManager.GetCmbInfo - failed to read cmb. cmbFilePath={0}, previewPath={1}", cmbFilePath, previewPath));

						if (File.Exists(previewPath))
						{
							File.Delete(previewPath);
						}
					}
				}

				response.cmbInfo = info;
				// The native header read's diagnostic info becomes the response's diagnostics.
				response.diagnostic_info.Add(cmbInfo.DiagnosticInfo);

				return response;
			});
		}

		/// <summary>
		/// Checks that the file exists, then lets the native API stream the CMB into the reader and
		/// returns the reader's result. A missing file throws FileNotFoundException rather than
		/// returning an error response.
		/// </summary>
		public virtual T ReadCmbData<T>(string cmbFilePath, ICmbReader<T> reader)
		{
			Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> FdmBuildManager.ReadCmbData. cmbFilePath={0}", cmbFilePath));

			// Check if cmbFile exists
			if (!File.Exists(cmbFilePath))
			{
				throw new FileNotFoundException("CMB file not found", cmbFilePath);
			}

			// Check if CMB is actually an empty file
			FileInfo fi = new FileInfo(cmbFilePath);

			if (fi.Length < 0)
			{
				throw new Exception("CMB file is empty");
			}

			return Api.ReadCmb(cmbFilePath, reader);
		}

		/// <summary>
		/// Reads the header first, which also checks that the CMB's printer type is installed when
		/// the file exists. It then returns the per-layer material counts from the native layer
		/// info for the caller's path.
		/// </summary>
		public virtual int[] GetCmbLayersInfo(string cmbFilePath, bool fullHeightSacPart)
		{
			var cmbInfo = GetCmbInfo(cmbFilePath);

			if (cmbInfo == null)
			{
				return null;
			}

			return Api.GetCmbLayerInfo(cmbFilePath, fullHeightSacPart).layerMaterialCounts;
		}

		/// <summary>
		/// Throws for an uninstalled printer type; otherwise returns that printer's metadata from
		/// the gender list.
		/// </summary>
		public virtual ParametersMetadata GetPrinterTypeInfo(PrinterType printerType, CancellationToken cancellationToken)
		{
			Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> FdmBuildManager.GetPrinterTypeInfo. type={0}", printerType));

			// Check for printer type
			printerType.CheckIfInstalled();

			return GetPrinterMetadata(printerType);
		}

		/// <summary>
		/// Walks every PrinterType enum value. Uninstalled types, whether reported by IsInstalled
		/// or by a NotInstalledPrinterType exception, go to notInstalled. Installed types in
		/// restricted are skipped and appear in neither list. The rest add their PrinterGender.
		/// restricted must not be null, because the HashSet constructor throws on null.
		/// </summary>
		public List<PrinterGender> GetAllGenders(List<PrinterType> restricted, out List<PrinterType> notInstalled, CancellationToken cancellationToken)
		{
			Logger.Info("=> FdmBuildManager.GetAllGenders.");

			HashSet<PrinterType> restrictedPrinterTypes = new HashSet<PrinterType>(restricted);

			// Create printer structure
			var dynamicInfo = new List<PrinterGender>();
			notInstalled = new List<PrinterType>();

			foreach (PrinterType printerType in Enum.GetValues(typeof(PrinterType)))
			{
				try
				{
					if (!printerType.IsInstalled())
					{
						notInstalled.Add(printerType);
						continue;
					}

					// Skip if printer is restricted
					if (restrictedPrinterTypes.Contains(printerType))
					{
						continue;
					}

					// Create metadata for printer
					var info = GetPrinterMetadata(printerType);

					// Add printer to list
					dynamicInfo.Add(info.Gender);
				}
				catch (NotInstalledPrinterType)
				{
					notInstalled.Add(printerType);
					continue;
				}
			}

			return dynamicInfo;
		}

		/// <summary>
		/// Reports the version of the assembly that contains this class, not the native API
		/// version.
		/// </summary>
		public virtual string GetVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		/// <summary>
		/// GetCmbImageList and getCmbZPauses pass the caller's path straight to the native API.
		/// Unlike GetCmbInfo, they make no copy and no existence check.
		/// </summary>
		public CmbImageList GetCmbImageList(string cmbFilename)
		{
			return Api.GetCmbImageList(cmbFilename);
		}

		public int[] getCmbZPauses(string cmbFilename)
		{
			return Api.getCmbZPauses(cmbFilename);
		}
		/// <summary>
		/// Builds a parameter tree for slicing only. Slice height, auto min wall and adaptive slice
		/// option are selected when the printer declares those keys, the selection is expanded, and
		/// then stabilizer and anchor pin groups are appended. adaptiveSliceOption is lower-cased
		/// before it is mapped to its enum.
		/// </summary>
		public virtual Peldenor.Parameters.Parameters.PropertiesTree ValidateAndMapSlicingParameters(PrinterType printerType,
			bool disableAutoMinWall,
			double sliceHeight,
			string adaptiveSliceOption,
			List<StabilizerInfo> stabilizerList,
			List<AnchorPinInfo> anchorPinList)
		{
			var adaptiveSliceOptionAsEnum = new AdaptiveSliceOptions?(adaptiveSliceOption.ToLower().Map<AdaptiveSliceOptions>());
			var printerMetadata = GetPrinterMetadata(printerType);
			var printerKeys = printerMetadata.Keys();
			var propertySelection = new PropertiesSelection();

			foreach (var key in printerKeys)
			{
				switch (key)
				{
				case Telnedex.Model.ParameterCategory.sliceHeight:
					propertySelection.Select(Telnedex.Model.ParameterCategory.sliceHeight, ParameterCategory.sliceHeight.FromDoubleAsFloat(sliceHeight));
					break;
				case Telnedex.Model.ParameterCategory.autoMinWall:
					// The selection holds the positive sense, so disableAutoMinWall true selects
					// autoMinWall false.
					propertySelection.Select(Telnedex.Model.ParameterCategory.autoMinWall, ParameterCategory.autoMinWall.FromBool(!disableAutoMinWall));
					break;
				case Telnedex.Model.ParameterCategory.adaptiveSliceOption:
					propertySelection.Select(Telnedex.Model.ParameterCategory.adaptiveSliceOption, adaptiveSliceOptionAsEnum);
					break;
				// no default
				}
			}

			var cmbSetting = printerMetadata.ExpandAll(propertySelection, false);
			var resultingTree = new PropertiesTree(MetadataDefinitions.Instance, cmbSetting);

			//Add stabilizer list
			AddStabilizerInfos(stabilizerList, resultingTree);

			//Add anchor pin list
			AddAnchorPinListInfo(anchorPinList, resultingTree);

			return resultingTree;
		}

		/// <summary>
		/// Turns the client's tray, part, support and fixture settings into the full parameter tree
		/// that is saved as a PRM. The selection is expanded first. Direct overrides are then
		/// written into the expanded settings: support growth limits, the setter flag, and for
		/// multi-extruder printers the material color id and 1-based nozzle ids. After the tree is
		/// built, stabilizer groups, per-extruder groups and anchor pin groups are appended in that
		/// order.
		/// </summary>
		public virtual Peldenor.Parameters.Parameters.PropertiesTree ValidateAndMapParameters(PrinterType printerType,
			GenerateCmbTrayInfo trayInfo,
			GenerateCmbPartInfo partInfo,
			GenerateCmbSupportInfo supportInfo,
			GenerateCmbSinteringFixtureInfo sinteringFixtureInfo,
			List<StabilizerInfo> stabilizerList,
			List<AnchorPinInfo> anchorPinList)
		{
			var printerMetadata = GetPrinterMetadata(printerType);

			var propertySelection = CreatePropertiesSelection(trayInfo, partInfo, supportInfo, sinteringFixtureInfo, printerMetadata);

			// Expanding the PropertiesSelection creates a full Properties object
			var cmbSetting = printerMetadata.ExpandAll(propertySelection, false);

			// if supportGrowthLimit has x and y > 0 then add the supportGrowthLimit to the setting
			if (trayInfo.supportGrowthLimit != null && trayInfo.supportGrowthLimit.x > 0 && trayInfo.supportGrowthLimit.y > 0)
			{
				// Both X and Y must be positive, so a limit of (10, 0) leaves support growth
				// unconstrained.
				MetadataDefinitions.Instance.ConstrainSupportGrowth.To(cmbSetting, true);
				MetadataDefinitions.Instance.SupportGrowthVector.To(cmbSetting, ParametersUtils.NormalizeValue(trayInfo.supportGrowthLimit));
			}

			if (sinteringFixtureInfo != null && sinteringFixtureInfo.setterNeeded)
			{
				MetadataDefinitions.Instance.SetterNeeded.To(cmbSetting, true);
			}

			if (printerMetadata.IsMultiExtruder)
			{
				// If this is a secondary material then take the material from the additional materials list.
				if (partInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
				{
					// For extruderIndex 3, the color id comes from additionalExtruderInfo[1].
					MetadataDefinitions.Instance.ModelMaterialColorId.To(cmbSetting, trayInfo.additionalExtruderInfo[partInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].material.id);
				}
				else
				{
					// When partInfo is null, partInfo?.extruderIndex is null and the lifted
					// comparison above is false, so the tray's own modelMaterialId is used.
					MetadataDefinitions.Instance.ModelMaterialColorId.To(cmbSetting, trayInfo.modelMaterialId);
				}

				if (partInfo != null)
				{
					// Nozzle ids are the zero-based extruder indexes plus one, so extruder 0 is
					// nozzle 1. The model-in-support and anchor nozzles below follow the same
					// rule.
					MetadataDefinitions.Instance.PartNozzleID.To(cmbSetting, partInfo.extruderIndex + 1);
					MetadataDefinitions.Instance.DoubleHighFillNozzleID.To(cmbSetting, partInfo.doubleHighFillExtruderIndex + 1);
					// if double high fill with secondary material, set wideHigh property
					if (partInfo.doubleHighFillExtruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// A double-high fill on a secondary extruder, index 2 or more, switches
						// the interior fill to widehigh.
						MetadataDefinitions.Instance.DdmPartInteriorFill.To(cmbSetting, "widehigh");
					}
				}
				if (supportInfo != null)
				{
					MetadataDefinitions.Instance.ModelInSupportNozzleID.To(cmbSetting, supportInfo.modelMaterialForSupportsExtruderIndex + 1);
					MetadataDefinitions.Instance.AnchorNozzleID.To(cmbSetting, supportInfo.anchorsExtruderIndex + 1);
				}
			}

			// Create a PropertiesTree from its selection
			var resultingTree = new PropertiesTree(MetadataDefinitions.Instance, cmbSetting);

			// Add stabilizer list
			AddStabilizerInfos(stabilizerList, resultingTree);

			// Add extruder data for multi-extruder parts
			AddExtrudersInfo(trayInfo, partInfo, supportInfo, printerMetadata, resultingTree);

			//Add anchor pin list
			AddAnchorPinListInfo(anchorPinList, resultingTree);

			// Guarded so the short string form of all settings is built only when trace logging is
			// on.
			if (Logger.IsTraceEnabled)
			{
				Logger.Trace(string.Format(CultureInfo.InvariantCulture, "=> settings{0} for printer={1}", cmbSetting.ToShortString(), printerType));
			}

			return resultingTree;
		}

		/// <summary>
		/// On multi-extruder printers, writes the material color id into a per-extruder selection:
		/// the model id, or the support id when the model id is −1. FromTrayToFullExtruderInfo and
		/// ToTrayInfo set one of the two ids to −1, so a model projection gives its model id and a
		/// support projection gives its support id.
		/// </summary>
		static PropertiesSelection CreateExtruderAdditionalSelection(GenerateCmbTrayInfo trayInfo, ParametersMetadata printerMetadata, PropertiesSelection selection)
		{
			if (!printerMetadata.IsMultiExtruder)
				return selection;

			// if primary material has value select that, if not (-1) we use secondary Material  (check default value of ModelMaterialColorId property)
			MetadataDefinitions.Instance.ModelMaterialColorId.To(selection, trayInfo.modelMaterialId != -1 ? trayInfo.modelMaterialId : trayInfo.supportMaterialId);

			return selection;
		}

        /// <summary>
        /// Translates client settings into a PropertiesSelection, visiting only the keys the
        /// printer's metadata declares; keys with no case are left unselected. With
        /// addExtrudersInfo false it builds the main selection. On multi-extruder printers, a part
        /// or support extruderIndex above 1 then redirects material, tip, color, slice height and
        /// temperature offset to additionalExtruderInfo[index − 2]. With addExtrudersInfo true,
        /// trayInfo is already one extruder's projection, so its fields are used directly, and
        /// fill-related keys are set only for extruderIx 1 or less.
        /// </summary>
        static PropertiesSelection CreatePropertiesSelection(GenerateCmbTrayInfo trayInfo, GenerateCmbPartInfo partInfo,
			GenerateCmbSupportInfo supportInfo, GenerateCmbSinteringFixtureInfo fixtureInfo, ParametersMetadata printerMetadata,
			bool addExtrudersInfo = false, int extruderIx = -1)
		{
			var printerKeys = printerMetadata.Keys();

			var propertySelection = new PropertiesSelection();

			foreach (var key in printerKeys)
			{
				switch (key)
				{
				case Telnedex.Model.ParameterCategory.partInterior:
					if (partInfo != null)
					{
						var pis = partInfo.partInterior.Map<PartInteriorStyles>();
						propertySelection.Select(Telnedex.Model.ParameterCategory.partInterior, pis.Value());
					}
					break;
				case Telnedex.Model.ParameterCategory.supportType:
					if (supportInfo != null)
					{
						var supportTypeMapped = supportInfo.supportType.Map<SupportTypes>();
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportType, supportTypeMapped.Value());
					}
					break;
				case Telnedex.Model.ParameterCategory.partBuildStyle:
					// ShouldSerializepartBuildStyle says whether the optional field was set. When
					// it was not, null is selected for the key.
					var partBuildStyleMapped = trayInfo.ShouldSerializepartBuildStyle() ? trayInfo.partBuildStyle.MapOptional<PartBuildStyles>() : null;
					propertySelection.Select(Telnedex.Model.ParameterCategory.partBuildStyle, partBuildStyleMapped);
					break;
				case Telnedex.Model.ParameterCategory.partMaterial:
					// For example, on a multi-extruder printer with partInfo.extruderIndex 2, the
					// part material is additionalExtruderInfo[0]'s type. It is selected only when
					// the tray names a model material type. A null partInfo makes the comparison
					// false, so the tray's type is used.
					if ((printerMetadata.IsMultiExtruder && !addExtrudersInfo) && partInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the secondary material type from the additonal extruder info
						if (!string.IsNullOrWhiteSpace(trayInfo.modelMaterialType))
							propertySelection.Select(Telnedex.Model.ParameterCategory.partMaterial, trayInfo.additionalExtruderInfo[partInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].material.materialType);
					}
					else
					{
						if (!string.IsNullOrWhiteSpace(trayInfo.modelMaterialType))
							propertySelection.Select(Telnedex.Model.ParameterCategory.partMaterial, trayInfo.modelMaterialType);
					}
					break;
				case Telnedex.Model.ParameterCategory.supportMaterial:
					// The support material follows supportInfo.extruderIndex. Otherwise the tray's
					// supportMaterialType is selected as it is, even when empty.
					if ((printerMetadata.IsMultiExtruder && !addExtrudersInfo) && supportInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the secondary material type from the additonal extruder info
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportMaterial, trayInfo.additionalExtruderInfo[supportInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].material.materialType);
					}
					else
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportMaterial, trayInfo.supportMaterialType);
					}
					break;
				case Telnedex.Model.ParameterCategory.sliceHeight:
					// Slice height follows the part's extruder, not the support's.
					if ((printerMetadata.IsMultiExtruder && !addExtrudersInfo) && partInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the slice height from the additonal extruder info
						propertySelection.Select(Telnedex.Model.ParameterCategory.sliceHeight, ParameterCategory.sliceHeight.FromDoubleAsFloat(trayInfo.additionalExtruderInfo[partInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].sliceHeight));
					}
					else
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.sliceHeight, ParameterCategory.sliceHeight.FromDoubleAsFloat(trayInfo.sliceHeight));
					}
					break;
				case Telnedex.Model.ParameterCategory.partColor:
					// A secondary part extruder's color is always selected. The tray color is
					// selected only when it is not blank.
					if ((printerMetadata.IsMultiExtruder && !addExtrudersInfo) && partInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the secondary material type from the additonal extruder info
						propertySelection.Select(Telnedex.Model.ParameterCategory.partColor, trayInfo.additionalExtruderInfo[partInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].material.color);
					}
					else if (!string.IsNullOrWhiteSpace(trayInfo.modelColor))
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.partColor, trayInfo.modelColor);
					}
					break;
				case Telnedex.Model.ParameterCategory.autoMinWall:
					// The selection holds the positive sense, the inverse of disableAutoMinWall.
					if (partInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.autoMinWall, ParameterCategory.autoMinWall.FromBool(!partInfo.disableAutoMinWall));
					}
					break;
				case Telnedex.Model.ParameterCategory.variableWidthRoads:
					if (partInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.variableWidthRoads, ParameterCategory.variableWidthRoads.FromBool(partInfo.variableWidth));
					}
					break;
				case Telnedex.Model.ParameterCategory.rasterSameDir:
					if (partInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.rasterSameDir, ParameterCategory.rasterSameDir.FromBool(partInfo.useRastersInSameDirection));
					}
					break;
				case Telnedex.Model.ParameterCategory.doUnifyingContour:
					if (partInfo != null)
					{
						// ONEKG-88: Param table registry upgrades are not backwards compatible: some params are not missing from PropertiesSelection even if missing from DB.
						// We used to have printerMetadata.IsDorado to make sure we don't select this param, now we will always insert default value on client, and backend will decide whether it's relevant without any changes at API level.
						propertySelection.SelectGenderSpecific(printerMetadata.PrinterType, Telnedex.Model.ParameterCategory.doUnifyingContour, ParameterCategory.doUnifyingContour.FromBool(partInfo.doUnifyingContour));
					}
					break;
				case Telnedex.Model.ParameterCategory.materialAsSupports:
					if (supportInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.materialAsSupports, ParameterCategory.materialAsSupports.FromBool(supportInfo.modelMaterialForSupports));
					}
					break;
				case Telnedex.Model.ParameterCategory.basicSparseFillFlag:
					if (supportInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.basicSparseFillFlag, ParameterCategory.basicSparseFillFlag.FromBool(supportInfo.basicSparseFillFlag));
					}
					break;
				case Telnedex.Model.ParameterCategory.supportPerfType:
					if (supportInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportPerfType, supportInfo.SupportPerfType);
					}
					break;
				case Telnedex.Model.ParameterCategory.perforateNumLayers:
					// −1 marks an unset value. perforateNumLayers is compared as a double through
					// SliceHeightUtils.Equals and skipped at −1, and perforationHeight below uses
					// the same marker.
					if (supportInfo != null && !SliceHeightUtils.Equals((double)supportInfo.perforateNumLayers, -1.0))
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.perforateNumLayers, ParameterCategory.perforateNumLayers.FromDouble((double)supportInfo.perforateNumLayers));
					}
					break;
				case Telnedex.Model.ParameterCategory.perforationHeight:
					if (supportInfo != null && !SliceHeightUtils.Equals(supportInfo.perforationHeight, -1.0))
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.perforationHeight, ParameterCategory.perforationHeight.FromDouble(supportInfo.perforationHeight));
					}
					break;
				case Telnedex.Model.ParameterCategory.purgePartHeight:
					// Optional tray field: null is selected when ShouldSerializepurgePartHeight
					// reports it unset; otherwise it is mapped to CmbTowerHeight.
					var purgePartHeightMapped = trayInfo.ShouldSerializepurgePartHeight() ? trayInfo.purgePartHeight.MapOptional<CmbTowerHeight>() : null;
					propertySelection.Select(Telnedex.Model.ParameterCategory.purgePartHeight, purgePartHeightMapped);
					break;

				case Telnedex.Model.ParameterCategory.materialTip:
					if (printerMetadata.IsMultiExtruder && (!addExtrudersInfo) && partInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the secondary material tip from the additonal extruder info
						propertySelection.Select(Telnedex.Model.ParameterCategory.materialTip, trayInfo.additionalExtruderInfo[partInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].tip);
					}
					else
					{
						// Null and empty tips collapse to string.Empty and are then left
						// unselected.
						var materialTipLabel = string.IsNullOrEmpty(trayInfo.modelTip) ? string.Empty : trayInfo.modelTip;

						if (materialTipLabel != string.Empty)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.materialTip, materialTipLabel);
						}
					}
					break;

				case Telnedex.Model.ParameterCategory.firstLayerMaterial:
					// Same pattern: a null or empty first layer material is not selected.
					var firstLayerMaterial = string.IsNullOrEmpty(trayInfo.firstLayerMaterial) ? string.Empty : trayInfo.firstLayerMaterial;

					if (firstLayerMaterial != string.Empty)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.firstLayerMaterial, firstLayerMaterial);
					}
					break;
				case Telnedex.Model.ParameterCategory.supportTip:
					if (printerMetadata.IsMultiExtruder && !addExtrudersInfo && supportInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the secondary material tip from the additonal extruder info
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportTip, trayInfo.additionalExtruderInfo[supportInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].tip);
					}
					else
					{
						var supportTipLabel = string.IsNullOrEmpty(trayInfo.supportTip) ? string.Empty : trayInfo.supportTip;

						if (supportTipLabel != string.Empty)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.supportTip, supportTipLabel);
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.buildMode:
					var buildMode = string.IsNullOrEmpty(trayInfo.buildMode) ? string.Empty : trayInfo.buildMode;

					if (buildMode != string.Empty)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.buildMode, buildMode);
					}
					break;
				case Telnedex.Model.ParameterCategory.cmbCoatReady:
					if (partInfo != null)
					{
						// Coat-ready mode is selected only when partInfo exists and the mode is
						// not empty.
						var coatReady = string.IsNullOrEmpty(partInfo.coatReadyMode) ? string.Empty : partInfo.coatReadyMode;

						if (coatReady != string.Empty)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.cmbCoatReady, coatReady);
						}
					}
					break;

				case Telnedex.Model.ParameterCategory.stepHoleReference:
					if (partInfo != null)
					{
						// The part's seamPlacement is the value selected for the stepHoleReference
						// key. It is skipped when empty.
						var stepHole = string.IsNullOrEmpty(partInfo.seamPlacement) ? string.Empty : partInfo.seamPlacement;

						if (stepHole != string.Empty)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.stepHoleReference, stepHole);
						}
					}
					break;

				case Telnedex.Model.ParameterCategory.defBeadModeSequence:
					// On coat ready mode in part info there is no bead mode override, this should be taken from trayInfo.
					if ((partInfo == null) || (partInfo.coatReadyMode != COAT_READY_MODE_YES))
					{
						// When a default bead mode is selected, overrideBeadModeSequence is also
						// selected as true. When partInfo.coatReadyMode is exactly "yes", neither
						// is selected.
						var defaultBeadMode = string.IsNullOrEmpty(trayInfo.defBeadModeSequence) ? string.Empty : trayInfo.defBeadModeSequence;

						if (defaultBeadMode != string.Empty)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.defBeadModeSequence, defaultBeadMode);
							propertySelection.Select(Telnedex.Model.ParameterCategory.overrideBeadModeSequence, ParameterCategory.overrideBeadModeSequence.FromBool(true));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.cmbConfidential:
			// The confidential flag is always selected when the key exists, whether it is true or
			// false.
			propertySelection.Select(Telnedex.Model.ParameterCategory.cmbConfidential, ParameterCategory.cmbConfidential.FromBool(trayInfo.cmbConfidentialFlag));
			break;
				case Telnedex.Model.ParameterCategory.selfSupportAngle:
					// −1 marks an unset self-support angle, which is then left unselected.
					if (supportInfo != null && !SliceHeightUtils.Equals(supportInfo.selfSupportAngle, -1.0))
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.selfSupportAngle, ParameterCategory.selfSupportAngle.FromDouble(supportInfo.selfSupportAngle));
					}
					break;
				case Telnedex.Model.ParameterCategory.partFillStyle:
					// Per-extruder calls set fill parameters only for extruders 0 and 1. The main
					// call, with addExtrudersInfo false, always considers them. A null or empty
					// partFillStyle is still selected, as an empty string, unlike the tip and mode
					// keys that skip empty values.
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							var partFillStyle = string.IsNullOrEmpty(partInfo.partFillStyle) ? string.Empty : partInfo.partFillStyle;

							propertySelection.Select(Telnedex.Model.ParameterCategory.partFillStyle, partFillStyle);

						}
					}
					break;
				case Telnedex.Model.ParameterCategory.bodyThickness:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.bodyThickness, ParameterCategory.bodyThickness.FromDouble(partInfo.bodyThickness));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.mainPartContourDepthCount:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.mainPartContourDepthCount, ParameterCategory.mainPartContourDepthCount.FromDouble(partInfo.mainPartContourDepthCount));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.partInteriorDepthCount:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.partInteriorDepthCount, ParameterCategory.partInteriorDepthCount.FromDouble(partInfo.partInteriorDepthCount));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.chainContours:
					if (partInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.chainContours, ParameterCategory.chainContours.FromBool(partInfo.chainContours));
					}
					break;
				case Telnedex.Model.ParameterCategory.partSparseSolidLayers:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.partSparseSolidLayers, ParameterCategory.partSparseSolidLayers.FromDouble(partInfo.partSparseSolidLayers));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.partExposedStyle:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							var partExposedStyle = string.IsNullOrEmpty(partInfo.partExposedStyle) ? string.Empty : partInfo.partExposedStyle;
							propertySelection.Select(Telnedex.Model.ParameterCategory.partExposedStyle, partExposedStyle);
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.mainPartVisibleSurfaceRasters:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.mainPartVisibleSurfaceRasters, ParameterCategory.mainPartVisibleSurfaceRasters.FromDouble(partInfo.mainPartVisibleSurfaceRasters));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.mainPartVisibleSurfaceInternalRasters:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.mainPartVisibleSurfaceInternalRasters, ParameterCategory.mainPartVisibleSurfaceInternalRasters.FromDouble(partInfo.mainPartVisibleSurfaceInternalRasters));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.mainPartVisibleSurfaceRasterAirGap:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.mainPartVisibleSurfaceRasterAirGap, ParameterCategory.mainPartVisibleSurfaceRasterAirGap.FromDouble(partInfo.mainPartVisibleSurfaceRasterAirGap));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.mainPartVisibleSurfIntRasterAirGap:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.mainPartVisibleSurfIntRasterAirGap, ParameterCategory.mainPartVisibleSurfIntRasterAirGap.FromDouble(partInfo.mainPartVisibleSurfIntRasterAirGap));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.mainPartRasterWidth:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						if (partInfo != null)
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.mainPartRasterWidth, ParameterCategory.mainPartRasterWidth.FromDouble(partInfo.mainPartRasterWidth));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.contourWidth:
					if ((!addExtrudersInfo) || (addExtrudersInfo && extruderIx <= MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX))  //for previous gens, we only support fills for primary extruder, even if other extruders have cmb info
					{
						// −1 marks an unset contour width, which is then skipped.
						if (partInfo != null && !SliceHeightUtils.Equals(partInfo.contourWidth, -1.0))
						{
							propertySelection.Select(Telnedex.Model.ParameterCategory.contourWidth, ParameterCategory.contourWidth.FromDouble(partInfo.contourWidth));
						}
					}
					break;
				case Telnedex.Model.ParameterCategory.rasterAngle:
					// rasterAngle uses −1000 rather than −1 as its unset marker. Any other value,
					// including −1, is selected.
					if (partInfo != null && !SliceHeightUtils.Equals(partInfo.rasterAngle, -1000.0))
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.rasterAngle, ParameterCategory.rasterAngle.FromDouble(partInfo.rasterAngle));
					}
					break;
				case Telnedex.Model.ParameterCategory.infillDensity:
					if (partInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.infillDensity, ParameterCategory.infillDensity.FromDouble(partInfo.infillDensity));
					}
					break;
				case Telnedex.Model.ParameterCategory.zShrink:
					// A zShrink of exactly 0 counts as unset and is not selected.
					if (partInfo != null && partInfo.zShrink != 0)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.zShrink, ParameterCategory.zShrink.FromDouble(partInfo.zShrink));
					}
					break;
				case Telnedex.Model.ParameterCategory.adaptiveSliceOption:
					// Optional tray field: null when unset; otherwise mapped to
					// AdaptiveSliceOptions.
					var adaptiveSliceOptionMapped = trayInfo.ShouldSerializeadaptiveSliceOption() ? trayInfo.adaptiveSliceOption.MapOptional<AdaptiveSliceOptions>() : null;
					propertySelection.Select(Telnedex.Model.ParameterCategory.adaptiveSliceOption, adaptiveSliceOptionMapped);
					break;
				case Telnedex.Model.ParameterCategory.growSupports:
					if (supportInfo != null)
					{
						// growSupports and supportBaseMode below are optional fields inside
						// supportInfo. Each becomes null when unset and is skipped entirely
						// without supportInfo.
						var growSupportsMapped = supportInfo.ShouldSerializegrowSupports() ? supportInfo.growSupports.MapOptional<GrowSupportsOptions>() : null;
						propertySelection.Select(Telnedex.Model.ParameterCategory.growSupports, growSupportsMapped);
					}
					break;
				case Telnedex.Model.ParameterCategory.supportBaseMode:
					if (supportInfo != null)
					{
						var supportBaseModeMapped = supportInfo.ShouldSerializesupportBaseMode() ? supportInfo.supportBaseMode.MapOptional<SupportBaseModeOptions>() : null;
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportBaseMode, supportBaseModeMapped);
					}
					break;
				case Telnedex.Model.ParameterCategory.stlShrinkXPercent:
					// The X, Y and Z shrink percentages are always selected from the tray,
					// converted to float.
					propertySelection.Select(Telnedex.Model.ParameterCategory.stlShrinkXPercent, Telnedex.Model.ParameterCategory.stlShrinkXPercent.FromDoubleAsFloat(trayInfo.stlSinterShrinkXPercent));
					break;
				case Telnedex.Model.ParameterCategory.stlShrinkYPercent:
					propertySelection.Select(Telnedex.Model.ParameterCategory.stlShrinkYPercent, Telnedex.Model.ParameterCategory.stlShrinkYPercent.FromDoubleAsFloat(trayInfo.stlSinterShrinkYPercent));
					break;
				case Telnedex.Model.ParameterCategory.stlShrinkZPercent:
					propertySelection.Select(Telnedex.Model.ParameterCategory.stlShrinkZPercent, Telnedex.Model.ParameterCategory.stlShrinkZPercent.FromDoubleAsFloat(trayInfo.stlSinterShrinkZPercent));
					break;
				// Setter values are written only when a fixture is given and needs a setter.
				// AddExtrudersInfo passes no fixture, so per-extruder selections carry none of
				// them.
				case Telnedex.Model.ParameterCategory.setterDraftAngle:
					// Use the fixture info if it exists
					if (fixtureInfo != null && fixtureInfo.setterNeeded)
						MetadataDefinitions.Instance.SetterDraftAngle.To(propertySelection, fixtureInfo.setterDraftAngle);
					break;
				case Telnedex.Model.ParameterCategory.setterLayersBelow:
					// Use the fixture info if it exists
					if (fixtureInfo != null && fixtureInfo.setterNeeded)
						MetadataDefinitions.Instance.SetterLayersBelow.To(propertySelection, fixtureInfo.setterLayersBelow);
					break;
				case Telnedex.Model.ParameterCategory.setterMinThickness:
					// Use the fixture info if it exists
					if (fixtureInfo != null && fixtureInfo.setterNeeded)
						MetadataDefinitions.Instance.SetterMinThickness.To(propertySelection, fixtureInfo.setterMinThickness);
					break;
				case Telnedex.Model.ParameterCategory.setterXYOffset:
					// Use the fixture info if it exists
					if (fixtureInfo != null && fixtureInfo.setterNeeded)
						MetadataDefinitions.Instance.SetterXYOffset.To(propertySelection, fixtureInfo.setterXYOffset);
					break;
				case Telnedex.Model.ParameterCategory.setterTopHeight:
					// Use the fixture info if it exists
					if (fixtureInfo != null && fixtureInfo.setterNeeded)
						MetadataDefinitions.Instance.SetterTopHeight.To(propertySelection, fixtureInfo.setterTopHeight);
					break;
				case Telnedex.Model.ParameterCategory.setterInternal:
					// Use the fixture info if it exists
					if (fixtureInfo != null && fixtureInfo.setterNeeded)
					{
						// An empty setterInternal defaults to "both". An empty setterMaxHeight
						// below defaults to "topHeight".
						var setterInternal = string.IsNullOrEmpty(fixtureInfo.setterInternal) ? "both" : fixtureInfo.setterInternal;
						MetadataDefinitions.Instance.SetterInternal.To(propertySelection, setterInternal);
					}
					break;
				case Telnedex.Model.ParameterCategory.setterMaxHeight:
					// Use the fixture info if it exists
					if (fixtureInfo != null && fixtureInfo.setterNeeded)
					{
						var setterMaxHeight = string.IsNullOrEmpty(fixtureInfo.setterMaxHeight) ? "topHeight" : fixtureInfo.setterMaxHeight;
						MetadataDefinitions.Instance.SetterMaxHeight.To(propertySelection, setterMaxHeight);
					}
					break;
				case Telnedex.Model.ParameterCategory.ovenTempOffset:
					// The oven temperature offset is selected only on multi-extruder printers.
					if (printerMetadata.IsMultiExtruder && trayInfo != null)
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.ovenTempOffset, ParameterCategory.ovenTempOffset.FromDouble(trayInfo.ovenTempOffset));
					}
					break;

				case Telnedex.Model.ParameterCategory.modelTempOffset:
					// The model temperature offset follows the part's extruder index, like the
					// part material.
					if ((printerMetadata.IsMultiExtruder && !addExtrudersInfo) && partInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the secondary material model temperature offset from the additonal extruder info
						propertySelection.Select(Telnedex.Model.ParameterCategory.modelTempOffset, ParameterCategory.modelTempOffset.FromDouble(trayInfo.additionalExtruderInfo[partInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].temperatureOffset));
					}
					else
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.modelTempOffset, ParameterCategory.modelTempOffset.FromDouble(trayInfo.modelTempOffset));
					}
					break;

				case Telnedex.Model.ParameterCategory.supportTempOffset:
					// The support temperature offset follows the support extruder index, not the
					// part's.
					if ((printerMetadata.IsMultiExtruder && !addExtrudersInfo) && supportInfo?.extruderIndex > MULTI_EXTRUDER_MAX_PRIMARY_MATERIAL_INDEX)
					{
						// Use the secondary material model temperature offset from the additonal extruder info
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportTempOffset, ParameterCategory.supportTempOffset.FromDouble(trayInfo.additionalExtruderInfo[supportInfo.extruderIndex - MULTI_EXTRUDER_SECONDARY_MATERIL_OFFSET].temperatureOffset));
					}
					else
					{
						propertySelection.Select(Telnedex.Model.ParameterCategory.supportTempOffset, ParameterCategory.supportTempOffset.FromDouble(trayInfo.supportTempOffset));
					}
					break;
				// no default

				}
			}

			return propertySelection;
		}

		/// <summary>
		/// Helper method to transfer the TrayInfo to a fully specified ExtruderInfo.
		/// </summary>
		/// <param name="primaryInfo"></param>
		/// <param name="use"></param>
		/// <returns></returns>
		private static GenerateCmbTrayInfo FromTrayToFullExtruderInfo(GenerateCmbTrayInfo primaryInfo, MaterialUse use)
		{
			// Projects the tray onto its model or its support extruder. The shared fields are
			// copied, modelColor is kept only for the model projection, and the id that does not
			// belong to the projection is set to −1. CreateExtruderAdditionalSelection relies on
			// that −1 to pick the right color id.
			return new GenerateCmbTrayInfo()
			{
				sliceHeight = primaryInfo.sliceHeight,
				modelMaterialType = primaryInfo.modelMaterialType,
				modelTip = primaryInfo.modelTip,
				supportTip = primaryInfo.supportTip,
				modelColor = (use == MaterialUse.model) ? primaryInfo.modelColor : null,
				supportMaterialType = primaryInfo.supportMaterialType,
				adaptiveSliceOption = primaryInfo.adaptiveSliceOption,
				buildMode = primaryInfo.buildMode,
				partBuildStyle = primaryInfo.partBuildStyle,
				firstLayerMaterial = primaryInfo.firstLayerMaterial,
				purgePartHeight = primaryInfo.purgePartHeight,
				supportGrowthLimit = primaryInfo.supportGrowthLimit,
				modelTempOffset = primaryInfo.modelTempOffset,
				supportTempOffset = primaryInfo.supportTempOffset,
				modelMaterialId = (use == MaterialUse.model) ? primaryInfo.modelMaterialId : -1,
				supportMaterialId = (use == MaterialUse.model) ? -1 : primaryInfo.supportMaterialId,
			};
		}

		/// <summary>
		/// Helper method to transfer the TrayInfo to an ExtruderInfo.
		/// </summary>
		/// <param name="extruder"></param>
		/// <param name="primaryInfo"></param>
		/// <returns></returns>
		private static GenerateCmbTrayInfo ToTrayInfo(ExtruderInfo extruder, GenerateCmbTrayInfo primaryInfo)
		{
			// An additional extruder's material use decides which side of the tray it fills. Model
			// use fills model type, tip, color and id. Support use fills support tip and type. Any
			// non-model use carries its id in supportMaterialId, and a non-support extruder
			// inherits the tray's supportMaterialType. Both temperature offsets take the
			// extruder's own offset.
			return new GenerateCmbTrayInfo()
			{
				sliceHeight = extruder.sliceHeight,
				modelMaterialType = (extruder.material.use == MaterialUse.model) ? extruder.material.materialType : "",
				modelTip = (extruder.material.use == MaterialUse.model) ? extruder.tip : null,
				supportTip = (extruder.material.use == MaterialUse.support) ? extruder.tip : null,
				modelColor = (extruder.material.use == MaterialUse.model) ? extruder.material.color : null,
				supportMaterialType = (extruder.material.use == MaterialUse.support) ? extruder.material.materialType : primaryInfo.supportMaterialType,
				adaptiveSliceOption = primaryInfo.adaptiveSliceOption,
				buildMode = primaryInfo.buildMode,
				partBuildStyle = primaryInfo.partBuildStyle,
				firstLayerMaterial = primaryInfo.firstLayerMaterial,
				purgePartHeight = primaryInfo.purgePartHeight,
				supportGrowthLimit = primaryInfo.supportGrowthLimit,
				modelTempOffset = extruder.temperatureOffset,
				supportTempOffset = extruder.temperatureOffset,
				modelMaterialId = (extruder.material.use == MaterialUse.model) ? extruder.material.id : -1,
				supportMaterialId = (extruder.material.use == MaterialUse.model) ? -1 : extruder.material.id,
			};
		}

		/// <summary>
		/// On multi-extruder printers, adds one expanded selection per extruder under the main
		/// material type's group: the tray's model projection, its support projection, then each
		/// additional extruder. Two additional extruders give four groups at extruderIx 0 to 3, and
		/// only 0 and 1 receive fill parameters. The color id is added after
		/// CreatePropertiesSelection, because CreateExtruderAdditionalSelection writes into the
		/// selection it is given.
		/// </summary>
		private static void AddExtrudersInfo(GenerateCmbTrayInfo trayInfo, GenerateCmbPartInfo partInfo, GenerateCmbSupportInfo supportInfo, ParametersMetadata printerMetadata, PropertiesTree resultingTree)
		{
			if (!printerMetadata.IsMultiExtruder)
				return;

			var extruder = MetadataDefinitions.Instance.MainMaterialType.GroupId;
			var extruderInfo = new List<GenerateCmbTrayInfo>();

			// extruder 0 actually contains parameters from cmbTray for both (main) model and (primary) support extruders
			extruderInfo.Add(FromTrayToFullExtruderInfo(trayInfo, MaterialUse.model));
			extruderInfo.Add(FromTrayToFullExtruderInfo(trayInfo, MaterialUse.support));

			// then we add information for all the different secondary extruders
			var additionalInfo = trayInfo.additionalExtruderInfo;
			// additionalExtruderInfo may be null. A null or empty list adds nothing beyond the
			// first two entries.
			if (additionalInfo != null && additionalInfo.Count >= 1)
			{
				extruderInfo.AddRange(additionalInfo.Select(ext => ToTrayInfo(ext, trayInfo)));
			}

			var trayInfoArr = extruderInfo.ToArray();
			for (var extruderIx = 0; extruderIx < trayInfoArr.Length; extruderIx++)
			{
				var propertySelection = CreatePropertiesSelection(trayInfoArr[extruderIx], partInfo, supportInfo, null, // -> we do not care about sintering fixture
					printerMetadata, addExtrudersInfo: true, extruderIx: extruderIx);

				propertySelection = CreateExtruderAdditionalSelection(trayInfoArr[extruderIx], printerMetadata, propertySelection); // Must be after the create propertySelection

				var extruderSelection = printerMetadata.ExpandAll(propertySelection, false);
				resultingTree.AddGroupSelection(extruder, extruderSelection);
			}
		}

		/// <summary>
		/// Adds one group selection per non-null stabilizer under the wall stabilizer group. Each
		/// selection gets the use flag set to true and the wall geometry values, with contact
		/// points written as space-separated vectors joined by spaces. A null list adds nothing. An
		/// empty group id in the metadata throws before anything is added.
		/// </summary>
		private static void AddStabilizerInfos(List<StabilizerInfo> stabilizerInfos, PropertiesTree resultingTree)
		{
			if (stabilizerInfos == null)
				return;

			var group = MetadataDefinitions.Instance.UseWallStabilizer.GroupId;
			if (string.IsNullOrEmpty(group))
			{
				throw new ArgumentException("Invalid group id for wall stabilizers!!!");
			}

			foreach (var si in stabilizerInfos)
			{
				if (si != null)
				{
					var stabilizerSelection = resultingTree.AddGroupSelection(group);

					MetadataDefinitions.Instance.UseWallStabilizer.To(stabilizerSelection, true);
					MetadataDefinitions.Instance.WallContactPoints.To(stabilizerSelection, si.wall_contact_points, vector => vector.ToSpaceSeparated(), " ");
					MetadataDefinitions.Instance.WallStartZ.To(stabilizerSelection, si.wall_start_z);
					MetadataDefinitions.Instance.WallPenetrationInterval.To(stabilizerSelection, si.wall_penetration_interval);
					MetadataDefinitions.Instance.WallStartHeight.To(stabilizerSelection, si.wall_start_height);
					MetadataDefinitions.Instance.WallFlatBack.To(stabilizerSelection, si.wall_flat_back);
					MetadataDefinitions.Instance.WallNonContactGap.To(stabilizerSelection, si.wall_non_contact_gap);
					MetadataDefinitions.Instance.WallCurveWidth.To(stabilizerSelection, si.wall_curve_width);
					MetadataDefinitions.Instance.WallDepth.To(stabilizerSelection, si.wall_depth);
					MetadataDefinitions.Instance.WallPenetration.To(stabilizerSelection, si.wall_penetration);
				}
			}
		}

		/// <summary>
		/// Adds one group selection per non-null anchor pin, with its id, name, both diameters and
		/// center points written as space-separated vectors. A null list adds nothing, and an empty
		/// group id throws first.
		/// </summary>
		private static void AddAnchorPinListInfo(List<AnchorPinInfo> listAnchorPin, PropertiesTree resultingTree)
		{
			if (listAnchorPin == null)
				return;

			var group = MetadataDefinitions.Instance.AnchorTopDiam.GroupId;
			if (string.IsNullOrEmpty(group))
			{
				throw new ArgumentException("Invalid group id for anchor pins!!!");
			}

			foreach (var aP in listAnchorPin)
			{
				if (aP != null)
				{
					var anchorSelection = resultingTree.AddGroupSelection(group);

					MetadataDefinitions.Instance.AnchorFeatureId.To(anchorSelection, aP.featureId);
					MetadataDefinitions.Instance.AnchorDisplayName.To(anchorSelection, aP.displayName);
					MetadataDefinitions.Instance.AnchorPlatenDiam.To(anchorSelection, aP.bottomDiameter);
					MetadataDefinitions.Instance.AnchorTopDiam.To(anchorSelection, aP.topDiameter);
					MetadataDefinitions.Instance.CenterLocations.To(anchorSelection, aP.centerPoints, vector => vector.ToSpaceSeparated(), " ");
				}
			}
		}

		/// <summary>
		/// Builds the native operations for slice generation. A null skip list gives only
		/// GENERATE_SLICES, while an empty list gives GENERATE_SLICES, SLICE and EXPORT. Skipping
		/// slices removes SLICE and skipping stlExport removes EXPORT. Skips for cmb and prm are
		/// ignored, and GENERATE_SLICES is never removed. For example, [slices, cmb] gives
		/// GENERATE_SLICES and EXPORT.
		/// </summary>
		public List<PeldenorApi.OperationType> GetApiOperationsToDo(List<OperationType> operationsToSkip)
		{
			if (operationsToSkip == null)
			{
				return new List<PeldenorApi.OperationType>
				{
					PeldenorApi.OperationType.GENERATE_SLICES
				};
			}

			var operationsToDo = new List<PeldenorApi.OperationType>
			{
				PeldenorApi.OperationType.GENERATE_SLICES,
				PeldenorApi.OperationType.SLICE,
				PeldenorApi.OperationType.EXPORT,
			};

			foreach (var skipOperation in operationsToSkip)
			{
				switch (skipOperation)
				{
				case OperationType.slices:
					operationsToDo.Remove(PeldenorApi.OperationType.SLICE);
					break;
				case OperationType.stlExport:
					operationsToDo.Remove(PeldenorApi.OperationType.EXPORT);
					break;
				// always generate a cmb (don't allow this request to be changed)
				case OperationType.cmb:
					break;
				// always generate a prm
				case OperationType.prm:
					break;
				// no default
				}
			}

			return operationsToDo;
		}

		#endregion

		#region Utility methods 

		/// <summary>
		/// Writes one info line per stabilizer with its wall values. A null or empty list writes
		/// nothing.
		/// </summary>
		private static void LogStabilizers(List<StabilizerInfo> stabilizerList)
		{
			if (stabilizerList != null && stabilizerList.Any())
			{
				for (int i = 0; i < stabilizerList.Count; ++i)
				{
					Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> For Stabilizer {0} : wallStartZ = {1}, wallFlatBack = {2}, wallDepth = {3}, wallPenetration = {4}, wallCurveWidth = {5}, wallStartHeight = {6}, wallNonContactGap = {7}, wallPenetrationInterval = {8}",
						i,
						stabilizerList[i].wall_start_z, stabilizerList[i].wall_flat_back, stabilizerList[i].wall_depth, stabilizerList[i].wall_penetration, stabilizerList[i].wall_curve_width,
						stabilizerList[i].wall_start_height, stabilizerList[i].wall_non_contact_gap, stabilizerList[i].wall_penetration_interval));
				}
			}
		}

		/// <summary>
		/// Joins each anchor's center points as "(x, y, z) " triples, so two points give "(1, 2, 3)
		/// (4, 5, 6) ". It then writes one info line per anchor.
		/// </summary>
		private static void LogAnchorPinInfo(List<AnchorPinInfo> anchorPinList)
		{
			if (anchorPinList != null && anchorPinList.Any())
			{
				for (int i = 0; i < anchorPinList.Count; ++i)
				{
					string centerPointData = "";
					for (int j = 0; j < anchorPinList[i].centerPoints.Count; ++j)
					{
						centerPointData += string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}) ", anchorPinList[i].centerPoints[j].x,
							anchorPinList[i].centerPoints[j].y, anchorPinList[i].centerPoints[j].z);
					}
					Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> For Anchor {0}: featureId = {1}, _displayName = {2}, centerPoints = {3} topDiameter = {4}, bottomDiameter = {5}",
						i, anchorPinList[i].featureId, anchorPinList[i].displayName, centerPointData, anchorPinList[i].topDiameter, anchorPinList[i].bottomDiameter));
				}
			}
		}

		#endregion
    
		/// <summary>
		/// Runs a generate operation from an existing STL and PRM into a job folder. A missing STL
		/// or PRM throws FileNotFoundException synchronously, and a missing job folder is created.
		/// The work runs on the thread pool. The token passed to Task.Run only stops the task from
		/// starting if it is already cancelled. The image is dropped for printers whose metadata
		/// does not support CMB images.
		/// </summary>
		public virtual Task<CmbInfo> Generate(PrinterType printerType, OperationType operationType, string stlPath, string prmPath, string jobFolderPath,
		 string jobName, string user, DataUrl imageData, bool compressed, Request<MessageType> request, CancellationToken cancellationToken)
		{
			CheckProgramDataStructure();

			Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> Generate. printerType={0}, operationType={1}, stlPath={2}, prmPath={3}, jobFolderPath={4}, jobName={5}, user={6}, compressed={7}",
				printerType, operationType, stlPath, prmPath, jobFolderPath, jobName, user, compressed));

			// Check if STL file exists
			if (!File.Exists(stlPath))
			{
				throw new FileNotFoundException("Specified STL file not found", stlPath);
			}

			// Check for prm file
			if (!File.Exists(prmPath))
			{
				throw new FileNotFoundException("Specified PRM file not found", prmPath);
			}

			// Check if job folder is created
			if (!Directory.Exists(jobFolderPath))
			{
				Directory.CreateDirectory(jobFolderPath);
			}

			// Run GenerateTask on a separate task so we don't block
			return Task.Run(() =>
			{
				var printerMetadata = GetPrinterMetadata(printerType);
				var image = printerMetadata.SupportsCMBImages() ? imageData : null;

				return GenerateTask(request, operationType, stlPath, prmPath, jobFolderPath, jobName, user, compressed, printerMetadata, image).Await();

			}, cancellationToken);
		}

		/// <summary>
		/// Maps the model's operation enum onto the native one by meaning. Operations with no
		/// native counterpart, such as prm, throw ArgumentException.
		/// </summary>
		static PeldenorApi.OperationType ToApiType(OperationType operation)
		{
			switch (operation)
			{
			// this is a Telnedex.Model OperationType and NOT an PeldenorApi.OperationType (even if they have the same names)
			case OperationType.generateSlices:
				return PeldenorApi.OperationType.GENERATE_SLICES;
			case OperationType.slices:
				return PeldenorApi.OperationType.SLICE;
			case OperationType.stlExport:
				return PeldenorApi.OperationType.EXPORT;
			case OperationType.cmb:
				return PeldenorApi.OperationType.GENERATE_CMB;
			default:
				throw new ArgumentException(operation.ToString());
			}
		}

		/// <summary>
		/// Lays out the job outputs as &lt;jobFolder&gt;\&lt;jobName&gt;.cmb, optionally .cmb.gz,
		/// plus .BMP, deletes leftovers, saves the preview BMP and starts native generation with
		/// full paths. When the API finishes, the result callback removes the BMP. For cmb
		/// operations only, it then compresses the file if requested, checks it and returns its
		/// CmbInfo. Other operations return null.
		/// </summary>
		private Task<CmbInfo> GenerateTask(Request<MessageType> request,
			OperationType operation,
			string stlFilePath,
			string prmFilePath,
			string jobFolder,
			string jobName,
			string user,
			bool compressed,
			ParametersMetadata printerMetadata,
			DataUrl imageData)
		{
			var stlFilePathFI = new FileInfo(stlFilePath).FullName;
			var prmFilePathFI = new FileInfo(prmFilePath).FullName;
			var jobFolderDI = new DirectoryInfo(jobFolder).FullName;

			var uncompressedCmb = Path.Combine(jobFolderDI, jobName + ".cmb");
			var bmpAbsoluteFilepath = Path.Combine(jobFolderDI, jobName + ".BMP");
			var cmbAbsoluteFilepath = compressed ? uncompressedCmb + ".gz" : uncompressedCmb;
			// Deleting both the plain and the compressed names first stops a stale file from
			// passing the existence check in the result callback.
			RemoveFile(uncompressedCmb);
			RemoveFile(cmbAbsoluteFilepath);
			RemoveFile(bmpAbsoluteFilepath);

			var isDorado = printerMetadata.IsDorado;

			var apiType = ToApiType(operation);

			// SaveJobImage uses its second argument only in its log message.
			SaveJobImage(imageData, jobFolder, bmpAbsoluteFilepath);

			return Api.Generate<CmbInfo>(
				user,
				prmFilePathFI,
				stlFilePathFI,
				jobFolderDI, // Job folder
				jobName, // Job name
				ProcessingStageType.basic,
				result: () =>
				{
					// Remove the bmp image, since it is no longer necessary. This avoids illegal characters on MCPC
					// which have produced fatal errors on MCPC side when writing the multi cmb file.
					RemoveFile(bmpAbsoluteFilepath);

					// Compress the file when needed
					if (operation == OperationType.cmb)
					{
						if (compressed)
						{
							// CompressCMB returns the new path, which replaces cmbAbsoluteFilepath
							// so the checks below read the compressed file.
							cmbAbsoluteFilepath = Peldenor.Parameters.Parameters.CmbFileUtils.CompressCMB(new FileInfo(uncompressedCmb));
						}
						// Test if the output cmb file exists and the size is correct.
						cmbAbsoluteFilepath.TestFileExistenceAndSize("Main CMB file");

						// isDorado is passed as the first-layer flag, so first-layer material is
						// read only for those printers.
						return GetCmbInfo(cmbAbsoluteFilepath, null, isDorado).cmbInfo;
					}
					return null;
				},
				operation: apiType,
				notify: message => { OperationMessage(this, new FdmBuildServiceMessageArgs(message, request)); },
				progress: message =>
				{
					OperationProgress(this, new FdmBuildServiceEventArgs(message, request));
				},
				progressReportInterval: 10);
		}

		/// <summary>
		/// Decides where a CMB generation may start. For example, with cmbProcessingId "g1": a
		/// previous id of "g1" and a later stage resumes from that stage; a previous id of "g2"
		/// falls back to basic; an empty previous id or an empty cache also gives basic.
		/// </summary>
		private ProcessingStageType validateStatefulRequest(ProcessingStageType initialProcessingStage, string previousProcessingId)
		{
			// Without a previous and a cached processing id there is no state to continue from
			if (string.IsNullOrEmpty(previousProcessingId) || string.IsNullOrEmpty(cmbProcessingId))
			{
				return ProcessingStageType.basic;
			}

			if (initialProcessingStage == ProcessingStageType.basic)
			{
				return initialProcessingStage;
			}

			// Continue from the requested stage only when it refers to the last generated cmb
			if (previousProcessingId == cmbProcessingId)
			{
				return initialProcessingStage;
			}

			return ProcessingStageType.basic;
		}

		/// <summary>
		/// Generates CMB file based on the provided STL, printer type and cmb information.
		/// </summary>
		/// <param name="user">
		/// </param>
		/// <param name="stlPath"></param>
		/// <param name="outputFilePath"></param>
		/// <param name="printerType"></param>
		/// <param name="trayInfo"></param>
		/// <param name="partInfo"></param>
		/// <param name="supportInfo"></param>
		/// <param name="fixtureInfo"></param>
		/// <param name="stabilizerList"></param>
		/// <param name="anchorPinList"></param>
		/// <param name="initialProcessingStage"></param>
		/// <param name="previousProcessingId"></param>
		/// <param name="imageData"></param>
		/// <param name="request"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		public virtual Task<GenerateCmbResponse> GenerateCmb(
			string user,
			string stlPath,
			string outputFilePath,
			PrinterType printerType,
			GenerateCmbTrayInfo trayInfo,
			GenerateCmbPartInfo partInfo,
			GenerateCmbSupportInfo supportInfo,
			GenerateCmbSinteringFixtureInfo fixtureInfo,
			List<StabilizerInfo> stabilizerList,
			List<AnchorPinInfo> anchorPinList,
			ProcessingStageType initialProcessingStage,
			string previousProcessingId,
			DataUrl imageData,
			Request<MessageType> request,
			CancellationToken cancellationToken)
		{
			CheckProgramDataStructure();

			// Evaluated on the calling thread before the task is queued, so it compares against
			// cmbProcessingId as it stands at call time.
			ProcessingStageType validatedInitialProcessingStage = this.validateStatefulRequest(initialProcessingStage, previousProcessingId);

			// Log the selected cmb settings
			Logger.Info(
				string.Format(CultureInfo.InvariantCulture,
													"=> GenerateCmb. stlFilePath={0}, printerType={1}, sliceHeight={2}, partInterior={3}, supportType={4}, partBuildStyle={5}, modelMaterialType={6}, modelMaterialId={7}, supportMaterialType={8}, supportMaterialId={9}, supportGrowthLimit={10}, disableAutoMinWall={11}, buildMode={12}, materialTip={13}, supportTip={14}, doUnifyingContour={15}, firstLayerMaterial={16}, variableWidth={17}, materialAsSupports={18}, materialAsSupportsExtruderIx={19}, basicSparseFill={20}, selfSupportAngle={21}, SupportPerfType={22},  perforateNumLayers={23}, perforationHeight={24}, bodyThickness={25}, contourWidth = {26}, rasterAngle={27}, infillDensity={28}, zShrink={29}, partExtruderIx={30}, doubleHighFillExtruderIx={31}, coatReadyMode={32}, useRastersInSameDirection={33}, defBeadModeSequence={34}, adaptiveSliceOption={35}, growSupports={36} supportBaseMode ={37}, supportExtruderIx={38}, anchorExtruderIx={39}, ovenTempOffset={40}, modelTempOffset={41}, supportTempOffset={42}",
													stlPath,
													printerType,
													trayInfo.sliceHeight,
													partInfo?.partInterior,
													supportInfo?.supportType,
													trayInfo.partBuildStyle,
													trayInfo.modelMaterialType,
													trayInfo.modelMaterialId,
													trayInfo.supportMaterialType,
													trayInfo.supportMaterialId,
													Vector.ToPrintable(trayInfo.supportGrowthLimit),
													partInfo?.disableAutoMinWall,
													trayInfo.buildMode,
													 trayInfo.modelTip,
													trayInfo.supportTip,
													partInfo?.doUnifyingContour,
													trayInfo.supportMaterialType,
													partInfo?.variableWidth,
													supportInfo?.modelMaterialForSupports,
													supportInfo?.modelMaterialForSupportsExtruderIndex,
													supportInfo?.basicSparseFillFlag,
													supportInfo?.selfSupportAngle,
													supportInfo?.SupportPerfType,
													supportInfo?.perforateNumLayers,
													supportInfo?.perforationHeight,
													partInfo?.bodyThickness,
													partInfo?.contourWidth,
													partInfo?.rasterAngle,
													partInfo?.infillDensity,
													partInfo?.zShrink,
													partInfo?.extruderIndex,
													partInfo?.doubleHighFillExtruderIndex,
													partInfo?.coatReadyMode,
													partInfo?.useRastersInSameDirection,
													trayInfo.defBeadModeSequence,
													trayInfo.adaptiveSliceOption,
													supportInfo?.growSupports,
													supportInfo?.supportBaseMode,
													supportInfo?.extruderIndex,
													supportInfo?.anchorsExtruderIndex,
													trayInfo.ovenTempOffset,
													trayInfo.modelTempOffset,
													trayInfo.supportTempOffset));

			// The format string is chosen by stage. The full-processing message has no
			// placeholders, so string.Format ignores the extra arguments.
			Logger.Info(string.Format(CultureInfo.InvariantCulture, validatedInitialProcessingStage == ProcessingStageType.basic ? "=> GenerateCmb() --- Full processing" : "=> GenerateCmb() --- Stateful processing. Starting from {0}, previousProcessingId = {1}", validatedInitialProcessingStage.ToString(), previousProcessingId));
			// Log Stabilizer Input Row: 
			FdmBuildManager.LogStabilizers(stabilizerList);
			FdmBuildManager.LogAnchorPinInfo(anchorPinList);

			// Validation problems inside the task come back as error responses rather than
			// exceptions: a missing STL, an output path with no file name, and required metadata
			// keys missing from the expanded tree.
			return Task.Run(() =>
			{
				// Check if STL file exists
				if (!File.Exists(stlPath))
				{
					var response = new GenerateCmbResponse();

					response.diagnostic_info.setProtoError(
					DiagnosticInfoErrorCategory.materialymodeler, DiagnosticInfoStatusCode.peldenor_file_not_found, "STL not found.");

					return response;
				}

				// Path.GetFileName of a path that ends in a separator is empty, so an output such
				// as "C:\jobs\" is rejected as having no name.
				if(string.IsNullOrEmpty(outputFilePath) || string.IsNullOrEmpty(Path.GetFileName(outputFilePath)))
				{
					var response = new GenerateCmbResponse();
					response.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.materialymodeler,
						DiagnosticInfoStatusCode.peldenor_invalid_output_filename, "Specified CMB file has no name");

					return response;
				}

				// Whether the result gets compressed is derived from the output file name alone.
				bool compressed = Peldenor.Parameters.Parameters.CmbFileUtils.IsCompressed(outputFilePath);

				var printerMetadata = GetPrinterMetadata(printerType);

				// Don't generate images for Dorado printers (slow)
				var image = printerMetadata.SupportsCMBImages() ? imageData : null;

				PropertiesTree fullSelection = ValidateAndMapParameters(printerType,
					trayInfo,
					partInfo,
					supportInfo,
					fixtureInfo,
					stabilizerList,
					anchorPinList);
					
				// Every variable key the printer requires must appear in the expanded tree. For
				// example, required keys {a, b, c} against tree keys {a, c} report "b" as missing.
				var missingKeys = new HashSet<string>(printerMetadata.VarKeys);

				missingKeys.ExceptWith(fullSelection.Keys());

				if (missingKeys.Count > 0)
				{
					var response = new GenerateCmbResponse();

					response.diagnostic_info.setProtoError(DiagnosticInfoErrorCategory.materialymodeler,
						DiagnosticInfoStatusCode.peldenor_missing_parameter, "Parameters are missing", string.Join(",", missingKeys));

					return response;
				}

				// RenameUnsafeFiles moves the caller's STL when its name is unsafe. After that the
				// model lives at safeStlPath and the original path no longer exists.
				var safeStlPath = this.RenameUnsafeFiles(stlPath);

				// Run GenerateCmbTask on a separate task so we don't block
				return OutputToSafePath(outputFilePath, safeOutputFile =>
				GenerateCmbTask(request, user, safeOutputFile, safeStlPath, printerMetadata, fullSelection, compressed, image, validatedInitialProcessingStage).Await());
			}, cancellationToken);
		}

		/// <summary>
		/// Moves a model file with an unsafe name to a safe file path
		/// </summary>
		/// <param name="stlPath">model file path</param>
		/// <returns>the path of the model file to use</returns>
		private string RenameUnsafeFiles(string stlPath)
		{
			// File must be placed in a directory
			var file = new FileInfo(stlPath);
			var directory = file.DirectoryName;
			// A relative or directory-less path is rejected before any renaming.
			if (string.IsNullOrEmpty(directory) || !Path.IsPathRooted(directory))
			{
				throw new Exception("Model file directory is underspecified");
			}

			// A name is unsafe when IsFilenameUnsafe flags it or when it contains characters the
			// platform forbids in paths or file names.
			if (IsFilenameUnsafe(stlPath) || stlPath.IndexOfAny(Path.GetInvalidPathChars()) != -1 || file.Name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
			{
				var safeFilepath = FindSafeFilepath(stlPath);

				File.Move(stlPath, safeFilepath);

				// FileInfo.Extension keeps the file's letter case and == is ordinal, so "x.gcmesh"
				// brings its treatments file along and "x.GCMESH" does not. The companion is
				// renamed to the safe path plus the same suffix.
				if(file.Extension == GCMESH_EXTENSION)
				{
					var treatmentsPath = stlPath + TREATMENTS_FILE_EXTENSION;

					if(File.Exists(treatmentsPath))
					{
						File.Move(treatmentsPath, safeFilepath + TREATMENTS_FILE_EXTENSION);
					}
				}

				return safeFilepath;
			}

			return stlPath;
		}

		/// <summary>
		/// Returns a callback that fixes every input except the STL path, runs GenerateCmbTask for
		/// the path it receives, and returns the result obtained through Await.
		/// </summary>
		private Func<string, GenerateCmbResponse> GenerateCmbAction(Request<MessageType> request,
			string user, string safeOutputFile, ParametersMetadata printerMetadata, PropertiesTree fullyExpandedSelection, bool compressed, DataUrl imageData, 
			ProcessingStageType initialProcessingStage)
		{
			return (stlFilePath) =>
			{
				// Run GenerateCmbTask on a separate task so we don't block
				return GenerateCmbTask(request, user, safeOutputFile, stlFilePath, printerMetadata, fullyExpandedSelection, compressed, imageData, initialProcessingStage).Await();
			};
		}

		/// <summary>
		/// Resolves the output location and job name, clears leftovers, saves the PRM and preview,
		/// then starts native CMB generation. A rooted output path is used as given; otherwise only
		/// its file name is joined to the STL's directory, so "out\tray.cmb.gz" beside
		/// C:\m\part.stl becomes C:\m\tray.cmb.gz. The .cmb, .sgm.gz, .json, .prm and .BMP siblings
		/// all share the job name that ToJobName derives from the output name.
		/// </summary>
		private Task<GenerateCmbResponse> GenerateCmbTask(Request<MessageType> request,
			string user, string safeOutputFile, string stlFilePath, ParametersMetadata printerMetadata, PropertiesTree fullyExpandedSelection, bool compressed, DataUrl imageData, ProcessingStageType initialProcessingStage)
		{
			var stlFile = new FileInfo(stlFilePath);
			var directory = stlFile.DirectoryName;
			if (string.IsNullOrEmpty(directory) || !Path.IsPathRooted(directory))
			{
				throw new Exception("Model file directory is underspecified");
			}

			// Get outputFilename from STL and destination directory
			var cmbAbsoluteFilepath = Path.GetFullPath(Path.IsPathRooted(safeOutputFile) ? safeOutputFile : Path.Combine(directory, Path.GetFileName(safeOutputFile)));

			var cmbAbsoluteFile = new FileInfo(cmbAbsoluteFilepath);
			// From here on, the directory is the output's, which can differ from the STL's.
			directory = Path.GetFullPath(cmbAbsoluteFile.DirectoryName);
			var jobName = Peldenor.Parameters.Parameters.CmbFileUtils.ToJobName(cmbAbsoluteFile.Name);
			var sgmPath = Path.Combine(directory, jobName + ".sgm.gz");
			var uncompressedCmb = Path.Combine(directory, jobName + ".cmb");
			var jsonPath = Path.Combine(directory, jobName + ".json");

			// Place Prm file next to the cmb file
			var cmbPrmAbsoluteFilepath = Path.Combine(directory, jobName + ".prm");

			// BMP
			var bmpAbsoluteFilepath = Path.Combine(directory, jobName + ".BMP");

			// Deleting these first means any file found afterwards was produced by this run.
			RemoveFile(uncompressedCmb);
			RemoveFile(cmbAbsoluteFilepath);
			RemoveFile(sgmPath);
			RemoveFile(jsonPath);
			RemoveFile(cmbPrmAbsoluteFilepath);
			RemoveFile(bmpAbsoluteFilepath);

			var isDorado = printerMetadata.IsDorado;

			// Store PRM file as specified by inputs
			fullyExpandedSelection.Save(cmbPrmAbsoluteFilepath);

			// Store job preview image as BMP in directory
			SaveJobImage(imageData, cmbAbsoluteFilepath, bmpAbsoluteFilepath);

			// The native generator reads the saved PRM. The expanded tree is not passed in memory.
			return Api.GenerateCmbTask(
				user,
				cmbPrmAbsoluteFilepath,
				stlFile.FullName,
				directory,
				jobName,
				initialProcessingStage,
				result: (response) =>
				{
					// Cleared before anything else, so a failed or incomplete run leaves no state
					// to resume from. It is set again only after the new CMB's info has been read.
					cmbProcessingId = ""; //done to invalidate the cache

					// Remove the bmp image, since it is no longer necessary. This avoids illegal characters on MCPC
					// which have produced fatal errors on MCPC side when writing the multi cmb file.
					if (File.Exists(uncompressedCmb))
					{
						// Compress the cmb file if "compressed" is true 
						if (compressed)
						{
							// Runs only when the uncompressed CMB exists. The path CompressCMB
							// returns replaces the target that the checks below use.
							cmbAbsoluteFilepath = Peldenor.Parameters.Parameters.CmbFileUtils.CompressCMB(new FileInfo(uncompressedCmb));
						}

						RemoveFile(bmpAbsoluteFilepath);

						// if op info error => the CMB maybe generated successfully => Create CmbInfo to return
						if (!response.diagnostic_info.hasDiagnosticError())
						{
							// Test if the compressed CMB file exists and the size is correct
							try
							{
								// A missing or wrongly sized file turns the response into an
								// empty-cmb error and skips the info read and the cache update.
								cmbAbsoluteFilepath.TestFileExistenceAndSize("Main CMB file");
							}
							catch (Exception)
							{
								response.diagnostic_info.setProtoError(
									Telnedex.Model.DiagnosticInfoErrorCategory.cmb,
									Telnedex.Model.DiagnosticInfoStatusCode.peldenor_empty_cmb, "");
								return response;
							}

							GetCmbInfoResponse cmbInfoResp = GetCmbInfo(cmbAbsoluteFilepath, null, isDorado);

							if (cmbInfoResp.diagnostic_info.hasDiagnosticError())
							{
								// The info read's first diagnostic goes to the front of the list,
								// so it is reported first.
								response.diagnostic_info.Insert(0, cmbInfoResp.diagnostic_info[0]);
							}

							response.cmbInfo = cmbInfoResp.cmbInfo;

							// If we have cmbInfo returned we update the cmb processing id
							if (cmbInfoResp.cmbInfo != null)
								cmbProcessingId = cmbInfoResp.cmbInfo.guid;
						}
					}

					// When no uncompressed CMB was produced, the native response is returned as it
					// is and the BMP stays in place.
					return response;
				},
				operation: PeldenorApi.OperationType.GENERATE_CMB,
				notify: ((message) => OperationMessage(this, new FdmBuildServiceMessageArgs(message, request))),
				progress: (message) =>
				{
					OperationProgress(this, new FdmBuildServiceEventArgs(message, request));
				},
				progressReportInterval: 10);
		}

		/// <summary>
		/// Converts the preview to a BMP at currentJobBmp only when an image is given and its type
		/// is supported. A conversion failure is logged and any partial BMP is deleted, so a bad
		/// image does not stop the job.
		/// </summary>
		private void SaveJobImage(DataUrl imageData, string currentJob, string currentJobBmp)
		{
			//save image conditionally
			if (imageData == null)
			{
				return;
			}

			if (!imageData.IsSupported())
			{
				Logger.Info("Image data type is not supported:" + imageData);
				return;
			}

			try
			{
				CmbImage.ConvertToBmp(imageData, currentJobBmp);

				Logger.Info("Saved job image for:" + currentJob + " image: " + imageData.name + " bmp:" + currentJobBmp);
			}
			catch (Exception e)
			{
				Logger.Error(e, "Failed to save job image for image:" + imageData + " bmp:" + currentJobBmp);

				if (File.Exists(currentJobBmp))
				{
					File.Delete(currentJobBmp);
				}
			}
		}

		/// <summary>
		/// Removes the file if it exists
		/// </summary>
		/// <param name="absoluteFilepath"></param>
		private static void RemoveFile(string absoluteFilepath)
		{
			// Deletes a file if it is present. Any failure is rethrown wrapped with the path, so
			// callers can see which output could not be replaced.
			try
			{
				if (File.Exists(absoluteFilepath))
				{
					File.Delete(absoluteFilepath);
				}
			}
			catch (Exception e)
			{
				throw new Exception("Unable to replace target file:" + absoluteFilepath, e);
			}
		}

		/// <summary>
		/// Validates and maps settings as GenerateCmb does, but reports problems by throwing: a
		/// missing STL throws synchronously, and missing parameter keys throw inside the task.
		/// partInfo is read while logging, so it must not be null. The STL path is passed both to
		/// OutputToSafePath and to DoWithRenamedFilepath, so the job name comes from the model's
		/// file name.
		/// </summary>
		public virtual Task<GenerateSlicesResponse> GenerateSlicesExt(
			string user,
			string stlPath,
			PrinterType printerType,
			GenerateCmbTrayInfo trayInfo,
			GenerateCmbPartInfo partInfo,
			GenerateCmbSupportInfo supportInfo,
			List<StabilizerInfo> stabilizerList,
			List<AnchorPinInfo> anchorPinList,
			double sliceAtZ,
			List<OperationType> operationsToSkip,
			Request<MessageType> request,
			CancellationToken cancellationToken)
		{
			CheckProgramDataStructure();

			Logger.Info(string.Format(CultureInfo.InvariantCulture, "=> GenerateSlice. stlFilePath={0}, printerType={1}, sliceHeight={2}, autoMinWall={3},adaptiveSliceOption={4}, sliceAtZ={5}",
					stlPath,
					printerType,
					trayInfo.sliceHeight,
					!partInfo.disableAutoMinWall,
					trayInfo.adaptiveSliceOption, sliceAtZ));

			// Log Stabilizer Input Row: 
			LogStabilizers(stabilizerList);
			LogAnchorPinInfo(anchorPinList);

			// Check if STL file exists
			if (!File.Exists(stlPath)) { throw new FileNotFoundException("Specified STL file not found", stlPath); }

			return Task.Run(() =>
			{
				var printerMetadata = GetPrinterMetadata(printerType);

				PropertiesTree fullSelection = ValidateAndMapParameters(printerType,
					trayInfo,
					partInfo,
					supportInfo,
					null,
					stabilizerList,
					anchorPinList);

				var missingKeys = new HashSet<string>(printerMetadata.VarKeys);

				missingKeys.ExceptWith(fullSelection.Keys());

				if (missingKeys.Count > 0)
				{
					throw new Exception("Missing following parameters:" + string.Join(",", missingKeys));
				}

				// Run GenerateSlicesTask on a separate task so we don't block
				return OutputToSafePath(stlPath, safeOutputFile => DoWithRenamedFilepath(stlPath,
					GenerateSlicesAction(request, user, safeOutputFile, printerMetadata, fullSelection, operationsToSkip)));

			}, cancellationToken);
		}

		/// <summary>
		/// Returns a callback that runs GenerateSlicesTask for the STL path it receives, with every
		/// other input fixed, and returns the result obtained through Await.
		/// </summary>
		private Func<string, GenerateSlicesResponse> GenerateSlicesAction(Request<MessageType> request,
			string user, string safeOutputFile, ParametersMetadata printerMetadata, PropertiesTree fullyExpandedSelection, List<OperationType> operationsToSkip)
		{
			return (stlFilePath) => {
				// Run GenerateSlicesTask on a separate task so we don't block
				return GenerateSlicesTask(request, user, safeOutputFile, stlFilePath, printerMetadata, fullyExpandedSelection, operationsToSkip).Await();
			};
		}

		/// <summary>
		/// Derives the directory and job name from the output path as GenerateCmbTask does, and
		/// clears the old .sgm.gz, .json and .prm files. It then saves the PRM and starts native
		/// slicing with the operation list from GetApiOperationsToDo and the output file's full
		/// path.
		/// </summary>
		private Task<GenerateSlicesResponse> GenerateSlicesTask(Request<MessageType> request,
			string user, string safeOutputFile, string stlFilePath, ParametersMetadata printerMetadata, PropertiesTree fullyExpandedSelection,  List<OperationType> operationsToSkip)
		{
			var stlFile = new FileInfo(stlFilePath);
			var directory = stlFile.DirectoryName;
			if (string.IsNullOrEmpty(directory) || !Path.IsPathRooted(directory))
			{
				throw new Exception("Model file directory is underspecified");
			}

			var cmbAbsoluteFile = new FileInfo(Path.GetFullPath(Path.IsPathRooted(safeOutputFile) ? safeOutputFile : Path.Combine(directory, Path.GetFileName(safeOutputFile))));
			directory = Path.GetFullPath(cmbAbsoluteFile.DirectoryName); // reset the directory to the directory in the cmb output file (which might be another directory than stl directory!)
			var jobName = Peldenor.Parameters.Parameters.CmbFileUtils.ToJobName(cmbAbsoluteFile.Name);
			var sgmPath = Path.Combine(directory, jobName + ".sgm.gz");
			var jsonPath = Path.Combine(directory, jobName + ".json");

			// Place Prm file next to the output file
			var cmbPrmAbsoluteFilepath = Path.Combine(directory, jobName + ".prm");

			RemoveFile(sgmPath);
			RemoveFile(jsonPath);
			RemoveFile(cmbPrmAbsoluteFilepath);

			// the CMB is not directly based on this info, the PRM is being used!
			var isDorado = printerMetadata.IsDorado;

			// Store PRM file as specified by inputs
			fullyExpandedSelection.Save(cmbPrmAbsoluteFilepath);

			return Api.GenerateSlices(
				user,
				cmbPrmAbsoluteFilepath,
				GetApiOperationsToDo(operationsToSkip),
				cmbAbsoluteFile.FullName,
				directory,
				jobName,
				notify: ((message) => OperationMessage(this, new FdmBuildServiceMessageArgs(message, request))),
				progress: (message) => OperationProgress(this, new FdmBuildServiceEventArgs(message, request)),
				progressReportInterval: 10
				);
		}

		/// <summary>
		/// Maps tray, part and support settings, without fixture, stabilizer or anchor data, and
		/// asks the API for a purge part representation of the given height at outputFilePath. An
		/// output path with no name throws before the task starts. Missing parameter keys throw
		/// inside it.
		/// </summary>
		public virtual Task<bool> GeneratePurgePartRepresentation(
			PrinterType printerType,
			GenerateCmbTrayInfo trayInfo,
			GenerateCmbPartInfo partInfo,
			GenerateCmbSupportInfo supportInfo,
			double height,
			string outputFilePath)
		{
			CheckProgramDataStructure();

			Logger.Info(
				string.Format(CultureInfo.InvariantCulture,
													"=> GeneratePurgePartRepresentation. printerType={0}, sliceHeight={1}, partInterior={2}, supportType={3}, partBuildStyle={4}, modelMaterialType={5}, modelMaterialId={6}, supportMaterialType={7}, supportMaterialId={8}, supportGrowthLimit={9}, disableAutoMinWall={10}, buildMode={11}, materialTip={12}, supportTip={13}, doUnifyingContour={14}, firstLayerMaterial={15}, variableWidth={16}, materialAsSupports={17}, materialAsSupportsExtruderIx={18}, basicSparseFill={19}, selfSupportAngle={20}, bodyThickness={21}, rasterAngle={22}, infillDensity={23}, partExtruderIx={24}, doubleHighFillExtruderIx={25}, adaptiveSliceOption={26}, growSupports={27} supportBaseMode ={28}, supportExtruderIx={29}, anchorExtruderIx={30}, ovenTempOffset = {31}, modelTempOffset = {32}, supportTempOffset = {33}",
													printerType,
													trayInfo.sliceHeight,
													partInfo?.partInterior,
													supportInfo?.supportType,
													trayInfo.partBuildStyle,
													trayInfo.modelMaterialType,
													trayInfo.modelMaterialId,
													trayInfo.supportMaterialType,
													trayInfo.supportMaterialId,
													Vector.ToPrintable(trayInfo.supportGrowthLimit),
													partInfo?.disableAutoMinWall,
													trayInfo.buildMode,
													trayInfo.modelTip,
													trayInfo.supportTip,
													partInfo?.doUnifyingContour,
													trayInfo.supportMaterialType,
													partInfo?.variableWidth,
													supportInfo?.modelMaterialForSupports,
													supportInfo?.modelMaterialForSupportsExtruderIndex,
													supportInfo?.basicSparseFillFlag,
													supportInfo?.selfSupportAngle,
													partInfo?.bodyThickness,
													partInfo?.rasterAngle,
													partInfo?.infillDensity,
													partInfo?.extruderIndex,
													partInfo?.doubleHighFillExtruderIndex,
													trayInfo.adaptiveSliceOption,
													supportInfo?.growSupports,
													supportInfo?.supportBaseMode,
													supportInfo?.extruderIndex,
													supportInfo?.anchorsExtruderIndex,
													trayInfo.ovenTempOffset,
													trayInfo.modelTempOffset,
													trayInfo.supportTempOffset));

			if (string.IsNullOrEmpty(outputFilePath) || string.IsNullOrEmpty(Path.GetFileName(outputFilePath)))
			{
				throw new Exception("Specified output file has no name");
			}

			return InsightTask.RunSafe(() =>
			{
				var printerMetadata = GetPrinterMetadata(printerType);

				PropertiesTree fullSelection = ValidateAndMapParameters(printerType,
					trayInfo,
					partInfo,
					supportInfo,
					null,
					null,
					null);

				var missingKeys = new HashSet<string>(printerMetadata.VarKeys);

				missingKeys.ExceptWith(fullSelection.Keys());

				if (missingKeys.Count > 0)
				{
					throw new Exception("Missing following parameters:" + string.Join(",", missingKeys));
				}

				return OutputToSafePath(outputFilePath, safeOutputFile =>
					GeneratePurgePartRepresentationAction(printerMetadata, fullSelection, height, safeOutputFile));
			});
		}

		/// <summary>
		/// Deletes the old output and PRM, writes the PRM beside the output under the job name, and
		/// returns the API's success flag.
		/// </summary>
		private bool GeneratePurgePartRepresentationAction(ParametersMetadata printerMetadata, PropertiesTree fullyExpandedSelection, double height, string safeOutputFile)
		{
			var outputFile = new FileInfo(safeOutputFile);
			var directory = Path.GetFullPath(outputFile.DirectoryName);
			var jobName = Peldenor.Parameters.Parameters.CmbFileUtils.ToJobName(outputFile.Name);

			// Place Prm file next to the output file
			var prmAbsoluteFilepath = Path.Combine(directory, jobName + ".prm");

			RemoveFile(safeOutputFile);
			RemoveFile(prmAbsoluteFilepath);

			// Store PRM file as specified by inputs
			fullyExpandedSelection.Save(prmAbsoluteFilepath);

			return Api.GeneratePurgePartRepresentation(prmAbsoluteFilepath, height, outputFile.FullName);
		}

		/// <summary>
		/// Builds the orientation selection from the given materials and styles, then asks the API
		/// for candidate rotations. It passes the selection's self-support angle and the build
		/// envelope for the two materials at the selection's slice height. SliceHeight().Value
		/// requires the selection to hold a slice height.
		/// </summary>
		public Task<List<Rotation>> AutoOrientStl(
			AutoOrientType type,
			string stlFilePath,
			PrinterType printerType,
			double? sliceHeight,
			string partInterior,
			string supportType,
			string modelMaterialType,
			string supportMaterialType,
			string partBuildStyle,
			string buildMode,
			string modelMaterialTip,
			string supportMaterialTip,
			Request<MessageType> request = null)
		{
			var stlFile = new FileInfo(stlFilePath);
			var printerMetadata = GetPrinterMetadata(printerType);
			var selection = createStlOrientSelection(printerMetadata, sliceHeight, partInterior, supportType, modelMaterialType, supportMaterialType, partBuildStyle);

			return Api.ListCandidateOrientations(
				type,
				stlFile.FullName,
				selection.SelfSupportAngle(),
				printerMetadata.GetBuildEnvelope(modelMaterialType, supportMaterialType, selection.SliceHeight().Value),
				true,
				(message) => OperationMessage(this, new FdmBuildServiceMessageArgs(message, request)),
				(message) => OperationProgress(this, new FdmBuildServiceEventArgs(message, request)),
				1);
		}

		/// <summary>
		/// Converts parallel native arrays into contour objects. Contour i has contourCounts[i]
		/// points, stored as rows of contourPts[i] with X in column 0 and Y in column 1. For
		/// example, numContour 1, counts [2] and rows (0, 0), (3, 4) give one contour with those
		/// two points. Only the first numContour entries are read.
		/// </summary>
		private static Telnedex.Model.ContourData ContourDataToProtobuf(int numContour, int[] contourCounts, float[][,] contourPts)
		{

			Telnedex.Model.ContourData contourData = new Telnedex.Model.ContourData();

			for (int i = 0; i < numContour; ++i)
			{
				Telnedex.Model.Contour contour = new Telnedex.Model.Contour();

				for (int j = 0; j < contourCounts[i]; ++j)
				{
					Telnedex.Model.Vector point = new Telnedex.Model.Vector { x = contourPts[i][j, 0], y = contourPts[i][j, 1] };

					contour.points.Add(point);
				}

				contourData.contours.Add(contour);
			}

			return contourData;
		}

		/// <summary>
		/// Map the additional extruders, then reconcile with materials on the printer for both the main and additional extruders.
		/// </summary>
		/// <param name="printerType"></param>
		/// <param name="extruders"></param>
		private void ReconcileExtruders(PrinterType printerType, List<ExtruderInfo> extruders)
		{
			// The printer's material definitions are matched by id, and the first definition with
			// that id wins.
			var materialDefinitions = GetPrinterMetadata(printerType).Gender.materials;

			foreach (var xtrdr in extruders)
			{
				var mat = materialDefinitions.Find(def => def.id == xtrdr.material.id);

				// A match is used only when it has both a type and a color. Otherwise, as with no
				// match, both fields become "not specified". The list is changed in place, so
				// callers see the updated extruders.
				if (mat != null && mat.materialType != null && mat.color != null)
				{
					xtrdr.material.materialType = mat.materialType;
                    xtrdr.material.color = mat.color;
					
				}
				else
				{
                    xtrdr.material.materialType = "not specified";
                    xtrdr.material.color = "not specified";

                }
			}
		}

		/// <summary>
		/// Runs the native cancel on the thread pool and returns its result.
		/// </summary>
		public Task<bool> CancelCurrentJob()
		{
			return Task.Run(() =>
			{
				return Api.CancelCurrentJob();
			});
		}

		/// <summary>
		/// Called once through _updatePassword. Later reads through GetUpdatePassword return the
		/// cached value.
		/// </summary>
		private string UpdatePassword()
		{
			string currentUpdatePassword = Api.UpdatePassword();

			return currentUpdatePassword;
		}

		public string GetUpdatePassword()
		{
			return _updatePassword.Value;
		}

		/// <summary>
		/// The native query returns its results through out parameters. It runs on the thread pool,
		/// and both results are packed into a tuple: the printer's time and whether its time zone
		/// is local.
		/// </summary>
		public Task<Tuple<DateTime, bool>> GetPrinterTime(IPAddress ip, PrinterType printerType)
		{
			return Task.Run(() =>
			{
				DateTime printerTime;
				bool timeZoneIsLocal;

				PrinterApi.GetPrinterTime(ip, printerType, out printerTime, out timeZoneIsLocal);

				return new Tuple<DateTime, bool>(printerTime, timeZoneIsLocal);
			});
		}

		public Task SetPrinterTime(IPAddress ip, PrinterType printerType, DateTime time, String messageTimeZone)
		{
			return Task.Run(() =>
			{
				// Forwards to the lazily created PrinterApi on the thread pool, so the first call
				// may also load the gender metadata.
				PrinterApi.SetPrinterTime(ip, printerType, time, messageTimeZone);
			});
		}
	}
}
