using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace GALSATO.Model
{
    /// <summary>
    /// Jobs the printer has finished since a watermark, and the new watermark.
    /// </summary>
    [DataContract]
    public partial class PrintJobResponsePBF
    {
        [DataMember(Name = "data", EmitDefaultValue = false)]
        public List<HistoricPrintJobPBF> Data { get; set; }

        [DataMember(Name = "watermark", EmitDefaultValue = false)]
        public string Watermark { get; set; }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
