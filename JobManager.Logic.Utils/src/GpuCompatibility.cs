/*
 * Decides whether the machine's GPU can run Katana by first comparing its OpenGL version with a
 * configured minimum and then checking driver versions for specific renderers.
 * CurrentGpuSupportsKatana drives the flow: it reads the setting, calls the virtual GetGPUData for
 * version, renderer and driver strings, and calls ValidateSpecificGpuDriverVersion only when the
 * OpenGL check passes. Both configuration settings are read again on every call. GetGpuServerError
 * returns a fixed error key.
 */
using System;
using System.Collections.Generic;
using Common.LoggerWrapper;
using Common.Shared.Settings;
using JobManager.Logic.Interfaces;
using UtilsCLR;

namespace JobManager.Logic.Utils
{
    public class GpuCompatibility : IGpuCompatibility
    {
        /// <summary>
        /// Fixed key returned by GetGpuServerError; no other member uses it.
        /// </summary>
        private const string GPU_SERVER_ERROR = "ErrorCode.GPUDriverUpdate";

        private IConfigurationWrapper _configurationWrapper;
        private ICommonLoggerWrapper _logger;

        public GpuCompatibility(IConfigurationWrapper configurationWrapper, ICommonLoggerWrapper logger)
        {
            _configurationWrapper = configurationWrapper;
            _logger = logger;
        }

        public bool CurrentGpuSupportsKatana()
        {
            //Have to read the value every time since It may be changed
            var minimalOpenGLVersion = _configurationWrapper.GetSetting("OpenGLMinimumVersion");

            string currentGpuVersion;
            string glRenderer;
            string glDriverVersion;
            // GetGPUData is virtual so tests can supply these strings; when no version parses,
            // currentGpuVersion comes back null.
            GetGPUData(out currentGpuVersion, out glRenderer, out glDriverVersion);

            Version minRequiredGpuVersion;
            if (!Version.TryParse(minimalOpenGLVersion, out minRequiredGpuVersion))
            {
                _logger.Error("Failed to parse OpenGlMinimumDriverVersion (app.config) string to Version object. Value:'" +
                              minimalOpenGLVersion + "'");
            }

            Version parsedVersion;
            if (!Version.TryParse(currentGpuVersion, out parsedVersion))
            {
                _logger.Error("Failed to parse current GL version string to Version object. Value:'" + currentGpuVersion +
                              "'");
            }

            // A null parsedVersion forces false. Example: "4.5" against a minimum of "4.6" gives
            // CompareTo < 0, so the result is false.
            bool result = parsedVersion != null && parsedVersion.CompareTo(minRequiredGpuVersion) >= 0;
            if (!result)
            {
                _logger.Error("GPU supports OpenGL Version " + currentGpuVersion + " which is LOWER than required " +
                              minimalOpenGLVersion + ". Therefore Katana is disabled!");
            }
            else if (!ValidateSpecificGpuDriverVersion(glRenderer, glDriverVersion))
            {
                // The driver check runs only after the OpenGL check passes, and a failure here
                // turns an otherwise positive result into false.
                result = false;
                _logger.Error("GPU Driver version " + glDriverVersion + " with renderer " + glRenderer +
                              " is outdated. Therefore Katana is disabled.");
            }
            else
            {
                _logger.Info("GPU Supports Katana. Supported OpenGL Version:'" + currentGpuVersion + "'");
            }
            return result;
        }

        // have in order to mock
        public virtual void GetGPUData(out string glVersion, out string glRenderer, out string glDriverVersion)
        {
            Version parsedVersion = null;
            glRenderer = "";
            glDriverVersion = "";
            try
            {
                // Get opengl drive version
                string openglVerChars = GpuBridge.GetOpenGLVersion();
                Logger.Instance.Info("GetOpenGLVersion returned " + openglVerChars);

                glRenderer = GpuBridge.GetOpenGLRenderer();
                Logger.Instance.Info("GetOpenGLRenderer returned " + glRenderer);

                string versionAsString = "";

                // IndexOf > 0 requires a space after at least one character; without one,
                // versionAsString stays empty, TryParse fails and glVersion ends up null.
                if (openglVerChars != null && openglVerChars.IndexOf(" ") > 0) // make sure there is a space
                {
                   versionAsString = openglVerChars.Substring(0, openglVerChars.IndexOf(" "));

                    string[] tokens = openglVerChars?.Split(' ');

                    // The driver version is the last space-separated token. Example: "4.6.0 Build
                    // 1.2.3" gives version text "4.6.0" and driver "1.2.3".
                    glDriverVersion = tokens[tokens.Length - 1];

                    Logger.Instance.Info("Got glDriverVersion: " + glDriverVersion);
                }
                Logger.Instance.Info("After substring " + versionAsString);

                if (Version.TryParse(versionAsString, out parsedVersion))
                {
                    Logger.Instance.Info("Got OpenGL Version: " + parsedVersion);
                }
                else
                {
                    Logger.Instance.Error("Failed to get OpenGL version");
                }
            }
            catch
            {
                // Exceptions from the bridge calls are logged and swallowed; the outputs keep
                // whatever was assigned before the failure.
                Logger.Instance.Error("Error - Failed to get OpenGL version");
            }


            // Null when parsing failed or threw, otherwise the parsed version's text.
            glVersion = parsedVersion?.ToString();
        }

        public string GetGpuServerError()
        {
            return GPU_SERVER_ERROR;
        }

        private bool ValidateSpecificGpuDriverVersion(string glRender, string driverVersionStr)
        {
            // Read the value every time since it may be changed
            var skipSpecificGpuValidation = _configurationWrapper.GetSetting("SkipSpecificGpuValidation");
            bool skipValidation;
            // An unparsable setting logs an error and falls through to full validation instead of
            // skipping it.
            if (!bool.TryParse(skipSpecificGpuValidation, out skipValidation))
            {
                _logger.Error("Failed to parse SkipSpecificGpuValidation (app.config) string to bool. Value:'" +
                              skipSpecificGpuValidation + "'");
            }
            else
            {
                if (skipValidation)
                {
                    _logger.Warn("Skipping SpecificGpuDriverVersion Validation. [app.config]skipSpecificGpuValidation = true");
                    return true;
                }
            }

            // The two lists are paired by index: each renderer name uses the minimum driver
            // version at the same position, and names must match exactly, including case.
            var gpusToBeValidated = new List<string> { "Intel(R) HD Graphics 630", "Intel(R) HD Graphics 4000" };
            var gpuMinDriverVersions = new List<Version> { Version.Parse("27.20.100.8935"), Version.Parse("10.18.10.4886") };
            for (int i = 0; i < gpusToBeValidated.Count; i++)
            {
                if (glRender.Equals(gpusToBeValidated[i]))
                {
                    _logger.Info("Found $" + glRender + " driver, checking its version...");
                    Version driverVersion;
                    if (!Version.TryParse(driverVersionStr, out driverVersion))
                    {
                        _logger.Error("Failed to parse driverVersionStr. Value:'" + driverVersionStr + "'");
                        // An unparsable driver version for a listed renderer counts as passing.
                        return true;
                    }

                    // Only a driver strictly older than its paired minimum fails; an equal version
                    // passes.
                    if (driverVersion != null && driverVersion.CompareTo(gpuMinDriverVersions[i]) < 0)
                    {
                        _logger.Error("GPU should be updated in order to use Katana slicer!");
                        return false;
                    }
                }
            }

            // Renderers not in the list pass.
            return true;
        }
    }
}
