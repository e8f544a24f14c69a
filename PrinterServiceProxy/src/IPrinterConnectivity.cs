namespace PrinterServiceProxy.SvcPrinter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SvcPrinter.IPrinterConnectivity")]
    public interface IPrinterConnectivity {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/IsAlive", ReplyAction="http://tempuri.org/IPrinterService/IsAliveResponse")]
        bool IsAlive();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/IsAlive", ReplyAction="http://tempuri.org/IPrinterService/IsAliveResponse")]
        System.Threading.Tasks.Task<bool> IsAliveAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetApiVersion", ReplyAction="http://tempuri.org/IPrinterService/GetApiVersionResponse")]
        string GetApiVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetApiVersion", ReplyAction="http://tempuri.org/IPrinterService/GetApiVersionResponse")]
        System.Threading.Tasks.Task<string> GetApiVersionAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetServerInstalledVersion", ReplyAction="http://tempuri.org/IPrinterService/GetServerInstalledVersionResponse")]
        string GetServerInstalledVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetServerInstalledVersion", ReplyAction="http://tempuri.org/IPrinterService/GetServerInstalledVersionResponse")]
        System.Threading.Tasks.Task<string> GetServerInstalledVersionAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        PrinterServiceProxy.SvcPrinter.KeepAliveResult KeepAlive(PrinterServiceProxy.SvcPrinter.KeepAliveParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.KeepAliveResult> KeepAliveAsync(PrinterServiceProxy.SvcPrinter.KeepAliveParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdResult GetPrinterUniqueId(PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdResult> GetPrinterUniqueIdAsync(PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdResult GetPrinterTypeId(PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdResult> GetPrinterTypeIdAsync(PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        PrinterServiceProxy.SvcPrinter.GetPrinterNameResult GetPrinterName(PrinterServiceProxy.SvcPrinter.GetPrinterNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterNameResult> GetPrinterNameAsync(PrinterServiceProxy.SvcPrinter.GetPrinterNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.IO.Stream GetSupportFiles();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetSupportFilesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedResult GetPrinterFilesZipped(PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedResult> GetPrinterFilesZippedAsync(PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesZippedResult GetEmbeddedParametersFilesZipped(PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesZippedResult> GetEmbeddedParametersFilesZippedAsync(PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        PrinterServiceProxy.SvcPrinter.TrayImageResult GetTrayImage(PrinterServiceProxy.SvcPrinter.GetTrayImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.TrayImageResult> GetTrayImageAsync(PrinterServiceProxy.SvcPrinter.GetTrayImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetJobManagerMemoryUsage", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetJobManagerMemoryUsageResponse")]
        PrinterServiceProxy.SvcPrinter.GetJobManagerMemoryUsageResult GetJobManagerMemoryUsage(PrinterServiceProxy.SvcPrinter.GetJobManagerMemoryUsageParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetJobManagerMemoryUsage", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetJobManagerMemoryUsageResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetJobManagerMemoryUsageResult> GetJobManagerMemoryUsageAsync(PrinterServiceProxy.SvcPrinter.GetJobManagerMemoryUsageParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetResinTanksStatus", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetResinTanksStatusResponse")]
        PrinterServiceProxy.SvcPrinter.GetResinTankStatusResult GetResinTanksStatus(PrinterServiceProxy.SvcPrinter.GetResinTankStatusParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetResinTanksStatus", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetResinTanksStatusResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetResinTankStatusResult> GetResinTanksStatusAsync(PrinterServiceProxy.SvcPrinter.GetResinTankStatusParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPffAllowedMaterials", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPffAllowedMaterialsResponse")]
        PrinterServiceProxy.SvcPrinter.GetPffAllowedMaterialsResult GetPffAllowedMaterials(PrinterServiceProxy.SvcPrinter.GetPffAllowedMaterialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPffAllowedMaterials", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPffAllowedMaterialsResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPffAllowedMaterialsResult> GetPffAllowedMaterialsAsync(PrinterServiceProxy.SvcPrinter.GetPffAllowedMaterialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/CheckPffAllowed", ReplyAction="http://tempuri.org/IPrinterConnectivity/CheckPffAllowedResponse")]
        PrinterServiceProxy.SvcPrinter.CheckPffAllowedResult CheckPffAllowed(PrinterServiceProxy.SvcPrinter.CheckPffAllowedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/CheckPffAllowed", ReplyAction="http://tempuri.org/IPrinterConnectivity/CheckPffAllowedResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.CheckPffAllowedResult> CheckPffAllowedAsync(PrinterServiceProxy.SvcPrinter.CheckPffAllowedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/CheckIsAdvancePff", ReplyAction="http://tempuri.org/IPrinterConnectivity/CheckIsAdvancePffResponse")]
        PrinterServiceProxy.SvcPrinter.CheckAdvancePffResult CheckIsAdvancePff(PrinterServiceProxy.SvcPrinter.CheckIsAdvancePffRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/CheckIsAdvancePff", ReplyAction="http://tempuri.org/IPrinterConnectivity/CheckIsAdvancePffResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.CheckAdvancePffResult> CheckIsAdvancePffAsync(PrinterServiceProxy.SvcPrinter.CheckIsAdvancePffRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetAvailableSlicers", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetAvailableSlicersResponse")]
        PrinterServiceProxy.SvcPrinter.GetAvailableSlicersResult GetAvailableSlicers(PrinterServiceProxy.SvcPrinter.GetAvailableSlicersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetAvailableSlicers", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetAvailableSlicersResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetAvailableSlicersResult> GetAvailableSlicersAsync(PrinterServiceProxy.SvcPrinter.GetAvailableSlicersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/CreateTray", ReplyAction="http://tempuri.org/IPrinterConnectivity/CreateTrayResponse")]
        PrinterServiceProxy.SvcPrinter.CreateTrayResult CreateTray(PrinterServiceProxy.SvcPrinter.CreateTrayParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/CreateTray", ReplyAction="http://tempuri.org/IPrinterConnectivity/CreateTrayResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.CreateTrayResult> CreateTrayAsync(PrinterServiceProxy.SvcPrinter.CreateTrayParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/BuildTrayFromFile", ReplyAction="http://tempuri.org/IPrinterConnectivity/BuildTrayFromFileResponse")]
        PrinterServiceProxy.SvcPrinter.BasicOperationResult BuildTrayFromFile(PrinterServiceProxy.SvcPrinter.BuildTrayBasicParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/BuildTrayFromFile", ReplyAction="http://tempuri.org/IPrinterConnectivity/BuildTrayFromFileResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.BasicOperationResult> BuildTrayFromFileAsync(PrinterServiceProxy.SvcPrinter.BuildTrayBasicParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/UpgradeJMVersion", ReplyAction="http://tempuri.org/IPrinterConnectivity/UpgradeJMVersionResponse")]
        PrinterServiceProxy.SvcPrinter.UpgradeJMVersionResponse UpgradeJMVersion(PrinterServiceProxy.SvcPrinter.UpgradeJMVersionParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/UpgradeJMVersion", ReplyAction="http://tempuri.org/IPrinterConnectivity/UpgradeJMVersionResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.UpgradeJMVersionResponse> UpgradeJMVersionAsync(PrinterServiceProxy.SvcPrinter.UpgradeJMVersionParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/Build", ReplyAction="http://tempuri.org/IPrinterConnectivity/BuildResponse")]
        PrinterServiceProxy.SvcPrinter.BuildResult Build(PrinterServiceProxy.SvcPrinter.BuildParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/Build", ReplyAction="http://tempuri.org/IPrinterConnectivity/BuildResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.BuildResult> BuildAsync(PrinterServiceProxy.SvcPrinter.BuildParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/UploadFile", ReplyAction="http://tempuri.org/IPrinterConnectivity/UploadFileResponse")]
        PrinterServiceProxy.SvcPrinter.UploadFileResult UploadFile(PrinterServiceProxy.SvcPrinter.UploadFileParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/UploadFile", ReplyAction="http://tempuri.org/IPrinterConnectivity/UploadFileResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.UploadFileResult> UploadFileAsync(PrinterServiceProxy.SvcPrinter.UploadFileParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/UploadFromUSB", ReplyAction="http://tempuri.org/IPrinterConnectivity/UploadFromUSBResponse")]
        PrinterServiceProxy.SvcPrinter.UploadFileResult UploadFromUSB(PrinterServiceProxy.SvcPrinter.UploadFromUSBParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/UploadFromUSB", ReplyAction="http://tempuri.org/IPrinterConnectivity/UploadFromUSBResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.UploadFileResult> UploadFromUSBAsync(PrinterServiceProxy.SvcPrinter.UploadFromUSBParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPrinterStatus", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPrinterStatusResponse")]
        PrinterServiceProxy.SvcPrinter.PrinterStatusResult GetPrinterStatus(PrinterServiceProxy.SvcPrinter.GetPrinterStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPrinterStatus", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPrinterStatusResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.PrinterStatusResult> GetPrinterStatusAsync(PrinterServiceProxy.SvcPrinter.GetPrinterStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPrinterStatusAndQueue", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPrinterStatusAndQueueResponse")]
        PrinterServiceProxy.SvcPrinter.PrinterStatusAndQueueResult GetPrinterStatusAndQueue(PrinterServiceProxy.SvcPrinter.GetPrinterStatusAndQueueParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPrinterStatusAndQueue", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPrinterStatusAndQueueResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.PrinterStatusAndQueueResult> GetPrinterStatusAndQueueAsync(PrinterServiceProxy.SvcPrinter.GetPrinterStatusAndQueueParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPrinterErrors", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPrinterErrorsResponse")]
        PrinterServiceProxy.SvcPrinter.GetPrinterErrorsResult GetPrinterErrors(PrinterServiceProxy.SvcPrinter.GetPrinterErrorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/GetPrinterErrors", ReplyAction="http://tempuri.org/IPrinterConnectivity/GetPrinterErrorsResponse")]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterErrorsResult> GetPrinterErrorsAsync(PrinterServiceProxy.SvcPrinter.GetPrinterErrorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/SetTimedLicense", ReplyAction="http://tempuri.org/IPrinterConnectivity/SetTimedLicenseResponse")]
        bool SetTimedLicense(bool OnOff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterConnectivity/SetTimedLicense", ReplyAction="http://tempuri.org/IPrinterConnectivity/SetTimedLicenseResponse")]
        System.Threading.Tasks.Task<bool> SetTimedLicenseAsync(bool OnOff);
    }
}
