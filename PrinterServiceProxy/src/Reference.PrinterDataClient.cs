namespace PrinterServiceProxy.SvcPrinter {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadPrinterHistoryParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadPrinterHistoryParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string WaterMark;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int limit;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string macAddress;
        
        public ReadPrinterHistoryParameters() {
        }
        
        public ReadPrinterHistoryParameters(string WaterMark, int limit, string macAddress) {
            this.WaterMark = WaterMark;
            this.limit = limit;
            this.macAddress = macAddress;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadPrinterHistoryResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadPrinterHistoryResult {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public PrinterHistoryParameters PrinterHistoryParameters;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string WaterMark;
        
        public ReadPrinterHistoryResult() {
        }
        
        public ReadPrinterHistoryResult(PrinterHistoryParameters PrinterHistoryParameters, string WaterMark) {
            this.PrinterHistoryParameters = PrinterHistoryParameters;
            this.WaterMark = WaterMark;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadPrinetrPropertiesResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadPrinetrPropertiesResult {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool Result;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string ErrorMsg;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public PrinetrPropertiesClass PrinetrPropertiesClass;
        
        public ReadPrinetrPropertiesResult() {
        }
        
        public ReadPrinetrPropertiesResult(bool Result, string ErrorMsg, PrinetrPropertiesClass PrinetrPropertiesClass) {
            this.Result = Result;
            this.ErrorMsg = ErrorMsg;
            this.PrinetrPropertiesClass = PrinetrPropertiesClass;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PrinterDataClient : System.ServiceModel.ClientBase<IPrinterData>, IPrinterData {
        
        public PrinterDataClient() {
        }
        
        public PrinterDataClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PrinterDataClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PrinterDataClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PrinterDataClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool IsAlive() {
            return base.Channel.IsAlive();
        }
        
        public System.Threading.Tasks.Task<bool> IsAliveAsync() {
            return base.Channel.IsAliveAsync();
        }
        
        public string GetApiVersion() {
            return base.Channel.GetApiVersion();
        }
        
        public System.Threading.Tasks.Task<string> GetApiVersionAsync() {
            return base.Channel.GetApiVersionAsync();
        }
        
        public string GetServerInstalledVersion() {
            return base.Channel.GetServerInstalledVersion();
        }
        
        public System.Threading.Tasks.Task<string> GetServerInstalledVersionAsync() {
            return base.Channel.GetServerInstalledVersionAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        KeepAliveResult IPrinterData.KeepAlive(KeepAliveParameters request) {
            return base.Channel.KeepAlive(request);
        }
        
        public bool KeepAlive(string macAddress) {
            KeepAliveParameters inValue = new KeepAliveParameters();
            inValue.macAddress = macAddress;
            KeepAliveResult retVal = ((IPrinterData)(this)).KeepAlive(inValue);
            return retVal.isAlive;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<KeepAliveResult> IPrinterData.KeepAliveAsync(KeepAliveParameters request) {
            return base.Channel.KeepAliveAsync(request);
        }
        
        public System.Threading.Tasks.Task<KeepAliveResult> KeepAliveAsync(string macAddress) {
            KeepAliveParameters inValue = new KeepAliveParameters();
            inValue.macAddress = macAddress;
            return ((IPrinterData)(this)).KeepAliveAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPrinterUniqueIdResult IPrinterData.GetPrinterUniqueId(GetPrinterUniqueIdRequest request) {
            return base.Channel.GetPrinterUniqueId(request);
        }
        
        public string GetPrinterUniqueId() {
            GetPrinterUniqueIdRequest inValue = new GetPrinterUniqueIdRequest();
            GetPrinterUniqueIdResult retVal = ((IPrinterData)(this)).GetPrinterUniqueId(inValue);
            return retVal.uniqueId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPrinterUniqueIdResult> IPrinterData.GetPrinterUniqueIdAsync(GetPrinterUniqueIdRequest request) {
            return base.Channel.GetPrinterUniqueIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPrinterUniqueIdResult> GetPrinterUniqueIdAsync() {
            GetPrinterUniqueIdRequest inValue = new GetPrinterUniqueIdRequest();
            return ((IPrinterData)(this)).GetPrinterUniqueIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPrinterTypeIdResult IPrinterData.GetPrinterTypeId(GetPrinterTypeIdRequest request) {
            return base.Channel.GetPrinterTypeId(request);
        }
        
        public int GetPrinterTypeId() {
            GetPrinterTypeIdRequest inValue = new GetPrinterTypeIdRequest();
            GetPrinterTypeIdResult retVal = ((IPrinterData)(this)).GetPrinterTypeId(inValue);
            return retVal.typeId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPrinterTypeIdResult> IPrinterData.GetPrinterTypeIdAsync(GetPrinterTypeIdRequest request) {
            return base.Channel.GetPrinterTypeIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPrinterTypeIdResult> GetPrinterTypeIdAsync() {
            GetPrinterTypeIdRequest inValue = new GetPrinterTypeIdRequest();
            return ((IPrinterData)(this)).GetPrinterTypeIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPrinterNameResult IPrinterData.GetPrinterName(GetPrinterNameRequest request) {
            return base.Channel.GetPrinterName(request);
        }
        
        public bool GetPrinterName(out string machineDisplayName, out string machineName) {
            GetPrinterNameRequest inValue = new GetPrinterNameRequest();
            GetPrinterNameResult retVal = ((IPrinterData)(this)).GetPrinterName(inValue);
            machineDisplayName = retVal.machineDisplayName;
            machineName = retVal.machineName;
            return retVal.result;
        }
        
        public System.Threading.Tasks.Task<GetPrinterNameResult> GetPrinterNameAsync(GetPrinterNameRequest request) {
            return base.Channel.GetPrinterNameAsync(request);
        }
        
        public System.IO.Stream GetSupportFiles() {
            return base.Channel.GetSupportFiles();
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> GetSupportFilesAsync() {
            return base.Channel.GetSupportFilesAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPrinterFilesZippedResult IPrinterData.GetPrinterFilesZipped(GetPrinterFilesZippedParameters request) {
            return base.Channel.GetPrinterFilesZipped(request);
        }
        
        public System.IO.Stream GetPrinterFilesZipped(System.Collections.Generic.List<string> pathsToCollect, ulong watermark) {
            GetPrinterFilesZippedParameters inValue = new GetPrinterFilesZippedParameters();
            inValue.pathsToCollect = pathsToCollect;
            inValue.watermark = watermark;
            GetPrinterFilesZippedResult retVal = ((IPrinterData)(this)).GetPrinterFilesZipped(inValue);
            return retVal.zippedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetPrinterFilesZippedResult> IPrinterData.GetPrinterFilesZippedAsync(GetPrinterFilesZippedParameters request) {
            return base.Channel.GetPrinterFilesZippedAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPrinterFilesZippedResult> GetPrinterFilesZippedAsync(System.Collections.Generic.List<string> pathsToCollect, ulong watermark) {
            GetPrinterFilesZippedParameters inValue = new GetPrinterFilesZippedParameters();
            inValue.pathsToCollect = pathsToCollect;
            inValue.watermark = watermark;
            return ((IPrinterData)(this)).GetPrinterFilesZippedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetEmbeddedFilesZippedResult IPrinterData.GetEmbeddedParametersFilesZipped(GetEmbeddedFilesParameters request) {
            return base.Channel.GetEmbeddedParametersFilesZipped(request);
        }
        
        public System.IO.Stream GetEmbeddedParametersFilesZipped(int numOfFiles, ulong watermark) {
            GetEmbeddedFilesParameters inValue = new GetEmbeddedFilesParameters();
            inValue.numOfFiles = numOfFiles;
            inValue.watermark = watermark;
            GetEmbeddedFilesZippedResult retVal = ((IPrinterData)(this)).GetEmbeddedParametersFilesZipped(inValue);
            return retVal.zippedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetEmbeddedFilesZippedResult> IPrinterData.GetEmbeddedParametersFilesZippedAsync(GetEmbeddedFilesParameters request) {
            return base.Channel.GetEmbeddedParametersFilesZippedAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetEmbeddedFilesZippedResult> GetEmbeddedParametersFilesZippedAsync(int numOfFiles, ulong watermark) {
            GetEmbeddedFilesParameters inValue = new GetEmbeddedFilesParameters();
            inValue.numOfFiles = numOfFiles;
            inValue.watermark = watermark;
            return ((IPrinterData)(this)).GetEmbeddedParametersFilesZippedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        TrayImageResult IPrinterData.GetTrayImage(GetTrayImageRequest request) {
            return base.Channel.GetTrayImage(request);
        }
        
        public bool GetTrayImage(out string trayImage) {
            GetTrayImageRequest inValue = new GetTrayImageRequest();
            TrayImageResult retVal = ((IPrinterData)(this)).GetTrayImage(inValue);
            trayImage = retVal.trayImage;
            return retVal.success;
        }
        
        public System.Threading.Tasks.Task<TrayImageResult> GetTrayImageAsync(GetTrayImageRequest request) {
            return base.Channel.GetTrayImageAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPrinterCustomValuesResult IPrinterData.GetPrinterCustomValues(GetPrinterCustomValuesRequest request) {
            return base.Channel.GetPrinterCustomValues(request);
        }
        
        public System.Collections.Generic.List<CustomValuesTable> GetPrinterCustomValues(out string CustomValuesPerTableZipJSON) {
            GetPrinterCustomValuesRequest inValue = new GetPrinterCustomValuesRequest();
            GetPrinterCustomValuesResult retVal = ((IPrinterData)(this)).GetPrinterCustomValues(inValue);
            CustomValuesPerTableZipJSON = retVal.CustomValuesPerTableZipJSON;
            return retVal.CustomValuesPerTable;
        }
        
        public System.Threading.Tasks.Task<GetPrinterCustomValuesResult> GetPrinterCustomValuesAsync(GetPrinterCustomValuesRequest request) {
            return base.Channel.GetPrinterCustomValuesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReadEmbeddedParametersResult IPrinterData.ReadEmbeddedParameters(ReadEmbeddedParametersParameters request) {
            return base.Channel.ReadEmbeddedParameters(request);
        }
        
        public EmbeddedParameters ReadEmbeddedParameters(string macAddress, int JobTypeId) {
            ReadEmbeddedParametersParameters inValue = new ReadEmbeddedParametersParameters();
            inValue.macAddress = macAddress;
            inValue.JobTypeId = JobTypeId;
            ReadEmbeddedParametersResult retVal = ((IPrinterData)(this)).ReadEmbeddedParameters(inValue);
            return retVal.emParams;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReadEmbeddedParametersResult> IPrinterData.ReadEmbeddedParametersAsync(ReadEmbeddedParametersParameters request) {
            return base.Channel.ReadEmbeddedParametersAsync(request);
        }
        
        public System.Threading.Tasks.Task<ReadEmbeddedParametersResult> ReadEmbeddedParametersAsync(string macAddress, int JobTypeId) {
            ReadEmbeddedParametersParameters inValue = new ReadEmbeddedParametersParameters();
            inValue.macAddress = macAddress;
            inValue.JobTypeId = JobTypeId;
            return ((IPrinterData)(this)).ReadEmbeddedParametersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReadLicenseInfoResult IPrinterData.ReadLicenseInfo(ReadLicenseInfoParameters request) {
            return base.Channel.ReadLicenseInfo(request);
        }
        
        public LicenseInfoClass ReadLicenseInfo(string macAddress) {
            ReadLicenseInfoParameters inValue = new ReadLicenseInfoParameters();
            inValue.macAddress = macAddress;
            ReadLicenseInfoResult retVal = ((IPrinterData)(this)).ReadLicenseInfo(inValue);
            return retVal.LicenseInfoClass;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReadLicenseInfoResult> IPrinterData.ReadLicenseInfoAsync(ReadLicenseInfoParameters request) {
            return base.Channel.ReadLicenseInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<ReadLicenseInfoResult> ReadLicenseInfoAsync(string macAddress) {
            ReadLicenseInfoParameters inValue = new ReadLicenseInfoParameters();
            inValue.macAddress = macAddress;
            return ((IPrinterData)(this)).ReadLicenseInfoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReadPrinterHistoryResult IPrinterData.ReadPrinterHistoryData(ReadPrinterHistoryParameters request) {
            return base.Channel.ReadPrinterHistoryData(request);
        }
        
        public PrinterHistoryParameters ReadPrinterHistoryData(ref string WaterMark, int limit, string macAddress) {
            ReadPrinterHistoryParameters inValue = new ReadPrinterHistoryParameters();
            inValue.WaterMark = WaterMark;
            inValue.limit = limit;
            inValue.macAddress = macAddress;
            ReadPrinterHistoryResult retVal = ((IPrinterData)(this)).ReadPrinterHistoryData(inValue);
            WaterMark = retVal.WaterMark;
            return retVal.PrinterHistoryParameters;
        }
        
        public System.Threading.Tasks.Task<ReadPrinterHistoryResult> ReadPrinterHistoryDataAsync(ReadPrinterHistoryParameters request) {
            return base.Channel.ReadPrinterHistoryDataAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReadPrinetrPropertiesResult IPrinterData.ReadPrinetrProperties(ReadPrinetrPropertiesRequest request) {
            return base.Channel.ReadPrinetrProperties(request);
        }
        
        public bool ReadPrinetrProperties(out string ErrorMsg, out PrinetrPropertiesClass PrinetrPropertiesClass) {
            ReadPrinetrPropertiesRequest inValue = new ReadPrinetrPropertiesRequest();
            ReadPrinetrPropertiesResult retVal = ((IPrinterData)(this)).ReadPrinetrProperties(inValue);
            ErrorMsg = retVal.ErrorMsg;
            PrinetrPropertiesClass = retVal.PrinetrPropertiesClass;
            return retVal.Result;
        }
        
        public System.Threading.Tasks.Task<ReadPrinetrPropertiesResult> ReadPrinetrPropertiesAsync(ReadPrinetrPropertiesRequest request) {
            return base.Channel.ReadPrinetrPropertiesAsync(request);
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobSpecificRestartParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobSpecificRestartParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string hostName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string jobToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string macAddress;
        
        public JobSpecificRestartParameters() {
        }
        
        public JobSpecificRestartParameters(string hostName, string jobToken, string macAddress) {
            this.hostName = hostName;
            this.jobToken = jobToken;
            this.macAddress = macAddress;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobSpecificResumeParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobSpecificResumeParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string jobToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public uint sliceNo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string macAddress;
        
        public JobSpecificResumeParameters() {
        }
        
        public JobSpecificResumeParameters(string jobToken, uint sliceNo, string macAddress) {
            this.jobToken = jobToken;
            this.sliceNo = sliceNo;
            this.macAddress = macAddress;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="JobSpecificRescheduleParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class JobSpecificRescheduleParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string jobToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int newStartTime;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string macAddress;
        
        public JobSpecificRescheduleParameters() {
        }
        
        public JobSpecificRescheduleParameters(string jobToken, int newStartTime, string macAddress) {
            this.jobToken = jobToken;
            this.newStartTime = newStartTime;
            this.macAddress = macAddress;
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetJobsListParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetJobsListParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Nullable<int> numberOfArchivedJobs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public bool fetchSnapshots;
        
        public GetJobsListParameters() {
        }
        
        public GetJobsListParameters(string macAddress, System.Nullable<int> numberOfArchivedJobs, bool fetchSnapshots) {
            this.macAddress = macAddress;
            this.numberOfArchivedJobs = numberOfArchivedJobs;
            this.fetchSnapshots = fetchSnapshots;
        }
    }
}
