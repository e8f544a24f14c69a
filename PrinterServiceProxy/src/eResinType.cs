namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eResinType", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eResinType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RGBA = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Material = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DigitalMaterial = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Texture = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Support = 4,
    }
}
