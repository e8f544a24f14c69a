using System.Linq;

using FDMStatusTypes.StatusParsing;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    /// <summary>
    /// Defines the mapping instruction to a JobMenu, for warning the user when nozzle or material differs from print time requirements
    /// </summary>
    public enum MappingWarningInstruction
    {
        /// <summary>
        /// No instructions needed currently - model mapping is valid 
        /// </summary>
        NoInstruction = 0,

        /// <summary>
        /// No instructions needed but - there may be warnings about mapping of type from nozzles
        /// </summary>
        NoWarnings = 1,

        /// <summary>
        /// Inform the user that some loaded nozzle does not match the required nozzle for the job. Allow user to ignore this - this may will print - but needs to perform purge on the first layer.
        /// </summary>
        ChangeNozzle = 2,

        /// <summary>
        /// Inform the user that some loaded material does not match the required material for the job. This will not print
        /// </summary>
        ChangeMaterial = 3,

        /// <summary>
        /// Inform the user that some loaded material and nozzle do not match the required material and Nozzle for the job. This will not print
        /// </summary>
        ChangeNozzleAndMaterial = 4,
    };

    /// <summary>
    /// Defines Bay Status
    /// </summary>
    public enum MaterialBayStatus
    {
        /// <summary>
        /// None
        /// </summary>
        NONE = -1,

        /// <summary>
        /// The bay is active
        /// </summary>
        Active = 0,

        /// <summary>
        /// The bay is not loaded
        /// </summary>
        NotLoaded = 1,

        /// <summary>
        /// The bay is loaded
        /// </summary>
        Loaded = 2,

        /// <summary>
        /// The bay is empty
        /// </summary>
        EmptyBay = 3,
    };
}
