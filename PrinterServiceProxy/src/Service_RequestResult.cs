namespace PrinterServiceProxy.SvcPrinter
{
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetPrinterCustomValuesRequest
    {

        public GetPrinterCustomValuesRequest()
        {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPrinterCustomValuesResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class GetPrinterCustomValuesResult
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Collections.Generic.List<PrinterServiceProxy.SvcPrinter.CustomValuesTable> CustomValuesPerTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string CustomValuesPerTableZipJSON;

        public GetPrinterCustomValuesResult()
        {
        }

        public GetPrinterCustomValuesResult(System.Collections.Generic.List<PrinterServiceProxy.SvcPrinter.CustomValuesTable> CustomValuesPerTable, string CustomValuesPerTableZipJSON)
        {
            this.CustomValuesPerTable = CustomValuesPerTable;
            this.CustomValuesPerTableZipJSON = CustomValuesPerTableZipJSON;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadEmbeddedParametersParameters", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ReadEmbeddedParametersParameters
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string macAddress;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int JobTypeId;

        public ReadEmbeddedParametersParameters()
        {
        }

        public ReadEmbeddedParametersParameters(string macAddress, int JobTypeId)
        {
            this.macAddress = macAddress;
            this.JobTypeId = JobTypeId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadEmbeddedParametersResult", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ReadEmbeddedParametersResult
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public PrinterServiceProxy.SvcPrinter.EmbeddedParameters emParams;

        public ReadEmbeddedParametersResult()
        {
        }

        public ReadEmbeddedParametersResult(PrinterServiceProxy.SvcPrinter.EmbeddedParameters emParams)
        {
            this.emParams = emParams;
        }
    }
}
