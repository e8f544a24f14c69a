/*
 * Holds one process-wide settings object, reached through Instance and created by the static
 * constructor; the private constructor stops any other instance from being made. Config starts as
 * a DefaultFdmBuildServiceConfig, and its setter replaces it with whatever object is assigned.
 */
using AlveRia.Config;

namespace Peldenor.Types.Config
{
    public sealed class FdmBuildServiceConfig
    {
        static readonly FdmBuildServiceConfig Singleton;

        static FdmBuildServiceConfig()
        {
            Singleton = new FdmBuildServiceConfig();
        }

        private FdmBuildServiceConfig()
        {
        }

        /// <summary>
        /// Global configuration holder for the worker process.
        /// </summary>
        public static FdmBuildServiceConfig Instance
        {
            get { return Singleton; }
        }

        private IFdmBuildServiceConfig _config = new DefaultFdmBuildServiceConfig();

        /// <summary>
        /// Configuration for the worker process.
        /// </summary>
        public IFdmBuildServiceConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }
    }
}
