/*
 * Data contract for a platter size held as three floats, the first two named as either x and y or
 * minimum and maximum radius.
 */
using System.Runtime.Serialization;

namespace Common.Data.Helpers.General
{
    [DataContract]
    public class ThreeDimensionsPlatterSize
    {
        public ThreeDimensionsPlatterSize(float x_or_Rmin, float y_or_Rmax, float z)
        {
            XRmin = x_or_Rmin;
            YRmax = y_or_Rmax;
            Z = z;
        }

        /// <summary>
        /// Reads d[0] to d[2]. A shorter array throws IndexOutOfRangeException, and extra elements
        /// are ignored.
        /// </summary>
        public ThreeDimensionsPlatterSize(float[] d) : this(d[0], d[1], d[2])
        {
        }

        [DataMember(Name = "xRmin")]
        public float XRmin { get; set; }

        [DataMember(Name = "yRmax")]
        public float YRmax { get; set; }

        [DataMember(Name = "z")]
        public float Z { get; set; }
    }
}
