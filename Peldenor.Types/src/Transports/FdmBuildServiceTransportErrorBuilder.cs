using AlveRia.Transports;
using Telnedex.Model;

namespace Peldenor.Types.Transports
{
	/// <summary>
	/// A single shared instance that turns transport failures into protobuf ERROR messages whose
	/// error code tells the kind of failure.
	/// </summary>
	public class FdmBuildServiceTransportErrorBuilder : TransportErrorBuilder<MessageType>
	{
		private static readonly FdmBuildServiceTransportErrorBuilder instance;

		/// <summary>
		///	Explicit static constructor to tell C# compiler
		///	not to mark type as beforefieldinit
		/// </summary>
		static FdmBuildServiceTransportErrorBuilder()
		{
			instance = new FdmBuildServiceTransportErrorBuilder();
		}

		private FdmBuildServiceTransportErrorBuilder()
		{
		}

		public static FdmBuildServiceTransportErrorBuilder Instance
		{
			get { return instance; }
		}

		public override object BuildError(TransportErrorType errorType, string errorMsg, out MessageType messageType)
		{
			messageType = MessageType.ERROR;
			return new ErrorResponse {error_code = ErrorCodeOf(errorType), error_message = errorMsg};
		}

		public override Response<MessageType> BuildErrorResponse(Request<MessageType> request,
			TransportErrorType errorType,
			string errorMsg)
		{
			var response = new ErrorResponse {error_code = ErrorCodeOf(errorType), error_message = errorMsg};
			return new Response<MessageType>(request, MessageType.ERROR, response);
		}

		private static ErrorCode ErrorCodeOf(TransportErrorType errorType)
		{
			switch (errorType)
			{
				case TransportErrorType.InvalidRequest:
					return ErrorCode.INVALID_PROTOBUF_REQUEST;
				case TransportErrorType.InvalidResponse:
					return ErrorCode.INVALID_PROTOBUF_RESPONSE;
				case TransportErrorType.FailedRequest:
					return ErrorCode.FAILED_REQUEST;
				case TransportErrorType.InterruptedSession:
					return ErrorCode.INTERRUPTED_SESSION;
				case TransportErrorType.CancelledRequest:
					return ErrorCode.CANCELLED;
				default:
					return ErrorCode.UNKNOWN_ERROR;
			}
		}
	}
}
