/*
 * Physical quantity kinds with implicit values 0 to 14 in declaration order, so inserting a member
 * shifts every later value.
 */
namespace Telnedex.Units
{
    public enum DimensionTypes
    {
        Length,
        Area,
        Volume,
        Mass,
        Frequency,
        Force,
        Torque,
        Pressure,
        Velocity,
        Acceleration,
        Angle,
        RotationSpeed,
        Energy,
        Power,
        Temperature
    }

} /* namespace Telnedex.Units */
