namespace PrinterServiceProxy.SvcPrinter {
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("KeepAlive", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class KeepAliveParameters {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool KeepPrintingInBackground;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool SetPrinterToIdleIfCrash;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int ToolNumber;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("KeepAliveResponse", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class KeepAliveResult {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool IsSuccessfull;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterUniqueId", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterUniqueIdRequest {
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterUniqueIdResponse", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterUniqueIdResult {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long PrinterUniqueId;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterTypeId", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterTypeIdRequest {
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterTypeIdResponse", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterTypeIdResult {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int PrinterTypeId;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterName", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterNameRequest {
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterNameResponse", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterNameResult {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string PrinterName;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetSupportFiles", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetSupportFilesRequest {
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterFilesZipped", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterFilesZippedParameters {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool TranslateUnits;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public eScaleValues ChangeUnit;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetPrinterFilesZippedResponse", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetPrinterFilesZippedResult {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.IO.Stream GetPrinterFilesZippedResult1;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetEmbeddedParametersFilesZipped", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetEmbeddedFilesParameters {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool TranslateUnits;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public eScaleValues ChangeUnit;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public byte TrayNum;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool ContinueFileEmbedding;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetEmbeddedParametersFilesZippedResponse", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetEmbeddedFilesZippedResult {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.IO.Stream GetEmbeddedParametersFilesZippedResult;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetTrayImage", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class GetTrayImageRequest {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public byte TrayNum;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetTrayImageResponse", Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class TrayImageResult {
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
