/*
 * Defines two enums naming the same eight painting kinds in parallel order, so paired members
 * share implicit values 0 through 7.
 */
namespace Translation
{
    public enum GcPaintingTypes
    {
        GYROID,
        CUBES,
        PERLIN,
        TURING,
        SPHERE,
        DIGITAL_MATERIAL,
        NAMED_DIGITAL_MATERIAL,
        FIBERS
    }

    public enum SlicerPaintingTypes
    {
        Gyroid,
        /// <summary>
        /// Sits at position 1, like CUBES, despite the differing name.
        /// </summary>
        DiagonalCube,
        Perlin,
        Turing,
        SphereScatter,
        DigitalMaterial,
        NamedDigitalMaterial,
        Fibers
    }
}
