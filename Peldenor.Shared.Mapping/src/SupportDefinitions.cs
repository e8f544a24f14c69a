/*
 * Declares the Sintering-group parameter definitions, base layer lists and setter fixture
 * settings, on top of SliceDefinitions, and exposes one shared instance through Support. The
 * protected constructor assigns each readonly ParameterDef field with one inherited Create call
 * giving a key, a conversion, the group, an editability level, an empty string and a label.
 * ToolpathDefinitions and CmbDefinitions derive from this class, so their constructors run this
 * one first and each of their instances carries these fields too.
 */
using System;
using Peldenor.Types;
using Peldenor.Types.Parameter;

namespace Peldenor.Shared.Mapping
{
    public class SupportDefinitions : SliceDefinitions
    {
        /// <summary>
        /// Shared instance; derived singletons such as Toolpath and Cmb run this constructor again,
        /// so their copies of these fields come from separate Create calls.
        /// </summary>
        public static readonly SupportDefinitions Support = new SupportDefinitions();

        /// <summary>
        /// String-typed but Array-converted; both are created with empty labels, as is
        /// PerLayerBaseVersion.
        /// </summary>
        public readonly ParameterDef<string>
            BaseLayers,
            ExtendedBaseLayers;

        public readonly ParameterDef<int>
            SetterLayersBelow;

        public readonly ParameterDef<double>
            DdmSupportsExtendedFirstLayerWidth,
            DdmSupportsExtendedSecondLayerWidth,
            PerLayerBaseVersion,
            SetterDraftAngle,
            SetterMinThickness,
            SetterTopHeight,
            SetterXYOffset;
            
        /// <summary>
        /// The only setter parameter created as IndirectlyControllable; the other setter parameters
        /// are Locked.
        /// </summary>
        public readonly ParameterDef<bool>
            SetterNeeded;

        /// <summary>
        /// Strings converted with Mode, unlike the numeric setter settings declared above.
        /// </summary>
        public readonly ParameterDef<string>
            SetterInternal,
            SetterMaxHeight;

        /// <summary>
        /// Each readonly field above must be assigned in this body; one left out stays null for
        /// Support and for every derived instance, since this constructor runs for all of them.
        /// </summary>
        protected SupportDefinitions()
        {
            BaseLayers = Create<string>(
                "baseLayers",
                TypesConversions.Array,
                ParameterGroup.Sintering,
                Editability.IndirectlyControllable,
                "",
                "");

            DdmSupportsExtendedFirstLayerWidth = Create<double>(
                "ddmSupportsExtendedFirstLayerWidth",
                TypesConversions.Length,
                ParameterGroup.Sintering,
                Editability.IndirectlyControllable,
                "",
                "DDM extended layer 1 width");

            DdmSupportsExtendedSecondLayerWidth = Create<double>(
                "ddmSupportsExtendedSecondLayerWidth",
                TypesConversions.Length,
                ParameterGroup.Sintering,
                Editability.IndirectlyControllable,
                "",
                "DDM extended layer 2 width");

            ExtendedBaseLayers = Create<string>(
                "extendedBaseLayers",
                TypesConversions.Array,
                ParameterGroup.Sintering,
                Editability.IndirectlyControllable,
                "",
                "");

            PerLayerBaseVersion = Create<double>(
                "perLayerBaseVersion",
                TypesConversions.Real,
                ParameterGroup.Sintering,
                Editability.IndirectlyControllable,
                "",
                "");

            // The only parameter in this class using the Angle conversion; the other numeric
            // setter values use Length or Int.
            SetterDraftAngle = Create<double>(
                "setterDraftAngle",
                TypesConversions.Angle,
                ParameterGroup.Sintering,
                Editability.Locked,
                "",
                "Draft angle");

            SetterInternal = Create<string>(
                "setterInternal",
                TypesConversions.Mode,
                ParameterGroup.Sintering,
                Editability.Locked,
                "",
                "Fixture to create:");

            SetterLayersBelow = Create<int>(
                "setterLayersBelow",
                TypesConversions.Int,
                ParameterGroup.Sintering,
                Editability.Locked,
                "",
                "Layers below the part");

            SetterMaxHeight = Create<string>(
                "setterMaxHeight",
                TypesConversions.Mode,
                ParameterGroup.Sintering,
                Editability.Locked,
                "",
                "Max height");

            SetterMinThickness = Create<double>(
                "setterMinThickness",
                TypesConversions.Length,
                ParameterGroup.Sintering,
                Editability.Locked,
                "",
                "Minimum XY thickness");

            SetterNeeded = Create<bool>(
                "setterNeeded",
                TypesConversions.Boolean,
                ParameterGroup.Sintering,
                Editability.IndirectlyControllable,
                "",
                "Sintering fixture needed");

            SetterTopHeight = Create<double>(
                "setterTopHeight",
                TypesConversions.Length,
                ParameterGroup.Sintering,
                Editability.Locked,
                "",
                "Top layer height");

            SetterXYOffset = Create<double>(
                "setterXYOffset",
                TypesConversions.Length,
                ParameterGroup.Sintering,
                Editability.Locked,
                "",
                "Fixture XY clearance");
        }
    }
}
