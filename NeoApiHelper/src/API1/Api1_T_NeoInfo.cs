using NeoApiHelper.Tools;
using System;
using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class provides general information about a particular Neo printer.
    /// </summary>
    [DataContract]
    public class Api1_T_NeoInfo
    {
        //
        // Properties
        //

        /// <summary>
        /// The version number identifying the available feature-set on a
        /// particular Neo printer.
        /// </summary>
        [DataMember]
        public string ApiVersion { get; set; }
        
        /// <summary>
        /// Describes the model number installed on this Neo
        /// </summary>
        [DataMember]
        public string ModelName { get; set; }

        /// <summary>
        /// The serial number of this Neo
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// The name of this Neo that was selected by its original manufacturer 
        /// </summary>
        [DataMember]
        public string NeoName { get; set; }

        /// <summary>
        /// The name of this Neo that was selected by its owner 
        /// </summary>
        [DataMember]
        public string CustomName { get; set; }

        /// <summary>
        /// The name of the PC on which this Neo is running Neo (Neo may use or modify this name)
        /// </summary>
        [DataMember]
        public string WindowsName { get; set; }

        /// <summary>
        /// The name of the building material this Neo is using 
        /// </summary>
        [DataMember]
        public string ResinName { get; set; }

        /// <summary>
        /// The software version of this Neo 
        /// </summary>
        [DataMember]
        public string TitaniumVersion { get; set; }

        /// <summary>
        /// Describes the maximum region on this Neo that is available for building
        /// </summary>
        [DataMember]
        public Api1_TD_BuildLimits BuildLimits { get; set; }
        
        //
        // Computed properties
        //

        /// <summary>
        /// Determines whether the Neo is reporting a useful (non-empty) Neo-Name
        /// </summary>
        public bool HasNeoName { get { return String.IsNullOrWhiteSpace(NeoName) == false; } }

        /// <summary>
        /// Determines whether the Neo is reporting a useful (non-empty) Custom-Name
        /// </summary>
        public bool HasCustomName { get { return String.IsNullOrWhiteSpace(CustomName) == false; } }

        /// <summary>
        /// Based on the availability of either custom or neo names, determines the best
        /// choice for a Neo-given name
        /// </summary>
        public string ActiveNeoName
        {
            // Whitespace-only names count as absent, so "   " falls through to the next choice.
            get
            {
                // Preferentially use the custom name
                return HasCustomName ? CustomName : HasNeoName ? NeoName : "UNNAMED";
            }
        }

        /// <summary>
        /// Constructs name from both active Neo-Name and Custom-Name when possible
        /// </summary>
        public string CompoundNeoName
        {
            get
            {
                return GetCompoundNeoName();
            }
        }

        //
        // Constructors - Serialization interop
        //
        public Api1_T_NeoInfo()
        {
            // When the printer omits ApiVersion, it stays "1.0.0", marking a printer not yet
            // updated to the newer version.
            ApiVersion = NeoApi_V1_Link.ApiVersionDefault;
            // A missing BuildLimits in the JSON leaves all three limits at zero instead of null.
            BuildLimits = new Api1_TD_BuildLimits();
        }

        //
        // PRIVATE Methods
        //

        private string GetCompoundNeoName()
        {
            string combinedName = "UNNAMED";
            if (HasCustomName && HasNeoName)
            {
                // Names differing only in case count as the same, so "Lab" and "LAB" collapse to
                // the custom name alone.
                if (CustomName.IsDifferentNoCase(NeoName))
                {
                    // For example CustomName "Lab A" with NeoName "NEO-1" gives "Lab A (NEO-1)".
                    combinedName = String.Format("{0} ({1})", CustomName, NeoName);
                }
                else
                {
                    combinedName = CustomName;
                }
            }
            else if (HasCustomName)
            {
                combinedName = CustomName;
            }
            else if (HasNeoName)
            {
                combinedName = NeoName;
            }
            return combinedName;
        }
    }
}
