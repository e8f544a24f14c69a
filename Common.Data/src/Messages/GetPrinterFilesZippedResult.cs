using System.Collections.Generic;
using System.IO;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Embedded file
    /// </summary>
    [MessageContract]
    public class GetEmbeddedFilesParameters
    {
        /// <summary>
        /// Gets or sets a value indicating the new watermark
        /// </summary>
        [MessageBodyMember(Name = "watermark")]
        public ulong Watermark { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the number of files to collect
        /// </summary>
        [MessageBodyMember(Name = "numOfFiles")]
        public int NumOfFiles { get; set; }
    }

    /// <summary>
    /// Printer file
    /// </summary>
    [MessageContract]
    public class GetPrinterFilesZippedParameters
    {
        /// <summary>
        /// Gets or sets a value indicating the new watermark
        /// </summary>
        [MessageBodyMember(Name = "watermark")]
        public ulong Watermark { get; set; }

        /// <summary>
        /// List of relative local paths to collect (logs etc.), Special options:
        /// lastNLogFiles+folder+N;
        /// lastYLogFiles+folder+N;
        /// </summary>
        [MessageBodyMember(Name = "pathsToCollect")]
        public IList<string> PathsToCollect { get; set; }
    }

    /// <summary>
    /// The results from a request for the embedded files in zip stream.
    /// Zip remains open in memory and thus there is not size limitation.
    /// </summary>
    [MessageContract]
    public class GetEmbeddedFilesZippedResult
    {
        /// <summary>
        /// Gets or sets the zipped stream
        /// </summary>
        [MessageBodyMember(Name = "zippedResult")]
        public Stream ZippedResult { get; set; }
    }

    /// <summary>
    /// Unlike the embedded-files result, this carries no summary; the body is a single Stream
    /// member, so WCF can stream it when the binding allows, and it must be the only body member
    /// for that to work.
    /// </summary>
    [MessageContract]
    public class GetPrinterFilesZippedResult
    {
        /// <summary>
        /// Gets or sets the zipped stream
        /// </summary>
        [MessageBodyMember(Name = "zippedResult")]
        public Stream ZippedResult { get; set; }
    }
}
