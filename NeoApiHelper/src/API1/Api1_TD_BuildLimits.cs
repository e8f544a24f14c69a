using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes the maximum region available for building on a
    /// particular Neo printer.
    /// </summary>
    [DataContract]
    public class Api1_TD_BuildLimits
    {
        //
        // Properties
        //
        [DataMember]
        public double X { get; set; }

        /// <summary>
        /// Units are not stated here; the only length unit given elsewhere is mm, for layer
        /// thickness.
        /// </summary>
        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Z { get; set; }
        
        //
        // Constructors
        //
        public Api1_TD_BuildLimits()
        {
        }
        
        /// <summary>
        /// The parameterless constructor leaves all three limits at 0.0, which is what an absent
        /// BuildLimits in the JSON produces.
        /// </summary>
        public Api1_TD_BuildLimits(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
