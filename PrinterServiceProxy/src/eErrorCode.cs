namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eErrorCode", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eErrorCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failure = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InternalError = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoSuchError = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobNotFound = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobOperationFailure = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobFuncNotImplemented = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CurrentJobIsDeleted = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SpecifiedJobIdNotFoundErrorMessage = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyWhenStatusIsNotStartedErrorMessage = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QueueEmptyErrorMessage = 10,
    }
}
