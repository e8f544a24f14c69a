namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eUploadFileError", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eUploadFileError : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InsufficientSpace = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToSaveTemporaryFile = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MetadataFileIsMissing = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongMachineId = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongVersion = 5,
    }
}
