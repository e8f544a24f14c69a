using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Common.Data.Helpers.General
{
    [DataContract]
    public class PrinterHistoryParameters
    {
        public PrinterHistoryParameters()
        {
        }

        [DataMember]
        public List<PrinterHistoryParametersSet> PrinterHistoryParametersSetData { get; set; }

        /// This class has to be nested in the PrinterHistoryParameters class in order to not break the
        /// History VisualizerService API (the IndexerInfoDetails(string id) method)
        public class PrinterHistoryParametersSet
        {
            public PrinterHistoryParametersSet()
            {
            }

            [DataMember]
            public String Id { get; set; }
            [DataMember]
            public String Name { get; set; }
            [DataMember]
            public String Owner { get; set; }
            [DataMember]
            public List<HistoryPrintJobResin> resinsList { get; set; }
            [DataMember]
            public List<HistoryPrintJobMaterialBatchData> jobMaterialsBatchData { get; set; }
            [DataMember]
            public List<HistoryPrintJobModel> jobModels { get; set; }
            /// Values: "Completed", "Cancelled", "Failed" - this is not language agnostic and should be used with caution
            [DataMember]
            public String CompletionStatus { get; set; }
            /// Values: the (possibly) translated values of "Completed", "Cancelled", "Failed"
            [DataMember]
            public String CompletionStatusText { get; set; }
            [DataMember]
            public ulong StartTime { get; set; }
            [DataMember]
            public ulong EndTime { get; set; }
            /// <summary>
            /// Kept out of serialization, so it is always default (0) on the receiving side.
            /// </summary>
            [IgnoreDataMember]
            public ulong CreateTime { get; set; }
            /// <summary>
            /// Signed, unlike StartTime and EndTime, so a difference between them can be held here.
            /// </summary>
            [DataMember]
            public long DurationActual { get; set; }  //- What was the time difference between when printing was completed and when printing was started
            [DataMember]
            public long DurationEstimated { get; set; }  //- How much time did the printer tell you it would take to execute this print job
            [DataMember]
            public uint PrintModeTypeId { get; set; }  //- the ID of the print mode (according to the Printer Profile)
            [DataMember]
            public String PrintModeTypeName { get; set; }  //- the name of the print mode (according to the Printer Profile)
            [DataMember]
            public Single WasteEstimationInGrams { get; set; }
            [DataMember]
            public Boolean IsMissingJobFile { get; set; }
        }
        
        /// <summary>
        /// No DataContract, so the DataMember attributes here do not shape serialization; all
        /// public properties are sent.
        /// </summary>
        public class HistoryPrintJobModel
        {
            public HistoryPrintJobModel() { }
            public HistoryPrintJobModel(string name, int quantity)
            {
                this.Name = name;
                this.Quantity = quantity;
            }
            [DataMember]
            public String Name { get; set; }
            [DataMember]
            public int Quantity { get; set; }
        }

        public class HistoryPrintJobResin
        {
            [DataMember]
            public String Name { get; set; }
            [DataMember]
            public Double UsageActual { get; set; }  
            [DataMember]
            public Double UsageEstimated { get; set; }
            [DataMember]
            public Boolean IsSupport { get; set; }      
        }

        public class HistoryPrintJobMaterialBatchData
        {
            [DataMember]
            public String MaterialName { get; set; }        
            [DataMember]
            public Boolean IsSupport { get; set; }
            [DataMember]
            public string MtlNumber { get; set; }
            [DataMember]
            public string TagId { get; set; }
            /// <summary>
            /// Only an alias of MtlNumber; setting either sets both. Sent alongside MtlNumber for
            /// older peers.
            /// </summary>
            [DataMember]
            [Obsolete("This field remains for compatibility with the older versions of PrinterService. Please use MtlNumber instead.")]
            public string BatchNumber { get { return MtlNumber; } set { MtlNumber = value; } }
        }
    }
}
