/*
 * Exception that keeps the StsFileStatus involved alongside the message and inner exception,
 * exposed unchanged through Status.
 */
using System;
using FDMStatusTypes.StatusParsing;

namespace CommServerClient {
	public class StatusProcessingException : Exception {
		private readonly StsFileStatus _status;

		public StatusProcessingException(String message, StsFileStatus status, Exception innerException)
			: base(message, innerException) {
			_status = status;
		}

		public StsFileStatus Status {
			get { return _status; }
		}
	}
}
