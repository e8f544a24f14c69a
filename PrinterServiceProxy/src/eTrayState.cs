namespace PrinterServiceProxy.SvcPrinter
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eTrayState", Namespace="http://schemas.datacontract.org/2004/07/Common.Data.Enums")]
    public enum eTrayState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotStarted = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Queued = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delayed = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Waiting = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrintingInProgress = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrintingFinished = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopping = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Opened = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prepareing = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prepared = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Printing = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pausing = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Paused = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aborting = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aborted = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completing = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CompletionSuccessfulConditional = 20,
        
        // Printer states this driver names beside the ones the job manager sends.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Idle = 21,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PartiallyPrinted = 22,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cleaning = 23,
    }
}
