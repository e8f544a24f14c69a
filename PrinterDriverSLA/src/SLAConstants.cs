/*
 * Holds the property keys for a printer's build volume limits along x, y and z.
 */
namespace PrinterDriverSLA
{
    class SLAConstants
    {
        public static class PrinterProperties
        {
            public const string BUILD_LIMIT_X = "Build_Limit_x";
            public const string BUILD_LIMIT_Y = "Build_Limit_y";
            public const string BUILD_LIMIT_Z = "Build_Limit_z";
        }
    }
}
