using System.ServiceModel;

using Common.Data.Helpers;
using Common.Data.Messages;

namespace JobManager.Logic.Interfaces
{
    /// <summary>
    /// Service contract for printer data: custom values, embedded parameters, license, history and
    /// properties.
    /// </summary>
    [ServiceContract]
    public interface IPrinterData : IPrinterService
    {
        /// <summary>
        /// Provides values of custom parameters to clients (used when printer:status is not available).
        /// </summary>
        [OperationContract]
        GetPrinterCustomValuesResult GetPrinterCustomValues();

        /// <summary>
        /// Reads embedded parameters from slice data. Generic client apps may read embedded parameters to be able to estimate printing time.
        /// </summary>
        [OperationContract]
        ReadEmbeddedParametersResult ReadEmbeddedParameters(ReadEmbeddedParametersParameters parameters);

        /// <summary>
        /// Reads license info from printer so the left push panel can see if license has expired
        /// </summary>
        [OperationContract]
        ReadLicenseInfoResult ReadLicenseInfo(ReadLicenseInfoParameters parameters);

        /// <summary>
        /// Reads print history/analyitics data on demand upon request
        /// </summary>
        [OperationContract]
        ReadPrinterHistoryResult ReadPrinterHistoryData(ReadPrinterHistoryParameters parameters);

        /// <summary>
        /// Reads printer properties. To be overriden in custom implementation layers.
        /// </summary>
        [OperationContract]
        ReadPrinetrPropertiesResult ReadPrinetrProperties();
    }
}
