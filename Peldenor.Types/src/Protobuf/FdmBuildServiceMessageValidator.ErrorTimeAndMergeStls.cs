namespace Peldenor.Types.Protobuf
{
    using System;
    using System.Runtime.CompilerServices;
    using AlveRia.Protobuf;
    using Telnedex.Model;

    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
#region Public Methods and Operators

        /// <summary>
        /// The validate error.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool ValidateError(dynamic message)
        {
            return message != null && !string.IsNullOrEmpty(message.error_message);
        }

        /// <summary>
        /// The validate printer time.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool ValidatePrinterTime(dynamic message)
        {
            DateTime dateTime;
            // TryParse uses the current culture, and the parsed value is discarded. A null or
            // unparseable date_time gives false. Because the argument is dynamic, the overload is
            // picked at run time, so date_time must be a string.
            return message != null && DateTime.TryParse(message.date_time, out dateTime);
        }

#endregion

        /// <summary>
        /// Validates the merge stls request.
        /// </summary>
        /// <param name="message">The message.</param>
        public static bool ValidateMergeStlsRequest(dynamic message)
        {
            // The "as" cast turns a message of any other type into null, so it is rejected with
            // false instead of throwing.
            var request = message as MergeStlsRequest;
            // Each transform must be a 4×4 matrix, so 16 elements. Empty path or transform lists
            // pass, since TrueForAll is true for an empty list.
            return request != null && request.paths.TrueForAll(path => !string.IsNullOrWhiteSpace(path)) &&
                   request.transforms.TrueForAll(transform => transform.elements.Length == 16);
        }

        /// <summary>
        /// Validates the merge stls request2.
        /// </summary>
        /// <param name="message">The message.</param>
        public static bool ValidateMergeStlsRequest2(dynamic message)
        {
            var request = message as MergeStlsRequest2;
            // Same rules as MergeStlsRequest: non-blank paths and 16-element transforms.
            return request != null && request.paths.TrueForAll(path => !string.IsNullOrWhiteSpace(path)) &&
                   request.transforms.TrueForAll(transform => transform.elements.Length == 16);
        }

        /// <summary>
        /// The validate merge stls response.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool ValidateMergeStlsResponse(dynamic message)
        {
            // A whitespace-only output path counts as missing.
            return message != null && !string.IsNullOrWhiteSpace(message.output_path);
        }
    }
}
