using System;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    /// <summary>
    /// ShoreA information.
    /// </summary>
    [DataContract]
    public class ShoreALevel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="shoreName">The name of the resin shore.</param>
        /// <param name="shoreId">The id of the resin shore.</param>
        /// <param name="shoreLevel">The level value of the resin shore property.</param>
        /// <param name="propertiesRandom">The random value of the resin shore property based on the materials' shore record.</param>
        public ShoreALevel(string shoreName, int shoreId, int shoreLevel, double propertiesRandom) : this(shoreName, shoreId, shoreLevel, propertiesRandom, "")
        {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="shoreName">The name of the resin shore.</param>
        /// <param name="shoreId">The id of the resin shore.</param>
        /// <param name="shoreLevel">The level value of the resin shore property.</param>
        /// <param name="propertiesRandom">The random value of the resin shore property based on the materials' shore record.</param>
        /// <param name="defaultGridStyle">The name of the resin shore default grid style.</param>
        public ShoreALevel(string shoreName, int shoreId, int shoreLevel, double propertiesRandom, string defaultGridStyle)
        {
            // The values are stored as given with no range checks. The id, level and name mappings
            // described on the properties are not enforced here.
            ShoreName = shoreName;
            ShoreId = shoreId;
            ShoreLevel = shoreLevel;
            PropertiesRandom = propertiesRandom;
            DefaultGridStyle = defaultGridStyle;
        }

        /// <summary>
        /// The name of the artificial resin shore. Names: "H", "V", "R", "E".
        /// </summary>
        [DataMember]
        public string ShoreName { get; internal set; }

        /// <summary>
        /// The id of the artificial resin shore. ID: 0-3. 0 = H, 1 = V, 2 = R, 3 = E.
        /// </summary>
        [DataMember]
        public int ShoreId { get; internal set; }

        /// <summary>
        /// Level value of the resin shore property. [-2, -1, 0, 1, 2]
        /// </summary>
        [DataMember]
        public int ShoreLevel { get; internal set; }

        /// <summary>
        /// Random value of the resin shore property based on the materials' shore record.
        /// </summary>
        [DataMember]
        public double PropertiesRandom { get; internal set; }

        /// <summary>
        /// The name of the default grid style for this resin family and shore level.
        /// </summary>
        [DataMember]
        public string DefaultGridStyle { get; internal set; }
    }
}
