namespace PrinterServiceProxy.SvcPrinter
{
    using System;
    using System.IO;    
    


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SvcPrinter.IPrinterData")]
    public interface IPrinterData
    {
        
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

        // CODEGEN: Generating message contract since the wrapper name (KeepAliveParameters) of message KeepAliveParameters does not match the default value (KeepAlive)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        KeepAliveResult KeepAlive(KeepAliveParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        System.Threading.Tasks.Task<KeepAliveResult> KeepAliveAsync(KeepAliveParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPrinterUniqueIdRequest) of message GetPrinterUniqueIdRequest does not match the default value (GetPrinterUniqueId)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        GetPrinterUniqueIdResult GetPrinterUniqueId(GetPrinterUniqueIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        System.Threading.Tasks.Task<GetPrinterUniqueIdResult> GetPrinterUniqueIdAsync(GetPrinterUniqueIdRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPrinterTypeIdRequest) of message GetPrinterTypeIdRequest does not match the default value (GetPrinterTypeId)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        GetPrinterTypeIdResult GetPrinterTypeId(GetPrinterTypeIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        System.Threading.Tasks.Task<GetPrinterTypeIdResult> GetPrinterTypeIdAsync(GetPrinterTypeIdRequest request);

        // CODEGEN: Generating message contract since the wrapper name (GetPrinterNameRequest) of message GetPrinterNameRequest does not match the default value (GetPrinterName)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        GetPrinterNameResult GetPrinterName(GetPrinterNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        System.Threading.Tasks.Task<GetPrinterNameResult> GetPrinterNameAsync(GetPrinterNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.IO.Stream GetSupportFiles();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetSupportFilesAsync();
        
        // CODEGEN: Generating message contract since the wrapper name (GetPrinterFilesZippedParameters) of message GetPrinterFilesZippedParameters does not match the default value (GetPrinterFilesZipped)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        GetPrinterFilesZippedResult GetPrinterFilesZipped(GetPrinterFilesZippedParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        System.Threading.Tasks.Task<GetPrinterFilesZippedResult> GetPrinterFilesZippedAsync(GetPrinterFilesZippedParameters request);

        // CODEGEN: Generating message contract since the wrapper name (GetEmbeddedFilesParameters) of message GetEmbeddedFilesParameters does not match the default value (GetEmbeddedParametersFilesZipped)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        GetEmbeddedFilesZippedResult GetEmbeddedParametersFilesZipped(GetEmbeddedFilesParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        System.Threading.Tasks.Task<GetEmbeddedFilesZippedResult> GetEmbeddedParametersFilesZippedAsync(GetEmbeddedFilesParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetTrayImageRequest) of message GetTrayImageRequest does not match the default value (GetTrayImage)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        TrayImageResult GetTrayImage(GetTrayImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        System.Threading.Tasks.Task<TrayImageResult> GetTrayImageAsync(GetTrayImageRequest request);
        
        // CODEGEN: Generating message contract since the operation GetPrinterCustomValues is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/GetPrinterCustomValues", ReplyAction="http://tempuri.org/IPrinterData/GetPrinterCustomValuesResponse")]
        GetPrinterCustomValuesResult GetPrinterCustomValues(GetPrinterCustomValuesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/GetPrinterCustomValues", ReplyAction="http://tempuri.org/IPrinterData/GetPrinterCustomValuesResponse")]
        System.Threading.Tasks.Task<GetPrinterCustomValuesResult> GetPrinterCustomValuesAsync(GetPrinterCustomValuesRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReadEmbeddedParametersParameters) of message ReadEmbeddedParametersParameters does not match the default value (ReadEmbeddedParameters)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadEmbeddedParameters", ReplyAction="http://tempuri.org/IPrinterData/ReadEmbeddedParametersResponse")]
        ReadEmbeddedParametersResult ReadEmbeddedParameters(ReadEmbeddedParametersParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadEmbeddedParameters", ReplyAction="http://tempuri.org/IPrinterData/ReadEmbeddedParametersResponse")]
        System.Threading.Tasks.Task<ReadEmbeddedParametersResult> ReadEmbeddedParametersAsync(ReadEmbeddedParametersParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReadLicenseInfoParameters) of message ReadLicenseInfoParameters does not match the default value (ReadLicenseInfo)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadLicenseInfo", ReplyAction="http://tempuri.org/IPrinterData/ReadLicenseInfoResponse")]
        ReadLicenseInfoResult ReadLicenseInfo(ReadLicenseInfoParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadLicenseInfo", ReplyAction="http://tempuri.org/IPrinterData/ReadLicenseInfoResponse")]
        System.Threading.Tasks.Task<ReadLicenseInfoResult> ReadLicenseInfoAsync(ReadLicenseInfoParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReadPrinterHistoryParameters) of message ReadPrinterHistoryParameters does not match the default value (ReadPrinterHistoryData)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadPrinterHistoryData", ReplyAction="http://tempuri.org/IPrinterData/ReadPrinterHistoryDataResponse")]
        ReadPrinterHistoryResult ReadPrinterHistoryData(ReadPrinterHistoryParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadPrinterHistoryData", ReplyAction="http://tempuri.org/IPrinterData/ReadPrinterHistoryDataResponse")]
        System.Threading.Tasks.Task<ReadPrinterHistoryResult> ReadPrinterHistoryDataAsync(ReadPrinterHistoryParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (ReadPrinetrPropertiesRequest) of message ReadPrinetrPropertiesRequest does not match the default value (ReadPrinetrProperties)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadPrinetrProperties", ReplyAction="http://tempuri.org/IPrinterData/ReadPrinetrPropertiesResponse")]
        ReadPrinetrPropertiesResult ReadPrinetrProperties(ReadPrinetrPropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterData/ReadPrinetrProperties", ReplyAction="http://tempuri.org/IPrinterData/ReadPrinetrPropertiesResponse")]
        System.Threading.Tasks.Task<ReadPrinetrPropertiesResult> ReadPrinetrPropertiesAsync(ReadPrinetrPropertiesRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SvcPrinter.IPrinterQueue")]
    public interface IPrinterQueue
    {
        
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

        // CODEGEN: Generating message contract since the wrapper name (KeepAliveParameters) of message KeepAliveParameters does not match the default value (KeepAlive)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        KeepAliveResult KeepAlive(KeepAliveParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        System.Threading.Tasks.Task<KeepAliveResult> KeepAliveAsync(KeepAliveParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPrinterUniqueIdRequest) of message GetPrinterUniqueIdRequest does not match the default value (GetPrinterUniqueId)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        GetPrinterUniqueIdResult GetPrinterUniqueId(GetPrinterUniqueIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        System.Threading.Tasks.Task<GetPrinterUniqueIdResult> GetPrinterUniqueIdAsync(GetPrinterUniqueIdRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPrinterTypeIdRequest) of message GetPrinterTypeIdRequest does not match the default value (GetPrinterTypeId)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        GetPrinterTypeIdResult GetPrinterTypeId(GetPrinterTypeIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        System.Threading.Tasks.Task<GetPrinterTypeIdResult> GetPrinterTypeIdAsync(GetPrinterTypeIdRequest request);

        // CODEGEN: Generating message contract since the wrapper name (GetPrinterNameRequest) of message GetPrinterNameRequest does not match the default value (GetPrinterName)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        GetPrinterNameResult GetPrinterName(GetPrinterNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        System.Threading.Tasks.Task<GetPrinterNameResult> GetPrinterNameAsync(GetPrinterNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.IO.Stream GetSupportFiles();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetSupportFilesAsync();
        
        // CODEGEN: Generating message contract since the wrapper name (GetPrinterFilesZippedParameters) of message GetPrinterFilesZippedParameters does not match the default value (GetPrinterFilesZipped)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        GetPrinterFilesZippedResult GetPrinterFilesZipped(GetPrinterFilesZippedParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        System.Threading.Tasks.Task<GetPrinterFilesZippedResult> GetPrinterFilesZippedAsync(GetPrinterFilesZippedParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetEmbeddedFilesParameters) of message GetEmbeddedFilesParameters does not match the default value (GetEmbeddedParametersFilesZipped)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        GetEmbeddedFilesZippedResult GetEmbeddedParametersFilesZipped(GetEmbeddedFilesParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        System.Threading.Tasks.Task<GetEmbeddedFilesZippedResult> GetEmbeddedParametersFilesZippedAsync(GetEmbeddedFilesParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetTrayImageRequest) of message GetTrayImageRequest does not match the default value (GetTrayImage)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        TrayImageResult GetTrayImage(GetTrayImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        System.Threading.Tasks.Task<TrayImageResult> GetTrayImageAsync(GetTrayImageRequest request);
        
        // CODEGEN: Generating message contract since the operation JobStop is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobStop", ReplyAction="http://tempuri.org/IPrinterQueue/JobStopResponse")]
        JobOperationResult JobStop(JobSpecificBaseParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobStop", ReplyAction="http://tempuri.org/IPrinterQueue/JobStopResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobStopAsync(JobSpecificBaseParameters request);
        
        // CODEGEN: Generating message contract since the operation JobRestart is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobRestart", ReplyAction="http://tempuri.org/IPrinterQueue/JobRestartResponse")]
        JobOperationResult JobRestart(JobSpecificRestartParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobRestart", ReplyAction="http://tempuri.org/IPrinterQueue/JobRestartResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobRestartAsync(JobSpecificRestartParameters request);
        
        // CODEGEN: Generating message contract since the operation JobResume is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobResume", ReplyAction="http://tempuri.org/IPrinterQueue/JobResumeResponse")]
        JobOperationResult JobResume(JobSpecificResumeParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobResume", ReplyAction="http://tempuri.org/IPrinterQueue/JobResumeResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobResumeAsync(JobSpecificResumeParameters request);
        
        // CODEGEN: Generating message contract since the operation JobSetNewStartDelay is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobSetNewStartDelay", ReplyAction="http://tempuri.org/IPrinterQueue/JobSetNewStartDelayResponse")]
        JobOperationResult JobSetNewStartDelay(JobSpecificRescheduleParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobSetNewStartDelay", ReplyAction="http://tempuri.org/IPrinterQueue/JobSetNewStartDelayResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobSetNewStartDelayAsync(JobSpecificRescheduleParameters request);
        
        // CODEGEN: Generating message contract since the operation JobDelete is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobDelete", ReplyAction="http://tempuri.org/IPrinterQueue/JobDeleteResponse")]
        JobDeleteResult JobDelete(JobDeleteParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobDelete", ReplyAction="http://tempuri.org/IPrinterQueue/JobDeleteResponse")]
        System.Threading.Tasks.Task<JobDeleteResult> JobDeleteAsync(JobDeleteParameters request);
        
        // CODEGEN: Generating message contract since the operation JobMoveUp is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveUp", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveUpResponse")]
        JobOperationResult JobMoveUp(JobSpecificBaseParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveUp", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveUpResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobMoveUpAsync(JobSpecificBaseParameters request);
        
        // CODEGEN: Generating message contract since the operation JobMoveDown is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveDown", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveDownResponse")]
        JobOperationResult JobMoveDown(JobSpecificBaseParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveDown", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveDownResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobMoveDownAsync(JobSpecificBaseParameters request);
        
        // CODEGEN: Generating message contract since the operation JobMoveTop is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveTop", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveTopResponse")]
        JobOperationResult JobMoveTop(JobSpecificBaseParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveTop", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveTopResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobMoveTopAsync(JobSpecificBaseParameters request);
        
        // CODEGEN: Generating message contract since the operation JobMoveBottom is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveBottom", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveBottomResponse")]
        JobOperationResult JobMoveBottom(JobSpecificBaseParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/JobMoveBottom", ReplyAction="http://tempuri.org/IPrinterQueue/JobMoveBottomResponse")]
        System.Threading.Tasks.Task<JobOperationResult> JobMoveBottomAsync(JobSpecificBaseParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetJobsListParameters) of message GetJobsListParameters does not match the default value (GetJobList)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobList", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobListResponse")]
        GetJobsListResult GetJobList(GetJobsListParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobList", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobListResponse")]
        System.Threading.Tasks.Task<GetJobsListResult> GetJobListAsync(GetJobsListParameters request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetJobsListParameters) of message GetJobsListParameters does not match the default value (GetJobsWithStatusList)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobsWithStatusList", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobsWithStatusListResponse")]
        GetJobsListResult GetJobsWithStatusList(GetJobsListParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobsWithStatusList", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobsWithStatusListResponse")]
        System.Threading.Tasks.Task<GetJobsListResult> GetJobsWithStatusListAsync(GetJobsListParameters request);
        
        // CODEGEN: Generating message contract since the operation GetJobStatus is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobStatus", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobStatusResponse")]
        JobSpoolerStatusResult GetJobStatus(JobSpecificBaseParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobStatus", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobStatusResponse")]
        System.Threading.Tasks.Task<JobSpoolerStatusResult> GetJobStatusAsync(JobSpecificBaseParameters request);
        
        // CODEGEN: Generating message contract since the operation GetJobSnapshot is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobSnapshot", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobSnapshotResponse")]
        JobSnapshotResult GetJobSnapshot(JobSpecificBaseParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/GetJobSnapshot", ReplyAction="http://tempuri.org/IPrinterQueue/GetJobSnapshotResponse")]
        System.Threading.Tasks.Task<JobSnapshotResult> GetJobSnapshotAsync(JobSpecificBaseParameters request);
        
        // CODEGEN: Generating message contract since the operation ClearQueue is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/ClearQueue", ReplyAction="http://tempuri.org/IPrinterQueue/ClearQueueResponse")]
        ClearQueueResult ClearQueue(ClientData request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterQueue/ClearQueue", ReplyAction="http://tempuri.org/IPrinterQueue/ClearQueueResponse")]
        System.Threading.Tasks.Task<ClearQueueResult> ClearQueueAsync(ClientData request);
    }
}
