namespace PrinterServiceProxy.SvcPrinter {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAliveParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class KeepAliveParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
        
        public KeepAliveParameters() {
        }
        
        public KeepAliveParameters(string macAddress) {
            this.macAddress = macAddress;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAliveResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class KeepAliveResult {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool isAlive;
        
        public KeepAliveResult() {
        }
        
        public KeepAliveResult(bool isAlive) {
            this.isAlive = isAlive;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterUniqueId", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterUniqueIdRequest {
        
        public GetPrinterUniqueIdRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterUniqueIdResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterUniqueIdResult {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string uniqueId;
        
        public GetPrinterUniqueIdResult() {
        }
        
        public GetPrinterUniqueIdResult(string uniqueId) {
            this.uniqueId = uniqueId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterTypeId", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterTypeIdRequest {
        
        public GetPrinterTypeIdRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterTypeIdResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterTypeIdResult {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int typeId;
        
        public GetPrinterTypeIdResult() {
        }
        
        public GetPrinterTypeIdResult(int typeId) {
            this.typeId = typeId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterName", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterNameRequest {
        
        public GetPrinterNameRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterFilesZippedResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetPrinterFilesZippedResult {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream zippedResult;
        
        public GetPrinterFilesZippedResult() {
        }
        
        public GetPrinterFilesZippedResult(System.IO.Stream zippedResult) {
            this.zippedResult = zippedResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEmbeddedFilesParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetEmbeddedFilesParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public ulong watermark;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int numOfFiles;
        
        public GetEmbeddedFilesParameters() {
        }
        
        public GetEmbeddedFilesParameters(ulong watermark, int numOfFiles) {
            this.watermark = watermark;
            this.numOfFiles = numOfFiles;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEmbeddedFilesZippedResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetEmbeddedFilesZippedResult {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream zippedResult;
        
        public GetEmbeddedFilesZippedResult() {
        }
        
        public GetEmbeddedFilesZippedResult(System.IO.Stream zippedResult) {
            this.zippedResult = zippedResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTrayImage", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetTrayImageRequest {
        
        public GetTrayImageRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SvcPrinter.IPrinterService")]
    public interface IPrinterService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        KeepAliveResult KeepAlive(KeepAliveParameters request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/KeepAlive", ReplyAction="http://tempuri.org/IPrinterService/KeepAliveResponse")]
        System.Threading.Tasks.Task<KeepAliveResult> KeepAliveAsync(KeepAliveParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        GetPrinterUniqueIdResult GetPrinterUniqueId(GetPrinterUniqueIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterUniqueId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterUniqueIdResponse")]
        System.Threading.Tasks.Task<GetPrinterUniqueIdResult> GetPrinterUniqueIdAsync(GetPrinterUniqueIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        GetPrinterTypeIdResult GetPrinterTypeId(GetPrinterTypeIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterTypeId", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterTypeIdResponse")]
        System.Threading.Tasks.Task<GetPrinterTypeIdResult> GetPrinterTypeIdAsync(GetPrinterTypeIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        GetPrinterNameResult GetPrinterName(GetPrinterNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterName", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterNameResponse")]
        System.Threading.Tasks.Task<GetPrinterNameResult> GetPrinterNameAsync(GetPrinterNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.IO.Stream GetSupportFiles();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetSupportFiles", ReplyAction="http://tempuri.org/IPrinterService/GetSupportFilesResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> GetSupportFilesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        GetPrinterFilesZippedResult GetPrinterFilesZipped(GetPrinterFilesZippedParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetPrinterFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetPrinterFilesZippedResponse")]
        System.Threading.Tasks.Task<GetPrinterFilesZippedResult> GetPrinterFilesZippedAsync(GetPrinterFilesZippedParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        GetEmbeddedFilesZippedResult GetEmbeddedParametersFilesZipped(GetEmbeddedFilesParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZipped", ReplyAction="http://tempuri.org/IPrinterService/GetEmbeddedParametersFilesZippedResponse")]
        System.Threading.Tasks.Task<GetEmbeddedFilesZippedResult> GetEmbeddedParametersFilesZippedAsync(GetEmbeddedFilesParameters request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        TrayImageResult GetTrayImage(GetTrayImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetTrayImage", ReplyAction="http://tempuri.org/IPrinterService/GetTrayImageResponse")]
        System.Threading.Tasks.Task<TrayImageResult> GetTrayImageAsync(GetTrayImageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetApiVersion", ReplyAction="http://tempuri.org/IPrinterService/GetApiVersionResponse")]
        string GetApiVersion();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetApiVersion", ReplyAction="http://tempuri.org/IPrinterService/GetApiVersionResponse")]
        System.Threading.Tasks.Task<string> GetApiVersionAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetServerInstalledVersion", ReplyAction="http://tempuri.org/IPrinterService/GetServerInstalledVersionResponse")]
        string GetServerInstalledVersion();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/GetServerInstalledVersion", ReplyAction="http://tempuri.org/IPrinterService/GetServerInstalledVersionResponse")]
        System.Threading.Tasks.Task<string> GetServerInstalledVersionAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/IsAlive", ReplyAction="http://tempuri.org/IPrinterService/IsAliveResponse")]
        bool IsAlive();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPrinterService/IsAlive", ReplyAction="http://tempuri.org/IPrinterService/IsAliveResponse")]
        System.Threading.Tasks.Task<bool> IsAliveAsync();
    }
}
