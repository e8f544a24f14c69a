namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eErrorCode", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eErrorCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoError = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotFound = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfBoundary = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccessDenied = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unsupported = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LockTimeout = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Valid = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 9,
    }
}
