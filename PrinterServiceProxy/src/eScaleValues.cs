namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eScaleValues", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eScaleValues : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mm = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cm = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        M = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inch = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ft = 4,
    }
}
