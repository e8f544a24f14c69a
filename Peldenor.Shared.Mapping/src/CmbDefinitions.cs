/*
 * Declares the Toolpaths-group parameter definitions at the end of the chain SupportDefinitions,
 * ToolpathDefinitions, CmbDefinitions, and exposes one shared instance through Cmb. Each parameter
 * is a public readonly ParameterDef field typed by its value kind. The protected constructor fills
 * every field with one inherited Create call that passes a key, a conversion, the group, an
 * editability level, an empty string and a display label. Because C# runs base constructors first,
 * building Cmb first creates the inherited Sintering parameters through SupportDefinitions and
 * only then the fields below.
 */
using System;
using Peldenor.Types;
using Peldenor.Types.Parameter;

namespace Peldenor.Shared.Mapping
{
    /// <summary>
    /// Derives from ToolpathDefinitions, so an instance carries the Sintering parameters declared
    /// in SupportDefinitions as well as its own Toolpaths fields, and all of them are reached
    /// through the Cmb instance.
    /// </summary>
    public class CmbDefinitions : ToolpathDefinitions
    {
        /// <summary>
        /// Shared instance; since the constructor is protected, code outside the hierarchy cannot
        /// build another one. Cmb comes from its own constructor run, separate from
        /// SupportDefinitions.Support and ToolpathDefinitions.Toolpath, so its inherited fields are
        /// assigned by their own Create calls.
        /// </summary>
        public static readonly CmbDefinitions Cmb = new CmbDefinitions();

        /// <summary>
        /// Curve breakup settings come in sets of four: a base value plus _PartBridge, _firstLayer
        /// and _supports variants. CBJerk, CBV90 and CBVMax follow this pattern here, and Cbmaxtime
        /// follows it as an int set below, so a new context needs a field in each set and a
        /// matching Create call.
        /// </summary>
        public readonly ParameterDef<double>
            CBJerk,
            CBJerk_PartBridge,
            CBJerk_firstLayer,
            CBJerk_supports,
            CBV90,
            CBV90_PartBridge,
            CBV90_firstLayer,
            CBV90_supports,
            CBVMax,
            CBVMax_PartBridge,
            CBVMax_firstLayer,
            CBVMax_supports,
            DraftBasePartGap;

        /// <summary>
        /// Declaration order here differs from the order of assignment in the constructor, which C#
        /// allows because readonly fields may be assigned anywhere in the constructor body, in any
        /// order.
        /// </summary>
        public readonly ParameterDef<bool>
            SoloBreakup,
            AllowDraftMode,
            AltSupportDoubleBaseTopMaterial,
            CustomModes,
            ImageAcquisitionActive,
            PegasusGUI,
            UseDefBeadModeSequence;

        public readonly ParameterDef<bool>
            CmbConfidentialFlag,
            CmbForceSupportBase;

        public readonly ParameterDef<double>
            AltSupportFaceZcomp,
            BeadCompensation;

        /// <summary>
        /// Integer counterparts of the curve breakup sets, labelled as max toolpath time; their
        /// keys are lower-case literals such as "cbmaxtime_firstLayer" rather than nameof results.
        /// </summary>
        public readonly ParameterDef<int>
            Cbmaxtime,
            Cbmaxtime_PartBridge,
            Cbmaxtime_firstLayer,
            Cbmaxtime_supports;

        /// <summary>
        /// Both are held as strings, but DefBeadModeSequence is created with the String conversion
        /// while SequenceByVolume uses Mode.
        /// </summary>
        public readonly ParameterDef<string>
            DefBeadModeSequence,
            SequenceByVolume;

        /// <summary>
        /// Image acquisition geometry: all six are Length-converted and created with
        /// Editability.Locked, like the ImageAcquisitionActive switch.
        /// </summary>
        public readonly ParameterDef<double>
            ImageAcquisitionImageOverlap,
            ImageAcquisitionImageOvershoot,
            ImageAcquisitionImageSize,
            ImageAcquisitionOffsetX,
            ImageAcquisitionOffsetY,
            ImageAcquisitionRetractionHeight;

        /// <summary>
        /// Protected so only the static Cmb field and further subclasses can construct an instance.
        /// Each readonly field must be assigned in this body, because assignment is not possible
        /// anywhere else, and a field declared above but left out here stays null.
        /// </summary>
        protected CmbDefinitions()
        {
            // Keys built with nameof equal the field name exactly, for example "CBJerk", so
            // renaming such a field also changes its stored key; the literal-keyed parameters
            // further down keep their key through a rename.
            CBJerk = Create<double>(
                nameof(CBJerk),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup Jerk");

            CBJerk_PartBridge = Create<double>(
                nameof(CBJerk_PartBridge),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup Jerk for bridging");

            CBJerk_firstLayer = Create<double>(
                nameof(CBJerk_firstLayer),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup Jerk for firstLayer");

            CBJerk_supports = Create<double>(
                nameof(CBJerk_supports),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup Jerk for supports");

            CBV90 = Create<double>(
                nameof(CBV90),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup V90");

            CBV90_PartBridge = Create<double>(
                nameof(CBV90_PartBridge),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup V90 for bridging");

            CBV90_firstLayer = Create<double>(
                nameof(CBV90_firstLayer),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup V90 for firstLayer");

            CBV90_supports = Create<double>(
                nameof(CBV90_supports),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup V90 for supports");

            CBVMax = Create<double>(
                nameof(CBVMax),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup VMax");

            CBVMax_PartBridge = Create<double>(
                nameof(CBVMax_PartBridge),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup VMax for bridging");

            CBVMax_firstLayer = Create<double>(
                nameof(CBVMax_firstLayer),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup VMax for first layer");

            CBVMax_supports = Create<double>(
                nameof(CBVMax_supports),
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup VMax for supports");

            // Unlike the curve breakup fields just above, this key is a camel-case literal and the
            // conversion is Real rather than Length.
            DraftBasePartGap = Create<double>(
                "draftBasePartGap",
                TypesConversions.Real,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Draft base-part Z gap");

            SoloBreakup = Create<bool>(
                nameof(SoloBreakup),
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Secondary curve breakup");

            AllowDraftMode = Create<bool>(
                "allowDraftMode",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Enable Part build style");

            // Colon-separated keys such as "alt:support:doubleBaseTopMaterial" are passed to
            // Create as given; the field name is a PascalCase form of the same path.
            AltSupportDoubleBaseTopMaterial = Create<bool>(
                "alt:support:doubleBaseTopMaterial",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Make lower base top from model material");

            AltSupportFaceZcomp = Create<double>(
                "alt:supportFaceZcomp",
                TypesConversions.Real,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Support face Z compensation");

            BeadCompensation = Create<double>(
                "beadCompensation",
                TypesConversions.Real,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Bead area compensation");

            // The four Cbmaxtime definitions mirror the double curve breakup sets but are
            // int-typed with the Int conversion.
            Cbmaxtime = Create<int>(
                "cbmaxtime",
                TypesConversions.Int,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup max toolpath time");

            Cbmaxtime_PartBridge = Create<int>(
                "cbmaxtime_PartBridge",
                TypesConversions.Int,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup max toolpath time for bridging");

            Cbmaxtime_firstLayer = Create<int>(
                "cbmaxtime_firstLayer",
                TypesConversions.Int,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup max toolpath time for first layer");

            Cbmaxtime_supports = Create<int>(
                "cbmaxtime_supports",
                TypesConversions.Int,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Curve breakup max toolpath time for supports");

            // Created with Editability.Controllable; every other parameter in this class is
            // IndirectlyControllable or Locked.
            CmbConfidentialFlag = Create<bool>(
                "cmbConfidentialFlag",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.Controllable,
                "",
                "CMB confidential flag");

            CmbForceSupportBase = Create<bool>(
                "cmbForceSupportBase",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Force support base");

            CustomModes = Create<bool>(
                "customModes",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Custom part mode");

            DefBeadModeSequence = Create<string>(
                "defBeadModeSequence",
                TypesConversions.String,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Beadmode sequence defined in def file used to order toolpaths");

            // From here through ImageAcquisitionRetractionHeight every parameter shares the
            // "imageAcquisition:" key prefix and Editability.Locked.
            ImageAcquisitionActive = Create<bool>(
                "imageAcquisition:active",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.Locked,
                "",
                "Create image acquisition toolpath");

            ImageAcquisitionImageOverlap = Create<double>(
                "imageAcquisition:imageOverlap",
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.Locked,
                "",
                "Images overlap");

            ImageAcquisitionImageOvershoot = Create<double>(
                "imageAcquisition:imageOvershoot",
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.Locked,
                "",
                "Images overshoot beyond layer toolpaths");

            ImageAcquisitionImageSize = Create<double>(
                "imageAcquisition:imageSize",
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.Locked,
                "",
                "Image size");

            ImageAcquisitionOffsetX = Create<double>(
                "imageAcquisition:offsetX",
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.Locked,
                "",
                "Camera center to tooltip X-offset");

            ImageAcquisitionOffsetY = Create<double>(
                "imageAcquisition:offsetY",
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.Locked,
                "",
                "Camera center to tooltip Y-offset");

            ImageAcquisitionRetractionHeight = Create<double>(
                "imageAcquisition:retractionHeight",
                TypesConversions.Length,
                ParameterGroup.Toolpaths,
                Editability.Locked,
                "",
                "Retraction height");

            // Created with an empty display label, the only parameter in this class without one.
            PegasusGUI = Create<bool>(
                "pegasusGUI",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "");

            // Held as a string but converted through TypesConversions.Mode rather than String.
            SequenceByVolume = Create<string>(
                "sequenceByVolume",
                TypesConversions.Mode,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Sequence toolpaths by volume");

            // Its label ties it to DefBeadModeSequence, which carries the sequence text this
            // switch refers to.
            UseDefBeadModeSequence = Create<bool>(
                "useDefBeadModeSequence",
                TypesConversions.Boolean,
                ParameterGroup.Toolpaths,
                Editability.IndirectlyControllable,
                "",
                "Use beadmode sequence defined in def file to order toolpaths");
        }
    }
}
