namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ePrinterStatus", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum ePrinterStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disconnected = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GettingConnectedToPrinter = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Opened = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prepareing = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prepared = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Printing = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pausing = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aborting = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aborted = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completing = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CompletionSuccessfulConditional = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 13,
        
        // Printer states this driver names beside the ones the job manager sends.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRINTER_IDLE = 14,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRINTER_INITIALIZING = 15,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_IDLE = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_PRODUCTION_ON_HOLD = 17,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_LOADING_BUILD_MODULE = 18,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_UNLOADING_BUILD_MODULE = 19,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_CLEANING_BUILD_MODULE = 20,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_DOOR_OPENED = 21,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_VACUUMING = 22,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_EJECTING = 23,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_PREPARING_FOR_MAINTENANCE = 24,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_MAINTENANCE = 25,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_OPERATOR_INTERVENTION_REQUIRED = 26,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_ERROR_RECOVERY = 27,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_FILLING_MATERIAL = 28,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STATUS_EJECTING_MATERIAL = 29,
    }
}
