/*
 * Defines an exception type for the client and event arguments that pair a request URI with an
 * exception raised for it.
 */
using System;

namespace NeoApiHelper.NeoClient_Api1
{
	[Serializable]
	public class NeoClientException : Exception
	{
		public NeoClientException()
		{
		}

		public NeoClientException(string message) : base(message)
		{
		}

		public NeoClientException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public NeoClientException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}

	public class NeoClientExceptionEventArgs : EventArgs
	{
		public string RequestUri { get; private set; }
		public Exception Exception { get; private set; }

		public NeoClientExceptionEventArgs(string uri, Exception e)
		{
			// A null URI is stored as an empty string, so RequestUri is never null for handlers to
			// check.
			RequestUri = uri ?? "";
			Exception = e;
		}
	}
}
