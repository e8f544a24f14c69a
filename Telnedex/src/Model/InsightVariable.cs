using ProtoBuf;

namespace Telnedex.Model {

    /// <summary>
    /// Defines the type of the Insight Variable 
    /// </summary>
    [ProtoContract]
    public enum InsightVariable {
        /// <summary>
        /// Tells how the string value of a variable should be parsed, and whether it carries units
        /// or a limited list of choices.
        /// </summary>
        String = 1,     // Anything that isn't numeric should be of this type.
        Real = 2,       // Dimensionless number
        Length = 3,     // Similar to real, but it will have a units attribute.
        /// <summary>
        /// The allowed integers come from a limited list of choices rather than a numeric range.
        /// </summary>
        Mode = 4,       // integer from a limited selection
        Angle = 5,      // A number of degrees or Radians in real
        Int = 6,        // Countable number

        Area = 7,
        Boolean = 8,
        Point2 = 9,
        Point3 = 10,
        Array = 11
    }
} /* namespace Telnedex.Model */
