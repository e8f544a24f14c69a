using System;

namespace FDMStatusTypes
{
    /// <summary>
    /// The Fortus-style states used by the single-extrusion parser. They map to
    /// MultiExtruderPrinterStates only through the names given.
    /// </summary>
    public enum PrinterStates
    {
        Connecting,
        Building,
        Pause,
        Disconnected,
        Upgrade,
        Rebooting,
        PartDone,
        PendingStart,
        AutoChangeover,
        CoolDown,
        OutOfMaterial,
        Idle,
        WaitingForPart,
        Calibrating,
        InvalidModeler,
        RecheckingModelerType,
        ModelerNeedsSetup,
        Maintenance,
        Error,
        NA,
        UNKNOWN // yet this one is new for upstream only
    }

    /// <summary>
    /// The order matters, because the default value is Error. An item that has never been set
    /// reports Error until a status is applied.
    /// </summary>
    public enum MultiExtruderPrinterStates //i scrapped the oven states as we dont need them for our data collection
    {
        Error,
        Upgrade,
        Upgrading,
        Building,
        PartDone,
        OutOfMaterial,
        Pause,
        Cooldown,
        Calibrating,
        WaitingForPart,
        Maintenance,
        Idle,
        WaitingForMaterialToDry,
        EmptyStatus,
        UnknownType,
        PendingStart,
        Disconnected,
        BadStatus,
        NA
    }

    /// <summary>
    /// The lowercase members follow the printer type strings. A leading underscore lets a name
    /// start with a digit, as in _200mc.
    /// </summary>
    public enum PrinterTypes
    {
        bst1230, caesara, caesarb, caesarc, caesarx, connex, dimension, dorado1,
        dorado2, dorado3, dorado4, dorado5, dorado6, dorado7, dorado8, dorado9,
        fdm1650, fdm2000, fdm3000, fox, hana, kahuku, kaila, kapaa, kapalua,
        kona, lahaina, lanai, lffs, mariner, mc360, mc360l, mercury,
        molokai, oahu, paia, quantum, schooner, solo, spinnaker, sst1230,
        titanti, tarpon1, vt2l, vt2s, waikiki, _200mc, UNKNOWN, f900, kula, neutral
    }

    public enum ParameterCategory//not scored
    { Material, Support, MaterialTip, SupportTip, SliceHeight, BuildMode }

    /// <summary>
    /// Used by the MaterialSettingsData class. Package:
    /// FDMDataControl.Data.MaterialSettings
    /// </summary>
    public enum MaterialTypes
    {
        /// <summary>
        /// Model is the default value, so new MaterialExtruderInfo instances are Model until they
        /// are classified.
        /// </summary>
        Model,
        Support
    }

    /// <summary>
    /// Used by the PrinterStatus class - tells how to format the data to
    /// display.
    /// </summary>
    public enum UnitSystems
    {
        Internal, // Dimension printers
        SI,
        English // FDM printers
    }

    public enum MaterialBayConfiguration
    {
        /// <summary>
        /// Indicates that the bank information is unavailable.
        /// </summary>
        UNKNOWN,
        /// <summary>
        /// Two-banks (left and right) of vertically arranged material
        /// canisters.  The op panel displays a "P" (mirrored) or "o".
        /// </summary>
        VerticalFourCanister,
        /// <summary>
        /// Single bank center of chamber of two vertically arranged 
        /// model and support canisters, respectively.  The op panel 
        /// displays a "P" or "b".
        /// </summary>
        VerticalTwoCanister,
        /// <summary>
        /// Single bank, left of chamber, of two horizontally arranged
        /// model and support material canisters, respectively.  The 
        /// op panel displays a "P".
        /// </summary>
        HorizontalTwoCanister,
        /// <summary>
        /// Single bank, left of chamber, of two vertically (over/under)
        /// arranged model and support material canisters, in that order.
        /// The Uon op panel displays a "P".
        /// </summary>
        HorizontalTwoCanisterOverUnder,
        /// <summary>
        /// The Uon only.  A 4-bay rack of 2 banks (left and right), each with
        /// two horizontally arranged modela and support material containers,
        /// in that order.  Op panel displays P/5.
        /// </summary>
        HorizontalFourCanister
    }

    /// <summary>
    /// Enum to declare the CassetteStatus of the 3 CMB types; BPC_ModelAsm_Common, BPC_SupportAsm_Common and BPC_SupportComboAsm_Common
    /// </summary>
    public enum CassetteStatus
    {
        /// <summary>
        /// NONE is -1 so that the real states start at Empty = 0, with the rest numbered in order.
        /// </summary>
        NONE = -1,
        Empty = 0,
        NotLoaded,
        Idle,
        Loading,
        LoadWarming,
        Loaded,
        Active,
        UnloadWarming,
        Unloading
    }
}
