using System.Linq;
using System.Runtime.Serialization;

namespace Common.Data.Helpers
{
    /// <summary>
    /// 3D Vector
    /// </summary>
    [DataContract]
    public class Vector3
    {
        public Vector3()
        {
            // A new vector is always (0,0,0).
            UpdateValues(0, 0, 0);
        }

        /// <summary>
        /// Copies the values, so later changes to the source do not reach this vector. A null
        /// source throws.
        /// </summary>
        public Vector3(Vector3 vector3)
        {
            UpdateValues(vector3);
        }

        [DataMember]
        public float X { get; set; }
        [DataMember]
        public float Y { get; set; }
        [DataMember]
        public float Z { get; set; }

        /// <summary>
        /// Updates the values of the vector properties.
        /// </summary>
        /// <param name="x">The x axis. Default is 0.0f.</param>
        /// <param name="y">The y axis. Default is 0.0f.</param>
        /// <param name="z">The z axis. Default is 0.0f.</param>
        public void UpdateValues(float x = 0.0f, float y = 0.0f, float z = 0.0f)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Updates the values of the vector properties.
        /// </summary>
        /// <param name="vector">The vector3 which the values will by taken from.</param>
        public void UpdateValues(Vector3 vector)
        {
            // Reads the components one by one, so passing this same vector is harmless.
            UpdateValues(vector.X, vector.Y, vector.Z);
        }
    }
}
