/*
 * Holds the installation ID that is read from and written to the shared common.json file.
 */
using System;

namespace GathererRefactor.Configuration
{
    public class CommonConfig: ICommonConfig
    {
        public String InstallationId { get; set; }
    }
}
