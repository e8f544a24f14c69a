// Stand-in for the native UtilsCLR GPU bridge, which reads the OpenGL version and renderer from a GL context.
namespace UtilsCLR
{
    /// <summary>
    /// No OpenGL context can be opened here, so both reads come back empty, as the bridge answers
    /// on a machine without a usable GPU driver.
    /// </summary>
    public static class GpuBridge
    {
        public static string GetOpenGLVersion()
        {
            return string.Empty;
        }

        public static string GetOpenGLRenderer()
        {
            return string.Empty;
        }
    }
}
