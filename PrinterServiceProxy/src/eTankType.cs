namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eTankType", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eTankType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Model = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Support = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Waste = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Flush = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Adjuster = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Resins = 5,
    }
}
