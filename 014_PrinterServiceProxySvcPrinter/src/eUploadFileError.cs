namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eUploadFileError", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eUploadFileError : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoError = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralError = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InsufficientSpace = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MetadataFileMissing = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MetadataInvalidVersion = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MetadataInvalidPrinter = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BadRequstParameters = 6,
    }
}
