using AlveRia.Transports;
using PrinterService.Protobuf;

namespace PrinterService.Transports
{
	/// <summary>
	/// A single shared instance that turns transport failures into protobuf ERROR messages.
	/// </summary>
	public class PrinterServiceTransportErrorBuilder : TransportErrorBuilder<MessageType>
	{
		/// <summary>
		/// Set once in the static constructor, so every caller gets the same instance.
		/// </summary>
		private static readonly PrinterServiceTransportErrorBuilder instance;

		/// <summary>
		///	Explicit static constructor to tell C# compiler
		///	not to mark type as beforefieldinit
		/// </summary>
		static PrinterServiceTransportErrorBuilder()
		{
			instance = new PrinterServiceTransportErrorBuilder();
		}

		private PrinterServiceTransportErrorBuilder()
		{
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static PrinterServiceTransportErrorBuilder Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Builds the error.
		/// </summary>
		/// <param name="errorType">Type of the error.</param>
		/// <param name="errorMsg">The error MSG.</param>
		/// <param name="messageType">Type of the message.</param>
		/// <returns>
		/// Returns the data of the response for the request in addition to the -"Message Type".
		/// </returns>
		public override object BuildError(TransportErrorType errorType, string errorMsg, out MessageType messageType)
		{
			// errorType is ignored; every failure is reported as MessageType.ERROR, carrying only
			// the message text.
			messageType = MessageType.ERROR;
			return new ErrorResponse {error_message = errorMsg};
		}

		/// <summary>
		/// Builds the error response.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="errorType">Type of the error.</param>
		/// <param name="errorMsg">The error MSG.</param>
		/// <returns>
		/// Returns the error response for the request.
		/// </returns>
		public override Response<MessageType> BuildErrorResponse(Request<MessageType> request,
			TransportErrorType errorType,
			string errorMsg)
		{
			// The reply is tied to the original request so the caller can match it, and, as in
			// BuildError, errorType is ignored.
			var response = new ErrorResponse {error_message = errorMsg};
			return new Response<MessageType>(request, MessageType.ERROR, response);
		}
	}
}
