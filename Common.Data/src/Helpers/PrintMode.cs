using System.Runtime.Serialization;

namespace Common.Data.Helpers
{
    /// <summary>
    /// Print Mode wrapper class at the Server layer.
    /// The difference and the need of this class as the Common.DataAccess.Interface class
    /// is that WCF messaging won't support self recursion reference and this class should be 
    /// encaspulated className prop, which might contains refernce to this class instance.
    /// Therefore we need this wrapper so the only things which will be returned are the simple raw data
    /// and not the whole DB object.
    /// </summary>
    [DataContract]
    public class PrintMode
    {
        public PrintMode()
        {

        }
        /// <summary>
        /// Print Mode className Id
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// If Print Mode is released or not
        /// </summary>
        [DataMember]
        public bool IsReleased { get; set; }

        /// <summary>
        /// Print Mode className Id as number
        /// </summary>
        [DataMember]
        public int IdNumericValue { get; set; }

        /// <summary>
        /// Print Mode className name 
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Print Mode embedded Id, as external applications ver
        /// </summary>
        [DataMember]
        public int EmbeddedIdNumericValue { get; set; }

        /// <summary>
        /// Embedded ID field
        /// the id which defines print mode to embedded file, its not the same num val as the class id, as it is for compatibility with old version of objUI
        /// </summary>
        [DataMember]
        public int EmbeddedId { get; set; }

        /// <summary>
        /// Allowed resin numbers for this print mode; this can be null when it is not assigned.
        /// </summary>
        [DataMember]
        public int[] NumbersAllowedResins { get; set; }//numbersAllowedResin.printerCommonResin.pm

        /// <summary> 
        /// When enabled with embedded mode, replace Id with EmbeddedId
        /// </summary>
        [DataMember]
        public bool ChangeEmbeddedIdToId { get; set; }

        /// <summary>
        /// The value is taken as given; nothing in this class checks it.
        /// </summary>
        [DataMember]
        public int JettingFrequency { get; set; } //currently its set according to the ver in the pm file. but probably not in the future.

        /// <summary>
        /// ThetaDPI, RadiusVelocity, RadiusAcceleration and Scattering are passed through as raw
        /// numbers with no range checks here.
        /// </summary>
        [DataMember]
        public float ThetaDPI { get; set; }
        [DataMember]
        public float RadiusVelocity { get; set; }
        [DataMember]
        public float RadiusAcceleration { get; set; }
        [DataMember]
        public float Scattering { get; set; }
    }
}
