/*
 * Holds one printer type as a protobuf message, and JSON export skips the derived members. Each
 * scalar field sits in a nullable backing field, so the ShouldSerialize and Reset methods can tell
 * an unset field from one set to its default, while the getters turn unset into zero, false or an
 * empty string. The full constructor rejects an unknown type, a null envelope or null parameters
 * before storing anything. It then copies the labels from the category and converts the tower kind
 * into purgePartType. Derived properties are recomputed from type, envelope and overrides on each
 * read, and the envelope and purge estimates are handed on to EnvelopeOverrides and purgePartInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

using Newtonsoft.Json;

namespace Telnedex.Model
{
    /// <summary>
    /// Describes one printer type: envelope, parameters, materials, tower kind and capability
    /// flags. Properties marked JsonIgnore are derived and not exported to JSON.
    /// </summary>
    [ProtoContract]
    public class PrinterGender : IExtensible
    {
        /// <summary>
        /// Lets protobuf-net keep fields it does not know through GetExtensionObject, so they can
        /// be written out again.
        /// </summary>
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Null means the field was never set; the public property hides this, and only
        /// ShouldSerializetype and the matching methods below expose it.
        /// </summary>
        private PrinterType? __pbn__type;
        private string __pbn__genderShortString;
        private string __pbn__model;
        private string __pbn__typeLabel;
        private PurgePartType? __pbn__purgePartType;
        private int? __pbn__majorCmbVersion;
        private int? __pbn__minorCmbVersion;
        private bool? __pbn__cameraSupported;
        private bool? __pbn__supportsVariableWidthRemnantFill;
        private bool? __pbn__hasDynamicConfigurations;
        private string __pbn__parameterVersion;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Parameterless constructor used when deserializing.
        /// </summary>
        public PrinterGender()
        {
        }

        /// <summary>
        /// Category-derived labels are copied in here, so they are stored values rather than
        /// recomputed from type.
        /// </summary>
        public PrinterGender(PrinterType type, BuildEnvelope envelope, Parameters parameters, CmbTowerType towerType, 
            Telnedex.Structs.CmbVersion version, PurgePartInfo purgePartInfo, bool isCameraSupported, EnvelopeOverrides envelopeOverrides,
            List<MaterialDefinition> materialDefinitions, InsightVariablesDefs variables, bool supportsVWRF, bool supportsDDM, string parameterVersion)
        {
            // Checked first so that an unknown type fails before any field is assigned.
            PrinterCategory category = PrinterCategory.FromPrinterType(type);

            // The labels stored below come from this category, so there is nothing to copy them
            // from when the type is unknown.
            if (category == null)
            {
                throw new ArgumentException("Undefined printer category for type:" + type);
            }

            // Checked because AirGap and SupportGrowthVector dereference envelope without a null
            // check of their own.
            if (envelope == null)
            {
                throw new ArgumentException("Undefined envelope for type:" + type);
            }

            // purgePartInfo, envelopeOverrides and variables are not checked and are stored as
            // given, even when null.
            if (parameters == null)
            {
                throw new ArgumentException("Undefined parameters for type:" + type);
            }

            this.type = type;
            // The labels are copied only here. Assigning type later leaves them as they were,
            // while Category and the type-set flags follow the new type at once.
            this.genderShortString = category.GenderShortString;
            this.model = category.Model;
            this.typeLabel = category.TypeLabel;
            this.envelope = envelope;
            this.printerTypeParameters = parameters;
            // Only Major and Minor of version are kept; ModelerCmbVersion builds a new CmbVersion
            // from these two numbers.
            this.majorCmbVersion = version.Major;
            this.minorCmbVersion = version.Minor;
            this.purgePartInfo = purgePartInfo;
            this.cameraSupported = isCameraSupported;
            this.overrides = envelopeOverrides;
            // materials is get-only and starts empty, so the definitions are appended to it; a
            // null list throws ArgumentNullException here.
            this.materials.AddRange(materialDefinitions);
            this.supportsVariableWidthRemnantFill = supportsVWRF;
            this.vars = variables;
            this.hasDynamicConfigurations = supportsDDM;
            this.parameterVersion = parameterVersion;
            // Maps the CMB tower kind onto the serialized enum; any unlisted value throws, as
            // TowerType's setter does.
            switch (towerType)
            {
                case CmbTowerType.None:
                    this.purgePartType = PurgePartType.None;
                    break;
                case CmbTowerType.Purge:
                    this.purgePartType = PurgePartType.Purge;
                    break;
                // Sacrificial is stored as SacTower, and TowerType's getter turns it back into
                // Sacrificial.
                case CmbTowerType.Sacrificial:
                    this.purgePartType = PurgePartType.SacTower;
                    break;
                default:
                    throw new ArgumentException("Unknown tower type:"  + towerType);
            }
        }

        /// <summary>
        /// Unset reads as the enum's zero value, even though DefaultValue names bst1230.
        /// </summary>
        [ProtoMember(1), DefaultValue(PrinterType.bst1230)]
        public PrinterType type
        {
            get { return __pbn__type.GetValueOrDefault(); }
            set { __pbn__type = value; }
        }
        /// <summary>
        /// True once type has been assigned, even if it was assigned the enum's zero value, so that
        /// value is still written.
        /// </summary>
        public bool ShouldSerializetype() { return __pbn__type.HasValue; }
        public void Resettype() { __pbn__type = null; }

        [JsonIgnore]
        public PrinterCategory Category
        {
            get
            {
                // Looked up again on every read, so it follows changes to type; it is null for a
                // type that PrinterCategory does not know.
                return PrinterCategory.FromPrinterType(type);
            }
        }

        [JsonIgnore]
        // should not return the PrinterCategory because the category might be null
        public bool Valid
        {
            get
            {
                // This is the same test the full constructor makes, but an object made by the
                // parameterless constructor or by deserializing is never checked, so it can be
                // invalid.
                return Category != null;
            }
        }

        public bool HasValidSelections()
        {
            // False when there are no parameters; otherwise every branch, at any depth, must name
            // a default that is one of its nodes and must point only at entries of its category's
            // table.
            return printerTypeParameters != null && printerTypeParameters.HasValidSelections();
        }

        public bool SupportsCategory(ParameterCategory cat)
        {
            // False when there are no parameters, rather than throwing.
            return printerTypeParameters != null && (printerTypeParameters.Keys().Contains(cat));
        }

        /// <summary>
        /// Can be missing after deserializing; AirGap and SupportGrowthVector then throw
        /// NullReferenceException.
        /// </summary>
        [ProtoMember(5)]
        public BuildEnvelope envelope { get; set; }

        /// <summary>
        /// Unset reads as empty, yet an empty string that was assigned on purpose is still written,
        /// because ShouldSerialize tests for null and not for empty.
        /// </summary>
        [ProtoMember(6), DefaultValue("")]
        public string genderShortString
        {
            get { return __pbn__genderShortString ?? ""; }
            set { __pbn__genderShortString = value; }
        }
        public bool ShouldSerializegenderShortString() { return __pbn__genderShortString != null; }
        public void ResetgenderShortString() { __pbn__genderShortString = null; }

        [ProtoMember(7), DefaultValue("")]
        public string model
        {
            get { return __pbn__model ?? ""; }
            set { __pbn__model = value; }
        }
        public bool ShouldSerializemodel() { return __pbn__model != null; }
        public void Resetmodel() { __pbn__model = null; }

        [ProtoMember(8), DefaultValue("")]
        public string typeLabel
        {
            get { return __pbn__typeLabel ?? ""; }
            set { __pbn__typeLabel = value; }
        }
        public bool ShouldSerializetypeLabel() { return __pbn__typeLabel != null; }
        public void ResettypeLabel() { __pbn__typeLabel = null; }

        /// <summary>
        /// Returns an envelope adjusted for this material pair and slice height when overrides
        /// apply; the fallback to envelope depends on EnvelopeOverrides.
        /// </summary>
        public BuildEnvelope GetBuildEnvelope(string modelMaterial, string supportMaterial, double sliceHeight)
        {
            return EnvelopeOverrides.GetBuildEnvelopeOverride(envelope, overrides, modelMaterial, supportMaterial, sliceHeight);
        }

        [JsonIgnore]
        public Vector SupportGrowthVector
        {
            get
            {
                // Reads the envelope's margins on each call, so it follows any change to envelope.
                return this.envelope.Margins;
            }
        }

        [JsonIgnore]
        public bool AutoMinWall
        {
            // True only for types in the uPrint or Dimensions type sets.
            get
            {
                return PrinterCategory.UprintsPrinterTypes.Contains(this.type) || PrinterCategory.DimensionsPrinterTypes.Contains(this.type);
            }
        }

        [JsonIgnore]
        public bool IsDorado
        {
            get
            {
                return PrinterCategory.DoradoPrinterTypes.Contains(this.type);
            }
        }

        [JsonIgnore]
        public bool IsMultiExtruder
        {
            get
            {
                return PrinterCategory.MultiextruderPrinterTypes.Contains(this.type);
            }
        }

        [JsonIgnore]
        public bool HasBuildEnvelopeOverrides
        {
            get
            {
                // A null overrides and an empty one are treated the same.
                return (overrides != null && !overrides.IsEmpty());
            }
        }

        [ProtoMember(16), DefaultValue(PurgePartType.None)]
        public PurgePartType purgePartType
        {
            get { return __pbn__purgePartType.GetValueOrDefault(); }
            set { __pbn__purgePartType = value; }
        }
        public bool ShouldSerializepurgePartType() { return __pbn__purgePartType.HasValue; }
        public void ResetpurgePartType() { __pbn__purgePartType = null; }

        [JsonIgnore]
        public CmbTowerType TowerType
        {
            get
            {
                // Any stored number other than the three known values, for example one read from
                // serialized data, makes the getter throw instead of falling back to None.
                switch (purgePartType)
                {
                    case PurgePartType.None:
                        return CmbTowerType.None;
                    case PurgePartType.Purge:
                        return CmbTowerType.Purge;
                    case PurgePartType.SacTower:
                        return CmbTowerType.Sacrificial;
                    default:
                        throw new ArgumentException("Unknown tower type:" + purgePartType);
                }
            }
            set
            {
                // Each assignment sets the backing field, so after this
                // ShouldSerializepurgePartType is true, even for None.
                switch (value)
                {
                    case CmbTowerType.None:
                        purgePartType = PurgePartType.None;
                        break;
                    case CmbTowerType.Purge:
                        purgePartType = PurgePartType.Purge;
                        break;
                    case CmbTowerType.Sacrificial:
                        purgePartType = PurgePartType.SacTower;
                        break;
                    default:
                        throw new ArgumentException("Unknown tower type:"  + value);
                }
            }
        }

        [JsonIgnore]
        public double AirGap
        {
            get
            {
                // The larger gutter wins: gutterX 0.5 and gutterY 0.8 give 0.8.
                return Math.Max(envelope.gutterX, envelope.gutterY);
            }
        }

        /// <summary>
        /// May be null after deserializing; HasValidSelections and SupportsCategory test for null
        /// before using it.
        /// </summary>
        [ProtoMember(17)]
        public Parameters printerTypeParameters { get; set; }

        [ProtoMember(18)]
        public int majorCmbVersion
        {
            // Unset reads as 0, so a gender with no stored version gives CmbVersion 0.0 from
            // ModelerCmbVersion.
            get { return __pbn__majorCmbVersion.GetValueOrDefault(); }
            set { __pbn__majorCmbVersion = value; }
        }
        public bool ShouldSerializemajorCmbVersion() { return __pbn__majorCmbVersion.HasValue; }
        public void ResetmajorCmbVersion() { __pbn__majorCmbVersion = null; }

        [ProtoMember(19)]
        public int minorCmbVersion
        {
            get { return __pbn__minorCmbVersion.GetValueOrDefault(); }
            set { __pbn__minorCmbVersion = value; }
        }
        public bool ShouldSerializeminorCmbVersion() { return __pbn__minorCmbVersion.HasValue; }
        public void ResetminorCmbVersion() { __pbn__minorCmbVersion = null; }

        public override string ToString()
        {
            // Uses the stored typeLabel, so an unset label prints empty parentheses after the
            // type.
            return $"{type} ({typeLabel})";
        }

        [ProtoMember(20)]
        public PurgePartInfo purgePartInfo { get; set; }

        [ProtoMember(21)]
        public bool cameraSupported
        {
            get { return __pbn__cameraSupported.GetValueOrDefault(); }
            set { __pbn__cameraSupported = value; }
        }
        public bool ShouldSerializecameraSupported() { return __pbn__cameraSupported.HasValue; }
        public void ResetcameraSupported() { __pbn__cameraSupported = null; }

        /// <summary>
        /// May be null; GetBuildEnvelope passes it on as it is, and HasBuildEnvelopeOverrides reads
        /// null as no overrides.
        /// </summary>
        [ProtoMember(22)]
        public EnvelopeOverrides overrides { get; set; }

        [ProtoMember(23)]
        public InsightVariablesDefs vars { get; set; }

        [ProtoMember(24)]
        public bool supportsVariableWidthRemnantFill
        {
            get { return __pbn__supportsVariableWidthRemnantFill.GetValueOrDefault(); }
            set { __pbn__supportsVariableWidthRemnantFill = value; }
        }
        public bool ShouldSerializesupportsVariableWidthRemnantFill() { return __pbn__supportsVariableWidthRemnantFill.HasValue; }
        public void ResetsupportsVariableWidthRemnantFill() { __pbn__supportsVariableWidthRemnantFill = null; }

        [ProtoMember(25)]
        public bool hasDynamicConfigurations
        {
            get { return __pbn__hasDynamicConfigurations.GetValueOrDefault(); }
            set { __pbn__hasDynamicConfigurations = value; }
        }
        public bool ShouldSerializehasDynamicConfigurations() { return __pbn__hasDynamicConfigurations.HasValue; }
        public void ResethasDynamicConfigurations() { __pbn__hasDynamicConfigurations = null; }

        /// <summary>
        /// Get-only, so protobuf-net adds the entries it reads to the existing list instead of
        /// replacing the list.
        /// </summary>
        [ProtoMember(26)]
        public List<MaterialDefinition> materials { get; } = new List<MaterialDefinition>();

        [ProtoMember(27), DefaultValue("")]
        public string parameterVersion
        {
            get { return __pbn__parameterVersion ?? ""; }
            set { __pbn__parameterVersion = value; }
        }
        public bool ShouldSerializeparameterVersion() { return __pbn__parameterVersion != null; }
        public void ResetparameterVersion() { __pbn__parameterVersion = null; }

        /// <summary>
        /// Capability depends only on the stored major and minor CMB version numbers.
        /// </summary>
        public bool SupportsCMBImages()
        {
            return this.ModelerCmbVersion().SupportsCMBImages;
        }

        public Structs.CmbVersion ModelerCmbVersion()
        {
            // A new value each call, built from the stored numbers, so changes to majorCmbVersion
            // or minorCmbVersion show at once.
            return new Structs.CmbVersion(majorCmbVersion, minorCmbVersion);
        }

        /// <summary>
        /// Throws when the type has no purge part info; otherwise the result can still be null, for
        /// example when the part height is zero.
        /// </summary>
        public Vector GetPurgePartSizeEstimate(string material, string support, double sliceHeight, double stlHeight)
        {
            // Checked here so that a missing purgePartInfo gives an error naming the model instead
            // of a NullReferenceException.
            if (purgePartInfo == null)
            {
                throw new ArgumentException("Purge part estimates are not supported for gender:" + model);
            }

            return purgePartInfo.GetPurgePartSizeEstimate(material, support, sliceHeight, stlHeight);
        }
    }
}
