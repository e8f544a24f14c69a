namespace PrinterServiceProxy.SvcPrinter {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PrinterServiceClient : System.ServiceModel.ClientBase<PrinterServiceProxy.SvcPrinter.IPrinterService>, PrinterServiceProxy.SvcPrinter.IPrinterService {
        public PrinterServiceClient() {
        }
        
        public PrinterServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PrinterServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PrinterServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PrinterServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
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
        PrinterServiceProxy.SvcPrinter.KeepAliveResult PrinterServiceProxy.SvcPrinter.IPrinterService.KeepAlive(PrinterServiceProxy.SvcPrinter.KeepAliveParameters request) {
            return base.Channel.KeepAlive(request);
        }
        
        public bool KeepAlive(string macAddress) {
            PrinterServiceProxy.SvcPrinter.KeepAliveParameters inValue = new PrinterServiceProxy.SvcPrinter.KeepAliveParameters();
            inValue.macAddress = macAddress;
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).KeepAlive(inValue).isAlive;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.KeepAliveResult> PrinterServiceProxy.SvcPrinter.IPrinterService.KeepAliveAsync(PrinterServiceProxy.SvcPrinter.KeepAliveParameters request) {
            return base.Channel.KeepAliveAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.KeepAliveResult> KeepAliveAsync(string macAddress) {
            PrinterServiceProxy.SvcPrinter.KeepAliveParameters inValue = new PrinterServiceProxy.SvcPrinter.KeepAliveParameters();
            inValue.macAddress = macAddress;
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).KeepAliveAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdResult PrinterServiceProxy.SvcPrinter.IPrinterService.GetPrinterUniqueId(PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest request) {
            return base.Channel.GetPrinterUniqueId(request);
        }
        
        public string GetPrinterUniqueId() {
            PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest inValue = new PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest();
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetPrinterUniqueId(inValue).uniqueId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdResult> PrinterServiceProxy.SvcPrinter.IPrinterService.GetPrinterUniqueIdAsync(PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest request) {
            return base.Channel.GetPrinterUniqueIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdResult> GetPrinterUniqueIdAsync() {
            PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest inValue = new PrinterServiceProxy.SvcPrinter.GetPrinterUniqueIdRequest();
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetPrinterUniqueIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdResult PrinterServiceProxy.SvcPrinter.IPrinterService.GetPrinterTypeId(PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest request) {
            return base.Channel.GetPrinterTypeId(request);
        }
        
        public int GetPrinterTypeId() {
            PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest inValue = new PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest();
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetPrinterTypeId(inValue).typeId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdResult> PrinterServiceProxy.SvcPrinter.IPrinterService.GetPrinterTypeIdAsync(PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest request) {
            return base.Channel.GetPrinterTypeIdAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdResult> GetPrinterTypeIdAsync() {
            PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest inValue = new PrinterServiceProxy.SvcPrinter.GetPrinterTypeIdRequest();
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetPrinterTypeIdAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrinterServiceProxy.SvcPrinter.GetPrinterNameResult PrinterServiceProxy.SvcPrinter.IPrinterService.GetPrinterName(PrinterServiceProxy.SvcPrinter.GetPrinterNameRequest request) {
            return base.Channel.GetPrinterName(request);
        }
        
        public bool GetPrinterName(out string machineDisplayName, out string machineName) {
            PrinterServiceProxy.SvcPrinter.GetPrinterNameRequest inValue = new PrinterServiceProxy.SvcPrinter.GetPrinterNameRequest();
            PrinterServiceProxy.SvcPrinter.GetPrinterNameResult retVal = ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetPrinterName(inValue);
            machineDisplayName = retVal.machineDisplayName;
            machineName = retVal.machineName;
            return retVal.result;
        }
        
        public System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterNameResult> GetPrinterNameAsync(PrinterServiceProxy.SvcPrinter.GetPrinterNameRequest request) {
            return base.Channel.GetPrinterNameAsync(request);
        }
        
        public System.IO.Stream GetSupportFiles() {
            return base.Channel.GetSupportFiles();
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> GetSupportFilesAsync() {
            return base.Channel.GetSupportFilesAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedResult PrinterServiceProxy.SvcPrinter.IPrinterService.GetPrinterFilesZipped(PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters request) {
            return base.Channel.GetPrinterFilesZipped(request);
        }
        
        public System.IO.Stream GetPrinterFilesZipped(System.Collections.Generic.List<string> pathsToCollect, ulong watermark) {
            PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters inValue = new PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters();
            inValue.pathsToCollect = pathsToCollect;
            inValue.watermark = watermark;
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetPrinterFilesZipped(inValue).zippedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedResult> PrinterServiceProxy.SvcPrinter.IPrinterService.GetPrinterFilesZippedAsync(PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters request) {
            return base.Channel.GetPrinterFilesZippedAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedResult> GetPrinterFilesZippedAsync(System.Collections.Generic.List<string> pathsToCollect, ulong watermark) {
            PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters inValue = new PrinterServiceProxy.SvcPrinter.GetPrinterFilesZippedParameters();
            inValue.pathsToCollect = pathsToCollect;
            inValue.watermark = watermark;
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetPrinterFilesZippedAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesZippedResult PrinterServiceProxy.SvcPrinter.IPrinterService.GetEmbeddedParametersFilesZipped(PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters request) {
            return base.Channel.GetEmbeddedParametersFilesZipped(request);
        }
        
        public System.IO.Stream GetEmbeddedParametersFilesZipped(int numOfFiles, ulong watermark) {
            PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters request = new PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters();
            request.numOfFiles = numOfFiles;
            request.watermark = watermark;
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetEmbeddedParametersFilesZipped(request).zippedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesZippedResult> PrinterServiceProxy.SvcPrinter.IPrinterService.GetEmbeddedParametersFilesZippedAsync(PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters request) {
            return base.Channel.GetEmbeddedParametersFilesZippedAsync(request);
        }
        
        public System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesZippedResult> GetEmbeddedParametersFilesZippedAsync(int numOfFiles, ulong watermark) {
            PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters request = new PrinterServiceProxy.SvcPrinter.GetEmbeddedFilesParameters();
            request.numOfFiles = numOfFiles;
            request.watermark = watermark;
            return ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetEmbeddedParametersFilesZippedAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PrinterServiceProxy.SvcPrinter.TrayImageResult PrinterServiceProxy.SvcPrinter.IPrinterService.GetTrayImage(PrinterServiceProxy.SvcPrinter.GetTrayImageRequest request) {
            return base.Channel.GetTrayImage(request);
        }
        
        public bool GetTrayImage(out string trayImage) {
            PrinterServiceProxy.SvcPrinter.GetTrayImageRequest inValue = new PrinterServiceProxy.SvcPrinter.GetTrayImageRequest();
            PrinterServiceProxy.SvcPrinter.TrayImageResult retVal = ((PrinterServiceProxy.SvcPrinter.IPrinterService)(this)).GetTrayImage(inValue);
            trayImage = retVal.trayImage;
            return retVal.success;
        }
        
        public System.Threading.Tasks.Task<PrinterServiceProxy.SvcPrinter.TrayImageResult> GetTrayImageAsync(PrinterServiceProxy.SvcPrinter.GetTrayImageRequest request) {
            return base.Channel.GetTrayImageAsync(request);
        }
    }
}
