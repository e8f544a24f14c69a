namespace PrinterServiceProxy.SvcPrinter {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterNameResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetPrinterNameResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool result;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string machineDisplayName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string machineName;

        public GetPrinterNameResult() {
        }
        
        public GetPrinterNameResult(bool result, string machineDisplayName, string machineName) {
            this.result = result;
            this.machineDisplayName = machineDisplayName;
            this.machineName = machineName;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterFilesZippedParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetPrinterFilesZippedParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Collections.Generic.List<string> pathsToCollect;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public ulong watermark;
        
        public GetPrinterFilesZippedParameters() {
        }
        
        public GetPrinterFilesZippedParameters(System.Collections.Generic.List<string> pathsToCollect, ulong watermark) {
            this.pathsToCollect = pathsToCollect;
            this.watermark = watermark;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TrayImageResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class TrayImageResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool success;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string trayImage;
        
        public TrayImageResult() {
        }
        
        public TrayImageResult(bool success, string trayImage) {
            this.success = success;
            this.trayImage = trayImage;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateTrayParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class CreateTrayParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string trayToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int printingMode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string hostName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public bool isEmptyTray;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string trayName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int trayFlags;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public int printStartDelaySeconds;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public float WasteEstimationInGrams;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=9)]
        public int numberOfCopies;
        
        public CreateTrayParameters() {
        }
        
        public CreateTrayParameters(string macAddress, string trayToken, int printingMode, string hostName, bool isEmptyTray, string trayName, int trayFlags, int printStartDelaySeconds, float WasteEstimationInGrams, int numberOfCopies) {
            this.macAddress = macAddress;
            this.trayToken = trayToken;
            this.printingMode = printingMode;
            this.hostName = hostName;
            this.isEmptyTray = isEmptyTray;
            this.trayName = trayName;
            this.trayFlags = trayFlags;
            this.printStartDelaySeconds = printStartDelaySeconds;
            this.WasteEstimationInGrams = WasteEstimationInGrams;
            this.numberOfCopies = numberOfCopies;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BuildTrayBasicParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class BuildTrayBasicParameters {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string trayToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int printingMode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string hostName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string trayName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public int trayFlags;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int printStartDelaySeconds;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=7)]
        public float WasteEstimationInGrams;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=8)]
        public int numberOfCopies;
        
        public BuildTrayBasicParameters() {
        }
        
        public BuildTrayBasicParameters(string macAddress, string trayToken, int printingMode, string hostName, string trayName, int trayFlags, int printStartDelaySeconds, float WasteEstimationInGrams, int numberOfCopies) {
            this.macAddress = macAddress;
            this.trayToken = trayToken;
            this.printingMode = printingMode;
            this.hostName = hostName;
            this.trayName = trayName;
            this.trayFlags = trayFlags;
            this.printStartDelaySeconds = printStartDelaySeconds;
            this.WasteEstimationInGrams = WasteEstimationInGrams;
            this.numberOfCopies = numberOfCopies;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BasicOperationResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class BasicOperationResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool isSuccess;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string jobId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errorMessage;
        
        public BasicOperationResult() {
        }
        
        public BasicOperationResult(bool isSuccess, string jobId, string errorMessage) {
            this.isSuccess = isSuccess;
            this.jobId = jobId;
            this.errorMessage = errorMessage;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BuildParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class BuildParameters {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string trayId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int printQuality;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string trayName;
        
        public BuildParameters() {
        }
        
        public BuildParameters(string macAddress, string trayId, int printQuality, string trayName) {
            this.macAddress = macAddress;
            this.trayId = trayId;
            this.printQuality = printQuality;
            this.trayName = trayName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BuildResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class BuildResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eErrorCode errNo;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public bool isSuccess;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string jobId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string errorMessage;
        
        public BuildResult() {
        }
        
        public BuildResult(eErrorCode errNo, bool isSuccess, string jobId, string errorMessage) {
            this.errNo = errNo;
            this.isSuccess = isSuccess;
            this.jobId = jobId;
            this.errorMessage = errorMessage;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadFileParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UploadFileParameters {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string fileCheckSum;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string fileName;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long fileSize;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string fileTypeKey;

        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string macAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream fileStream;
        
        public UploadFileParameters() {
        }
        
        public UploadFileParameters(string fileCheckSum, string fileName, long fileSize, string fileTypeKey, string macAddress, System.IO.Stream fileStream) {
            this.fileCheckSum = fileCheckSum;
            this.fileName = fileName;
            this.fileSize = fileSize;
            this.fileTypeKey = fileTypeKey;
            this.macAddress = macAddress;
            this.fileStream = fileStream;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadFileResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UploadFileResult {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public eUploadFileError errorCode;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string fileToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public bool operationSucceeded;
        
        public UploadFileResult() {
        }
        
        public UploadFileResult(eUploadFileError errorCode, string fileToken, bool operationSucceeded) {
            this.errorCode = errorCode;
            this.fileToken = fileToken;
            this.operationSucceeded = operationSucceeded;
        }
    }
}
