// Proxy types of the job manager's contracts (012 over 053), in the form svcutil gives them: message
// contracts by their wire names, data contracts by their data contract names and namespaces.
namespace PrinterServiceProxy.SvcPrinter {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterStatus", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterStatusRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterErrors", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterErrorsRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPffAllowedMaterials", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPffAllowedMaterialsRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckPffAllowed", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CheckPffAllowedRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckIsAdvancePff", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CheckIsAdvancePffRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAvailableSlicers", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetAvailableSlicersRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadPrinetrProperties", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadPrinetrPropertiesRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeJMVersionResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpgradeJMVersionResponse {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ClientData", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ClientData {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobSpecificBaseParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobSpecificBaseParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string jobToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string macAddress;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobDeleteParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobDeleteParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string jobId;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadLicenseInfoParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadLicenseInfoParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetResinTankStatusParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetResinTankStatusParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterStatusAndQueueParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterStatusAndQueueParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Nullable<int> numberOfArchivedJobs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public bool fetchSnapshots;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetJobManagerMemoryUsageParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetJobManagerMemoryUsageParameters {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeJMVersionParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpgradeJMVersionParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string jmToken;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadFromUSBParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UploadFromUSBParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string objzfPath;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobOperationResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobOperationResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eErrorCode result;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobDeleteResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobDeleteResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eErrorCode result;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ClearQueueResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ClearQueueResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eErrorCode result;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetJobsListResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetJobsListResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Collections.Generic.List<JobDescriptorExtern> jobs;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobSpoolerStatusResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobSpoolerStatusResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public JobStatusExtern status;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobSnapshotResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobSnapshotResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public JobSnapshotStream snapshot;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadLicenseInfoResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadLicenseInfoResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public LicenseInfoClass LicenseInfoClass;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetResinTankStatusResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetResinTankStatusResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Collections.Generic.List<ResinTank> resinTanks;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PrinterStatusResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class PrinterStatusResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public ePrinterStatus printerStatus;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PrinterStatusAndQueueResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class PrinterStatusAndQueueResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public ePrinterStatus printerStatus;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Collections.Generic.List<ServerError> printerErrors;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public System.Collections.Generic.List<RaygunError> raygunErrors;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public System.Collections.Generic.List<ResinTank> resinTanks;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public System.Collections.Generic.List<JobDescriptorExtern> jobs;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterErrorsResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterErrorsResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Collections.Generic.List<ServerError> printerErrors;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPffAllowedMaterialsResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPffAllowedMaterialsResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Collections.Generic.List<string> allowedMaterials;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckPffAllowedResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CheckPffAllowedResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool pffAllowed;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckAdvancePffResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CheckAdvancePffResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool isAdvancePff;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAvailableSlicersResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetAvailableSlicersResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Collections.Generic.Dictionary<string, uint> availableSlicers;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateTrayResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CreateTrayResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public TrayNode tray;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetJobManagerMemoryUsageResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetJobManagerMemoryUsageResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public long jmMemoryUsage;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobDescriptorExtern", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Messages")]
    public partial class JobDescriptorExtern {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ActualPrintEndTime { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ActualPrintStartTime { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<MaterialConsumption> CurrentConsumptions { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorCodeKey { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan EstimatedDuration { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<System.Tuple<string, float, string>> EstimatedModelConsumptions { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<System.Tuple<string, float, string>> EstimatedSupportConsumptions { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan EstimatedTimeRemaining { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDistributedPrintMode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMissingJobFile { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public JobStatusExtern JobStatus { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Mode { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModeString { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Owner { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int QueueOrder { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eTrayState Status { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<System.Tuple<long, eTrayState, string>> StatusHistoryList { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TrayId { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TrayName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public JobSnapshotStream TraySnapshotInBytes { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, RGBAColor>> UsedMaterialColors { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float WasteEstimationInGrams { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobStatusExtern", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Messages")]
    public partial class JobStatusExtern {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CurrentSliceNum { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan EstimatedDuration { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eTrayState Status { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalNumSlices { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobSnapshotStream", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Messages")]
    public partial class JobSnapshotStream {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Length { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Stream { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaterialConsumption", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.JobMgmt")]
    public partial class MaterialConsumption {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaterialDisplayName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MaterialName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Quantity { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrinetrPropertiesClass", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
    public partial class PrinetrPropertiesClass {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CustomValuesPerTableZipJSON { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.KeyValuePair<string, string>[] GenericProperties { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineDisplayName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmbeddedParameters PrinterEmbeddedParameters { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicenseInfoClass PrinterLicenseInfo { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PrinterTypeId { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrinterUniqueId { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrinterHistoryParameters", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
    public partial class PrinterHistoryParameters {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<PrinterHistoryParameters.PrinterHistoryParametersSet> PrinterHistoryParametersSetData { get; set; }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="PrinterHistoryParameters.PrinterHistoryParametersSet", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
        public partial class PrinterHistoryParametersSet {
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string CompletionStatus { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string CompletionStatusText { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public long DurationActual { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public long DurationEstimated { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public ulong EndTime { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Id { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsMissingJobFile { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Name { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Owner { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public uint PrintModeTypeId { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string PrintModeTypeName { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public ulong StartTime { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public float WasteEstimationInGrams { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<HistoryPrintJobMaterialBatchData> jobMaterialsBatchData { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<HistoryPrintJobModel> jobModels { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.Collections.Generic.List<HistoryPrintJobResin> resinsList { get; set; }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="PrinterHistoryParameters.HistoryPrintJobModel", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
        public partial class HistoryPrintJobModel {
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Name { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int Quantity { get; set; }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="PrinterHistoryParameters.HistoryPrintJobResin", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
        public partial class HistoryPrintJobResin {
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsSupport { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Name { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public double UsageActual { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public double UsageEstimated { get; set; }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="PrinterHistoryParameters.HistoryPrintJobMaterialBatchData", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.General")]
        public partial class HistoryPrintJobMaterialBatchData {
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string BatchNumber { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public bool IsSupport { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string MaterialName { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string MtlNumber { get; set; }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string TagId { get; set; }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomValuesTable", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Database")]
    public partial class CustomValuesTable {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> KeyValuePerRow { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TableName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Version { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BaseResin", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public abstract partial class BaseResin {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanAssignToModel { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeCoated { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeUsedAsCoating { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultGridStyle { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ForceHollow { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsArtificialResin { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsHollowSupported { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsReleased { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> ReleasedAtEpochUtc { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResinFamily { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResinPrimary { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ShoreA { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public eResinType Type { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RGBAResin", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public partial class RGBAResin : BaseResin {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RGBAColor ActualResinColor { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RGBAColor ResinColor { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActualRGBAResin", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public abstract partial class ActualRGBAResin : RGBAResin {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPrintable { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaterialResin", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public partial class MaterialResin : ActualRGBAResin {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseInDmOnly { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SupportResin", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public partial class SupportResin : ActualRGBAResin {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsGridModifiable { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float carpetDilationMM { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DigitalMaterialResin", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public partial class DigitalMaterialResin : ActualRGBAResin {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DigitalMaterialResinCombination", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public partial class DigitalMaterialResinCombination {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DigitalMaterialResin> DigitalResins { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<MaterialResin> Resins { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoreALevel", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Helpers.Resins")]
    public partial class ShoreALevel {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultGridStyle { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double PropertiesRandom { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ShoreId { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ShoreLevel { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShoreName { get; set; }
    }
}
