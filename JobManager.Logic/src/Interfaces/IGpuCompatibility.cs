/*
 * Contract to check Katana support on this GPU, report a GPU server error, and read the OpenGL
 * version, renderer and driver version.
 */
namespace JobManager.Logic.Interfaces
{
    public interface IGpuCompatibility
    {
        bool CurrentGpuSupportsKatana();

        string GetGpuServerError();

        void GetGPUData(out string glVersion, out string glRenderer, out string glDriverVersion);
    }
}
