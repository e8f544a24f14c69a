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
        UNKNOWN, // yet this one is new for upstream only
        PRINTERNOTFOUND, Stopped, Purging, Purged, Exhausted, Starting, Offline,
        WaitingForConsumableReplacementRemoval, WaitingForConsumableInstallation, WaitingForCleaningCompletion,

        // The driver's names for the states above.
        PRINTING = Building, PAUSED = Pause, Pausing = Pause, READY = Idle, REBOOTING = Rebooting,
        OUT_OF_MATERIAL = OutOfMaterial, AUTO_CHANGEOVER = AutoChangeover, MAINTENANCE = Maintenance,
        CALIBRATING = Calibrating, COOL_DOWN = CoolDown, PENDING_START = PendingStart,
        WAITING_FOR_PART = WaitingForPart, PART_DONE = PartDone, ERROR = Error, SETUP_REQUIRED = ModelerNeedsSetup,
        UPGRADE = Upgrade, UPGRADING = Upgrade, PrinterInUpgradeMode = Upgrade, DISCONNECTED = Disconnected,
        ___THIS_PRINTER_STATUS_HAS_NEVER_BEEN_SET_BEFORE_DO_NOT_USE____ = NA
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
        NA,
        PRINTERNOTFOUND, Purging, Purged, Exhausting, Exhausted, Offline,

        // The driver's names for the states above.
        PRINTING = Building, PAUSED = Pause, READY = Idle, OUT_OF_MATERIAL = OutOfMaterial, MAINTENANCE = Maintenance,
        CALIBRATING = Calibrating, COOL_DOWN = Cooldown, PENDING_START = PendingStart, WAITING_FOR_PART = WaitingForPart,
        WAITING_FOR_MATERIAL_TO_DRY = WaitingForMaterialToDry, PART_DONE = PartDone, ERROR = Error, UNKNOWN = UnknownType,
        UPGRADE = Upgrade, UPGRADING = Upgrading, MULTIEXTRUDERUPGRADE = Upgrade, PrinterInUpgradeMode = Upgrade,
        DISCONNECTED = Disconnected, BAD_STATUS = BadStatus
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
        titanti, tarpon1, vt2l, vt2s, waikiki, _200mc, UNKNOWN, f900, kula, neutral,
        All, // any type, for the job log parser
        FORTUS900MCEMEA, FORTUS450CR1, FORTUS380CR1, R900, R900PLUS, PT_ZCORP, PT_ABS2000R12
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
        English, // FDM printers

        // The driver's names: FDM and volumetric figures are in the FDM printers' English units.
        FDM = English, VOLUMETRIC = English, VOLUMETRIC_LENGTH_BASED = English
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
