namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eNodeType", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eNodeType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tray = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Assembly = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Model = 2,
    }
}
