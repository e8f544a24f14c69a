using System.IO;
using System.ServiceModel;

using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.General;
using Common.Data.Messages;

namespace JobManager.Logic.Interfaces
{
    /// <summary>
    /// Base service contract that every printer contract extends. Registering eTrayFlags as a known
    /// type lets WCF serialize it where it travels as a base or object type.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(eTrayFlags))]
    public interface IPrinterService
    {
        #region Basic operations

        /// <summary>
        /// Connect test method
        /// Available for all.
        /// </summary>
        [OperationContract]
        bool IsAlive();

        /// <summary>
        /// Returns the API version, which clients can compare before calling other operations.
        /// </summary>
        [OperationContract]
        string GetApiVersion();

        /// <summary>
        /// Fetches the installed jobmanager version
        /// </summary>
        [OperationContract]
        string GetServerInstalledVersion();

        /// <summary>
        /// Keep alive under the hood. The method should be called on the server from clients
        /// and is processed here. 
        /// </summary>
        [OperationContract]
        KeepAliveResult KeepAlive(KeepAliveParameters parameters);

        /// <summary>
        /// Returns Printer ID
        /// </summary>
        [OperationContract]
        GetPrinterUniqueIdResult GetPrinterUniqueId();

        /// <summary>
        /// Returns Printer type ID
        /// </summary>
        [OperationContract]
        GetPrinterTypeIdResult GetPrinterTypeId();

        /// <summary>
        /// Gets the printer name
        /// </summary>
        [OperationContract]
        GetPrinterNameResult GetPrinterName();

        /// <summary>
        /// Used for printer support.
        /// </summary>
        [OperationContract]
        Stream GetSupportFiles();
                
        /// <summary>
        /// Get a compressed data set from the printer.
        /// </summary>
        [OperationContract]
        GetPrinterFilesZippedResult GetPrinterFilesZipped(GetPrinterFilesZippedParameters parameters);
                
        /// <summary>
        /// Returns file contents for all embedded parameters files.
        /// </summary>
        [OperationContract]
        GetEmbeddedFilesZippedResult GetEmbeddedParametersFilesZipped(GetEmbeddedFilesParameters embeddedFilesParameters);

        /// <summary>
        /// Get tray images.
        /// </summary>
        [OperationContract]
        TrayImageResult GetTrayImage();
        #endregion
    }
}
