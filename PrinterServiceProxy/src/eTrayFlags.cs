namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="eTrayFlags", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eTrayFlags : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SharedTray = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestartableTray = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SliceTray = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PffTray = 8,
    }
}
