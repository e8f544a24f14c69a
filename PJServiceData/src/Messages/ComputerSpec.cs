/*
 * Reports a machine's GPU driver status and OpenGL version. It defaults to a driver that is not up
 * to date and an empty version string.
 */
using Common.Data;
using System;

namespace PJService.Data.Messages
{
    public class ComputerSpec
    {
        public ComputerSpec()
        {
            IsGpuDriverUpToDate = false;
            OpenGLVersion = string.Empty;
        }

        public bool IsGpuDriverUpToDate { get; set; }
        public String OpenGLVersion { get; set; }
    }
}
