/*
 * Opens a cmb file through native code and exposes its header data as typed properties. The
 * constructor creates the native info object and decodes the response it returns. It then builds
 * one Lazy per field; each calls a native getter with the captured handle only on first .Value and
 * caches the result. _errCode is set once by the create call and gates PackString, BoundingBox and
 * every contour property, which return empty, null or zero instead of reading native data.
 * Contours come from one native call, unpacked into per-contour point arrays and combined with the
 * bounding box.
 */
#define TRACE
using Telnedex;
using Telnedex.Cmb;
using Telnedex.Enumerations;
using Telnedex.Exceptions;
using Telnedex.Model;
using Telnedex.Structs;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace PeldenorAPI.Interop
{
	/// <summary>
	/// The native handle lives in _resource from NativeResource; the constructor pairs
	/// createCmbInfo with deleteCmbInfo, which it passes to the base.
	/// </summary>
	public sealed class CmbInfo : NativeResource, ICmbInfo
	{
		/// <summary>
		/// Status code from createCmbInfo. Only 0 counts as valid, StatusFromError names -1, -101
		/// and -102, and PackString and BoundingBox give up on any value at or below -100.
		/// </summary>
		private readonly int _errCode;
		/// <summary>
		/// First entry of the response's diagnostic list, or null when the list is empty; any
		/// further entries are not kept.
		/// </summary>
		private readonly DiagnosticInfo _diagnosticInfo;
		private readonly string _fileName;
		private readonly Lazy<bool> _isTClass;
		private readonly Lazy<bool> _isPClass;
		private readonly Lazy<bool> _isSClass;
		private readonly Lazy<bool> _isMClass;
		private readonly Lazy<bool> _isDClass;
		private readonly Lazy<bool> _usesMMCEstimator;
		private readonly Lazy<bool> _usesSPMCEstimator;
		private readonly Lazy<string> _packString;
		private readonly Lazy<string> _comment;
		private readonly Lazy<string> _machineType;
		private readonly Lazy<string> _partMaterial;
		private readonly Lazy<string> _partTip;
		private readonly Lazy<string> _partTipLabel;
		private readonly Lazy<string> _supportMaterial;
		private readonly Lazy<string> _supportTip;
		private readonly Lazy<string> _supportTipLabel;
		private readonly Lazy<string> _color;
		private readonly Lazy<string> _buildVersion;
		private readonly Lazy<string> _buildMode;
		private readonly Lazy<string> _partBuildStyle;
		private readonly Lazy<string> _guid;
		private readonly Lazy<string> _userName;
		private readonly Lazy<string> _ctrlrVersion;
		private readonly Lazy<string> _mdlrSerialNum;
		private readonly Lazy<double> _sliceHeight;
		private readonly Lazy<int> _majorVersion;
		private readonly Lazy<int> _minorVersion;
		private readonly Lazy<int> _confidential;
		private readonly Lazy<int> _cmbLock;
		private readonly Lazy<int> _hasVarWidth;
		private readonly Lazy<double> _timeEstimate;
		private readonly Lazy<double> _partVolume;
		private readonly Lazy<double> _supportVolume;
		private readonly Lazy<double> _xShrink;
		private readonly Lazy<double> _yShrink;
		private readonly Lazy<double> _zShrink;
		private readonly Lazy<double> _xShift;
		private readonly Lazy<double> _yShift;
		private readonly Lazy<double> _zShift;
		private readonly Lazy<int> _towerType;
		private readonly Lazy<int> _numLayers;
		private readonly Lazy<SlicerType> _slicerType;
		private readonly Lazy<BoundingBox> _boundingBox;
		private readonly Lazy<CmbContours> _contours;
		private readonly Lazy<float> _ovenTempOffset;
		private readonly Lazy<int> _topMaterialChangeLayer;
		private readonly Lazy<float> _timeEstExtrusion;
		private readonly Lazy<float> _timeEstGlueless;
		private readonly Lazy<float> _timeEstSwap;
		private readonly Lazy<int> _userDefinedInt1;
		private readonly Lazy<int> _userDefinedInt2;
		private readonly Lazy<int> _userDefinedInt3;
		private readonly Lazy<float> _userDefinedFloat1;
		private readonly Lazy<float> _userDefinedFloat2;
		private readonly Lazy<float> _userDefinedFloat3;
		private Lazy<string> _userDefinedString1;
		private Lazy<string> _userDefinedString2;
		private Lazy<string> _userDefinedString3;
		private readonly Lazy<float> _cadBodyVolume;
		private readonly Lazy<float> _nonCADBodyVolume;
		private readonly Lazy<FloatArray> _sliceHeights;
		private Lazy<List<ExtruderInfo>> _extruders;
		private readonly Lazy<FloatArray> _extruderVolumes;

		/// <summary>
		/// Shape of the native array getters: they report an element count and a pointer to that
		/// many floats, which FloatArrayField copies from.
		/// </summary>
		private delegate void getFloatArray(IntPtr info, out int length, out IntPtr pData);

		public CmbInfo(string cmbPath)
			: base(PeldenorInterop.deleteCmbInfo)
		{
			_fileName = cmbPath;

			IntPtr bytes = IntPtr.Zero;
			int bytesSize = 0;
			// The handle is stored before the response buffer is checked; the same call also hands
			// back a serialized response in bytes and bytesSize.
			_resource = PeldenorInterop.createCmbInfo(cmbPath, out _errCode, out bytes, out bytesSize);
			// A missing or empty response buffer is treated as failure whatever _errCode says;
			// FreeCoTaskMem does nothing when bytes is IntPtr.Zero.
			if (bytes == IntPtr.Zero || bytesSize <= 0)
			{
				Marshal.FreeCoTaskMem(bytes);
				throw new OperationException(OperationException.GENERIC, "getCmbInfo Operation failed.");
			}

			// ProtoDeserialize decodes the bytesSize bytes at bytes into a GetCmbInfoResponse.
			var response = PeldenorInterop.ProtoDeserialize<GetCmbInfoResponse>(bytes, bytesSize);

			_diagnosticInfo = response.diagnostic_info.Count > 0 ? response.diagnostic_info[0] : null;

			// No native getter runs here: each helper only captures _resource and the getter, and
			// the getter runs on the first .Value of that field.
			_isTClass = BoolField(_resource, PeldenorInterop.isTClass);
			_isPClass = BoolField(_resource, PeldenorInterop.isPClass);
			_isSClass = BoolField(_resource, PeldenorInterop.isSClass);
			_isMClass = BoolField(_resource, PeldenorInterop.isMClass);
			_isDClass = BoolField(_resource, PeldenorInterop.isDClass);
			_usesMMCEstimator = BoolField(_resource, PeldenorInterop.usesMMCEstimator);
			_usesSPMCEstimator = BoolField(_resource, PeldenorInterop.usesSPMCEstimator);

			// packString comes back as a BSTR rather than through a caller-supplied buffer, so it
			// goes through BStringField, which frees the native string after copying it.
			_packString = BStringField(_resource, PeldenorInterop.packString);
			// Only the comment gets CommentLen as its buffer capacity; every other fixed string
			// field in this constructor gets CmbInfoLen.
			_comment = StringField(_resource, ApiSizes.CommentLen, PeldenorInterop.comment);
			_machineType = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.machineType);
			_partMaterial = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.partMaterial);
			_partTip = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.partTip);
			_partTipLabel = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.partTipLabel);
			_supportMaterial = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.supportMaterial);
			_supportTip = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.supportTip);
			_supportTipLabel = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.supportTipLabel);
			_color = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.color);
			_buildVersion = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.buildVersion);
			_buildMode = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.buildMode);
			_partBuildStyle = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.partBuildStyle);
			_guid = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.guid);
			_userName = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.userName);
			_ctrlrVersion = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.ctrlrVersion);
			_mdlrSerialNum = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.mdlrSerialNum);

			_sliceHeight = DoubleField(_resource, PeldenorInterop.sliceHeight);
			_majorVersion = IntField(_resource, PeldenorInterop.majorVersion);
			_minorVersion = IntField(_resource, PeldenorInterop.minorVersion);
			_confidential = IntField(_resource, PeldenorInterop.confidential);
			_cmbLock = IntField(_resource, PeldenorInterop.cmbLock);
			_hasVarWidth = IntField(_resource, PeldenorInterop.hasVarWidth);
			_timeEstimate = DoubleField(_resource, PeldenorInterop.timeEstimate);
			_partVolume = DoubleField(_resource, PeldenorInterop.partVolume);
			_supportVolume = DoubleField(_resource, PeldenorInterop.supportVolume);
			_xShrink = DoubleField(_resource, PeldenorInterop.xShrink);
			_yShrink = DoubleField(_resource, PeldenorInterop.yShrink);
			_zShrink = DoubleField(_resource, PeldenorInterop.zShrink);
			_xShift = DoubleField(_resource, PeldenorInterop.xShift);
			_yShift = DoubleField(_resource, PeldenorInterop.yShift);
			_zShift = DoubleField(_resource, PeldenorInterop.zShift);

			_towerType = IntField(_resource, PeldenorInterop.towerType);
			_numLayers = IntField(_resource, PeldenorInterop.numLayers);
			_slicerType = SlicerField(_resource, PeldenorInterop.slicerType);

			_boundingBox = BoundingBoxField(_resource, PeldenorInterop.boundingBox);
			_sliceHeights = FloatArrayField(_resource, PeldenorInterop.sliceHeights);
			_extruders = ExtrudersField(_resource);
			_extruderVolumes = FloatArrayField(_resource, PeldenorInterop.extruderVolumes);

			_topMaterialChangeLayer = IntField(_resource, PeldenorInterop.topMaterialChangeLayer);
			_ovenTempOffset = FloatField(_resource, PeldenorInterop.ovenTempOffset);
			_timeEstExtrusion = FloatField(_resource, PeldenorInterop.timeEstExtrusion);
			_timeEstGlueless = FloatField(_resource, PeldenorInterop.timeEstGlueless);
			_timeEstSwap = FloatField(_resource, PeldenorInterop.timeEstSwap);
			_userDefinedFloat1 = FloatField(_resource, PeldenorInterop.userDefinedFloat1);
			_userDefinedFloat2 = FloatField(_resource, PeldenorInterop.userDefinedFloat2);
			_userDefinedFloat3 = FloatField(_resource, PeldenorInterop.userDefinedFloat3);
			_userDefinedInt1 = IntField(_resource, PeldenorInterop.userDefinedInt1);
			_userDefinedInt2 = IntField(_resource, PeldenorInterop.userDefinedInt2);
			_userDefinedInt3 = IntField(_resource, PeldenorInterop.userDefinedInt3);
			_userDefinedString1 = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.userDefinedString1);
			_userDefinedString2 = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.userDefinedString2);
			_userDefinedString3 = StringField(_resource, ApiSizes.CmbInfoLen, PeldenorInterop.userDefinedString3);

			// These share the Lazy instances of UserDefinedFloat1 and UserDefinedFloat2, so each
			// pair makes one native read and always returns the same value.
			_cadBodyVolume = _userDefinedFloat1;
			_nonCADBodyVolume = _userDefinedFloat2;

			// A lambda is used because readContours is an instance method that also forces
			// _boundingBox, so reading contours always reads the bounding box too.
			_contours = new Lazy<CmbContours>(() => readContours(_resource));
		}

		#region ICmbInfo

		public string FileName
		{
			get
			{
				return _fileName;
			}
		}

		public CmbInfoStatus InfoStatus
		{
			get
			{
				return StatusFromError(_errCode);
			}
		}

		/// <summary>
		/// -101, -102 and -1 have their own statuses; every other code, including other nonzero
		/// ones, maps to Success, while IsValid is true only for 0.
		/// </summary>
		private static CmbInfoStatus StatusFromError(int errCode)
		{
			switch (errCode)
			{
				case -101: return CmbInfoStatus.RequiresConversion;
				case -102: return CmbInfoStatus.RequiresExtendedConversion;
				case -1: return CmbInfoStatus.Error;
				default: return CmbInfoStatus.Success;
			}
		}

		public bool IsValid
		{
			get
			{
				return _errCode == 0;
			}
		}

		public int ErrCode
		{
			get
			{
				return _errCode;
			}
		}

		public DiagnosticInfo DiagnosticInfo
		{
			get
			{
				return _diagnosticInfo;
			}
		}

		public PrinterType MachineType
		{
			get
			{
				// Parsed from the cached machine type string on each read; only the string is
				// cached, not the parsed PrinterType.
				return Telnedex.PrinterTypeExtensions.Parse(_machineType.Value);
			}
		}

		public string PackString
		{
			get
			{
				if (_errCode <= -100) // no packstring for error file or conversion-needed file
				{
					return string.Empty;
				}

				return _packString.Value;
			}
		}

		public string Comment
		{
			get
			{
				return _comment.Value;
			}
		}

		public string PartMaterial
		{
			get
			{
				return _partMaterial.Value;
			}
		}

		public string PartTip
		{
			get
			{
				return _partTip.Value;
			}
		}

		public string SupportMaterial
		{
			get
			{
				return _supportMaterial.Value;
			}
		}

		public string SupportTip
		{
			get
			{
				return _supportTip.Value;
			}
		}

		public string BuildVersion
		{
			get
			{
				return _buildVersion.Value;
			}
		}

		public string BuildMode
		{
			get
			{
				return _buildMode.Value.Translate();
			}
		}

		public double SliceHeight
		{
			get
			{
				return _sliceHeight.Value;
			}
		}

		public string AdaptiveSliceOption
		{
			get
			{
				// Only Adaptive and BuildTray have an option string; any other slicer type throws
				// InteropException naming the type and the file.
				switch (_slicerType.Value)
				{
					case SlicerType.Adaptive:
						return AdaptiveSliceOptions.Adaptive.Value();
					case SlicerType.BuildTray:
						return AdaptiveSliceOptions.BuildTray.Value();
					default:
						throw new InteropException("Invalid adaptive slice option " + _slicerType.Value + " for " + _fileName);
				}
			}
		}

		public int MajorVersion
		{
			get
			{
				return _majorVersion.Value;
			}
		}

		public int MinorVersion
		{
			get
			{
				return _minorVersion.Value;
			}
		}

		public double TimeEstimate
		{
			get
			{
				return _timeEstimate.Value;
			}
		}

		public double PartVolume
		{
			get
			{
				return _partVolume.Value;
			}
		}

		public double SupportVolume
		{
			get
			{
				return _supportVolume.Value;
			}
		}

		public BoundingBox BoundingBox
		{
			get
			{
				// Codes at or below -100, such as -101 or -102, return null without a native read;
				// -1 and other codes above -100 still read the box.
				if (_errCode <= -100)
				{
					return null;
				}

				return _boundingBox.Value;
			}
		}

		public int NumLayers
		{
			get
			{
				return _numLayers.Value;
			}
		}

		public string PartBuildStyle
		{
			get
			{
				return _partBuildStyle.Value.Map();
			}
		}

		public string Guid
		{
			get
			{
				return _guid.Value;
			}
		}

		public string PartTipLabel
		{
			get
			{
				return _partTipLabel.Value;
			}
		}

		public string SupportTipLabel
		{
			get
			{
				return _supportTipLabel.Value;
			}
		}

		public int Confidential
		{
			get
			{
				return _confidential.Value;
			}
		}

		public string Color
		{
			get
			{
				return _color.Value;
			}
		}

		public double XShrink
		{
			get
			{
				return _xShrink.Value;
			}
		}

		public double YShrink
		{
			get
			{
				return _yShrink.Value;
			}
		}

		public double ZShrink
		{
			get
			{
				return _zShrink.Value;
			}
		}

		public double XShift
		{
			get
			{
				return _xShift.Value;
			}
		}

		public double YShift
		{
			get
			{
				return _yShift.Value;
			}
		}

		public double ZShift
		{
			get
			{
				return _zShift.Value;
			}
		}

		public int NumContour
		{
			get
			{
				// Contour data is only read when _errCode is 0; otherwise these properties return
				// 0 or null and readContours never runs.
				if (_errCode == 0)
				{
					return _contours.Value.ContourCounts.Length;
				}
				return 0;
			}
		}

		public int NumPts
		{
			get
			{
				if (_errCode == 0)
				{
					return _contours.Value.ContourPts.Length;
				}
				return 0;
			}
		}

		public int TowerType
		{
			get
			{
				return _towerType.Value;
			}
		}

		public CmbContours Contours
		{
			get
			{
				if (_errCode != 0)
				{
					return null;
				}
				return _contours.Value;
			}
		}

		public double[,] FootprintBbox
		{
			get
			{
				if (_errCode == 0)
				{
					return _contours.Value.FootprintBbox;
				}
				return null;
			}
		}

		public int[] ContourCounts
		{
			get
			{
				if (_errCode == 0)
				{
					return _contours.Value.ContourCounts;
				}
				return null;
			}
		}

		public float[][,] ContourPts
		{
			get
			{
				if (_errCode == 0)
				{
					return _contours.Value.ContourPts;
				}
				return null;
			}
		}

		public bool CmbLock
		{
			get
			{
				// Any positive native value counts as locked; zero and negative values read as
				// unlocked.
				return _cmbLock.Value > 0;
			}
		}

		public bool HasVarWidth
		{
			get
			{
				bool hasVarWidth = _hasVarWidth.Value > 0;
				// A file whose major and minor versions exactly equal CmbVersion.MinVWRFVersion
				// reports true even when the native flag is not positive; any other version needs
				// a positive flag. Reading this also forces both version Lazies.
				if (MajorVersion == CmbVersion.MinVWRFVersion.Major && MinorVersion == CmbVersion.MinVWRFVersion.Minor && !hasVarWidth)
				{
					return true;
				}
				return hasVarWidth;
			}
		}

		public string UserName
		{
			get
			{
				return _userName.Value;
			}
		}

		public string ControllerVersion
		{
			get
			{
				return _ctrlrVersion.Value;
			}
		}

		public string ModelerSerialNumber
		{
			get
			{
				return _mdlrSerialNum.Value;
			}
		}

		public bool IsTClass
		{
			get
			{
				return _isTClass.Value;
			}
		}

		public bool IsDClass
		{
			get
			{
				return _isDClass.Value;
			}
		}

		public bool IsMClass
		{
			get
			{
				return _isMClass.Value;
			}
		}

		public bool IsSClass
		{
			get
			{
				return _isSClass.Value;
			}
		}

		public bool IsPClass
		{
			get
			{
				return _isPClass.Value;
			}
		}

		public bool UsesMMCEstimator
		{
			get
			{
				return _usesMMCEstimator.Value;
			}
		}

		public bool UsesSPMCEstimator
		{
			get
			{
				return _usesSPMCEstimator.Value;
			}
		}

		public FloatArray SliceHeights
		{
			get
			{
				return _sliceHeights.Value;
			}
		}

		public List<ExtruderInfo> Extruders
		{
			get
			{
				return _extruders.Value;
			}
		}

		public FloatArray ExtruderVolumes
		{
			get
			{
				return _extruderVolumes.Value;
			}
		}

		public float OvenTempOffset
		{
			get
			{
				return _ovenTempOffset.Value;
			}
		}

		public float TimeEstExtrusion
		{
			get
			{
				return _timeEstExtrusion.Value;
			}
		}

		public float TimeEstGlueless
		{
			get
			{
				return _timeEstGlueless.Value;
			}
		}

		public float TimeEstSwap
		{
			get
			{
				return _timeEstSwap.Value;
			}
		}

		public float UserDefinedFloat1
		{
			get
			{
				return _userDefinedFloat1.Value;
			}
		}

		public float UserDefinedFloat2
		{
			get
			{
				return _userDefinedFloat2.Value;
			}
		}

		public float UserDefinedFloat3
		{
			get
			{
				return _userDefinedFloat3.Value;
			}
		}

		public int TopMaterialChangeLayer
		{
			get
			{
				return _topMaterialChangeLayer.Value;
			}
		}

		public int UserDefinedInt1
		{
			get
			{
				return _userDefinedInt1.Value;
			}
		}

		public int UserDefinedInt2
		{
			get
			{
				return _userDefinedInt2.Value;
			}
		}

		public int UserDefinedInt3
		{
			get
			{
				return _userDefinedInt3.Value;
			}
		}

		public string UserDefinedString1
		{
			get
			{
				return _userDefinedString1.Value;
			}
		}

		public string UserDefinedString2
		{
			get
			{
				return _userDefinedString2.Value;
			}
		}

		public string UserDefinedString3
		{
			get
			{
				return _userDefinedString3.Value;
			}
		}

		public float cadBodyVolume
		{
			get
			{
				return _cadBodyVolume.Value;
			}
		}

		public float nonCADBodyVolume
		{
			get
			{
				return _nonCADBodyVolume.Value;
			}
		}
		#endregion ICmbInfo

		/// <summary>
		/// The native getter returns a BSTR that this side then releases: it is copied into a
		/// managed string and freed with FreeBSTR, once, on first access.
		/// </summary>
		private static Lazy<string> BStringField(IntPtr cmbInfo, Func<IntPtr, IntPtr> reader)
		{
			return new Lazy<string>(delegate
			 {
				 IntPtr bstr = reader(cmbInfo);
				 string str = Marshal.PtrToStringBSTR(bstr);
				 Marshal.FreeBSTR(bstr);
				 return str;
			 });
		}

		/// <summary>
		/// The builder is created with capacity len and handed to the native reader to fill;
		/// whatever text it holds afterwards becomes the cached value.
		/// </summary>
		private static Lazy<string> StringField(IntPtr cmbInfo, int len, Action<IntPtr, StringBuilder> reader)
		{
			return new Lazy<string>(delegate
			{
				StringBuilder builder = new StringBuilder(len);
				reader(cmbInfo, builder);
				return builder.ToString();
			});
		}

		/// <summary>
		/// DoubleField, FloatField, BoolField, IntField and SlicerField differ only in result type:
		/// each defers one native getter call with the captured handle until first .Value.
		/// </summary>
		private static Lazy<double> DoubleField(IntPtr cmbInfo, Func<IntPtr, double> reader)
		{
			return new Lazy<double>(delegate
			{
				return reader(cmbInfo);
			});
		}

		private static Lazy<float> FloatField(IntPtr cmbInfo, Func<IntPtr, float> reader)
		{
			return new Lazy<float>(delegate
			{
				return reader(cmbInfo);
			});
		}

		private static Lazy<bool> BoolField(IntPtr cmbInfo, Func<IntPtr, bool> reader)
		{
			return new Lazy<bool>(delegate
			{
				return reader(cmbInfo);
			});
		}

		private static Lazy<int> IntField(IntPtr cmbInfo, Func<IntPtr, int> reader)
		{
			return new Lazy<int>(delegate
			{
				return reader(cmbInfo);
			});
		}

		private Lazy<SlicerType> SlicerField(IntPtr cmbInfo, Func<IntPtr, SlicerType> reader)
		{
			return new Lazy<SlicerType>(delegate
			{
				return reader(cmbInfo);
			});
		}

		private Lazy<BoundingBox> BoundingBoxField(IntPtr cmbInfo, Action<IntPtr, double[,]> reader)
		{
			return new Lazy<BoundingBox>(delegate
			{
				// The native reader fills this 2 by 3 array, two rows of three doubles, before it
				// is wrapped in a BoundingBox.
				double[,] bboxarray = new double[2, 3];
				reader(cmbInfo, bboxarray);
				return new BoundingBox(bboxarray);
			});
		}

		private Lazy<List<ExtruderInfo>> ExtrudersField(IntPtr cmbInfo)
		{
			return new Lazy<List<ExtruderInfo>>(delegate
			{
				var extruders = new List<ExtruderInfo>();
				// Extruders are fetched by index from 0 to numExtruders - 1; a count of zero or
				// less gives an empty list.
				int numExtruders = PeldenorInterop.numExtruders(cmbInfo);
				for (int extrIdx = 0; extrIdx < numExtruders; extrIdx++)
				{
					float sliceHeight = 0f;
					int materialId = -1;
					// getExtruderDetails writes the tip name into this builder; the other details
					// come back through the out parameters.
					StringBuilder tipName = new StringBuilder();
					float tempOffset = 0.0f;
					PeldenorInterop.getExtruderDetails(cmbInfo, extrIdx, out sliceHeight, tipName, out materialId, out tempOffset);
					// Only the material id is filled in; any other MaterialDefinition members keep
					// their defaults.
					extruders.Add(new ExtruderInfo
					{
						sliceHeight = sliceHeight,
						material = new MaterialDefinition
						{
							id = materialId,
						},
						tip = tipName.ToString(),
						temperatureOffset = tempOffset,
					});
				}

				return extruders;
			});
		}

		private Lazy<FloatArray> FloatArrayField(IntPtr cmbInfo, getFloatArray reader)
		{
			return new Lazy<FloatArray>(delegate
			 {
				 FloatArray floatArray = new FloatArray();
				 // Starting at -1 means a reader that reports zero or a negative length leaves
				 // elements untouched and returns the FloatArray as created.
				 int length = -1;
				 IntPtr data;
				 reader(cmbInfo, out length, out data);
				 if (length > 0)
				 {
					 // For a length of 3, three floats are copied from data into a temporary array
					 // and then one by one into a new elements array of the same size.
					 float[] nativeData = new float[length];
					 floatArray.elements = new float[length];
					 Marshal.Copy(data, nativeData, 0, length);
					 for (int i = 0; i < length; ++i)
					 {
						 floatArray.elements[i] = nativeData[i];
					 }
				 }

				 return floatArray;
			 });
		}

		/// <summary>
		/// One native call returns the contour count (length), a pointer to that many per-contour
		/// point counts, the total point count (ptsLength) and a pointer to ptsLength interleaved
		/// x,y float pairs.
		/// </summary>
		private CmbContours readContours(IntPtr cmbInfo)
		{
			int length;
			IntPtr countsPtr, ptsPtr;
			int ptsLength;
			PeldenorInterop.contours(cmbInfo, out length, out countsPtr, out ptsLength, out ptsPtr);

			int[] counts = new int[length];
			Marshal.Copy(countsPtr, counts, 0, length);

			float[][,] pts = new float[length][,];
			for (int i = 0; i < length; ++i)
			{
				pts[i] = new float[counts[i], 2];
			}

			// Example: counts {3, 2} and ptsLength 5 give 10 floats; contour 0 takes floats 0 to 5
			// as three (x, y) rows, and contour 1 takes floats 6 to 9.
			float[] flatData = new float[ptsLength * 2];
			Marshal.Copy(ptsPtr, flatData, 0, ptsLength * 2);

			// flatIndex advances two floats per point across all contours in order, so the walk
			// relies on the counts adding up to ptsLength.
			int flatIndex = 0;
			for (int i = 0; i < length; ++i)
			{
				for (var j = 0; j < counts[i]; j++)
				{
					pts[i][j, 0] = flatData[flatIndex];
					pts[i][j, 1] = flatData[flatIndex + 1];
					flatIndex += 2;
				}
			}

			// Both native buffers are freed with FreeCoTaskMem once their contents have been
			// copied into managed arrays.
			if (countsPtr != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(countsPtr);
			}
			if (ptsPtr != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(ptsPtr);
			}

			// Forcing _boundingBox here reads the box even though readContours is only reached for
			// _errCode 0.
			return new CmbContours(length, counts, pts, _boundingBox.Value);
		}
	}
}
