/*
 * Defines the fixed length, angle and temperature units, each converting to its dimension's base
 * unit through a scale and an offset.
 */
namespace Telnedex.Units
{
    /// <summary>
    /// The dimensions and units UnitConverter converts between; SI = value * Scale + Offset.
    /// </summary>
    public static class UnitTable
    {
        /// <summary>
        /// For example, 25 C gives 25 * 1 + 273.15 = 298.15 K, and 32 F gives 32 * 5/9 + 255.372 ≈
        /// 273.15 K. In each dimension, the unit flagged true is the base unit named by its
        /// Dimension.
        /// </summary>
        public static readonly DimensionCollection Dimensions = new DimensionCollection
        {
            { DimensionTypes.Length, new Dimension("Length", "m", 1, 0, 0, 0, 0, 0, 0, 0, 0, new UnitCollection
                { { "m", new Unit("m", 1, 0, true) }, { "mm", new Unit("mm", 0.001, 0, false) }, { "in", new Unit("in", 0.0254, 0, false) } }) },
            { DimensionTypes.Angle, new Dimension("Angle", "rad", 0, 0, 0, 0, 0, 0, 0, 1, 0, new UnitCollection
                { { "rad", new Unit("rad", 1, 0, true) }, { "deg", new Unit("deg", System.Math.PI / 180, 0, false) } }) },
            { DimensionTypes.Temperature, new Dimension("Temperature", "K", 0, 0, 0, 0, 1, 0, 0, 0, 0, new UnitCollection
                { { "K", new Unit("K", 1, 0, true) }, { "C", new Unit("C", 1, 273.15, false) }, { "F", new Unit("F", 5.0 / 9, 255.3722222222222, false) } }) }
        };
    }
}
