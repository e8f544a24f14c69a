/*
 * Data contract for dead-zone settings: print head span angle, communication delay, and intercept
 * and slope coefficient sequences. These are serialized under short camel-case names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.General
{
    [DataContract]
    public class DeadZoneParams
    {
        /// <summary>
        /// Defaults to a single intercept coefficient of 1.0 and a single slope coefficient of 0.0.
        /// </summary>
        public DeadZoneParams(float headSpanAngle, float commDelay)
            : this(headSpanAngle, commDelay, new List<float> { 1.0f }, new List<float> { 0.0f })
        {
        }

        /// <summary>
        /// The coefficient sequences are stored by reference, not copied, so later changes to a
        /// caller's list show through.
        /// </summary>
        public DeadZoneParams(float headSpanAngle, float commDelay, IEnumerable<float> interceptCoef, IEnumerable<float> slopeCoef)
        {
            PrintHeadSpanAngle = headSpanAngle;
            CommunicationDelay = commDelay;
            InterceptCoef = interceptCoef;
            SlopeCoef = slopeCoef;
        }

        /// <summary>
        /// Wraps each scalar coefficient in a one-element list.
        /// </summary>
        public DeadZoneParams(float headSpanAngle, float commDelay, float interceptCoef, float slopeCoef)
            : this(headSpanAngle, commDelay, new List<float> { interceptCoef }, new List<float> { slopeCoef })
        {
        }

       [DataMember(Name = "commDelay")]
        public float CommunicationDelay { get; set; }

        [DataMember(Name = "printHeadAngle")]
        public float PrintHeadSpanAngle { get; set; }
       
        [DataMember(Name="interceptCoef")]
        public IEnumerable<float> InterceptCoef { get; set; }

       [DataMember(Name = "slopeCoef")]
        public IEnumerable<float> SlopeCoef { get; set; }
    }
}
