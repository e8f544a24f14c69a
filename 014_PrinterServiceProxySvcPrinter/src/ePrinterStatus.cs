namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ePrinterStatus", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum ePrinterStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Print = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Queue = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Edit = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stop = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopping = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finish = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Archive = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processing = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Spooling = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ready = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Scheduled = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disconnected = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Idle = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Update = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfMaterial = 15,
    }
}
