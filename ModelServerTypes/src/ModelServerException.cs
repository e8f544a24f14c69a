/*
 * Defines the server's exception types: a base exception that carries a message and an optional
 * inner exception, and a subclass whose message is built from a UDN that could not be found.
 */
using System;

namespace ModelServerTypes
{

	/// <summary>
	/// Exception class for Modeler Server
	/// </summary>
	public class ModelServerException :  System.ApplicationException
	{
		public ModelServerException(string message): base (message) {}
		public ModelServerException(string message, System.Exception innerException): base (message, innerException) {}
	} // class ModelServerException

	public class ModelServerInvalidUDNException : ModelServerException
	{
		public ModelServerInvalidUDNException(string sUDN) : base (UDNExceptionMessage(sUDN)) {}
		public ModelServerInvalidUDNException(string sUDN, System.Exception innerException): base (UDNExceptionMessage(sUDN), innerException) {}

		
		/// <summary>
		/// Builds the message that both constructors pass to the base class; for example, UDN abc
		/// gives "UDN [abc] is not present in the current list of devices".
		/// </summary>
		private static string UDNExceptionMessage(string sUDN)
		{
			return "UDN ["+sUDN+"] is not present in the current list of devices";
		}

	} // class ModelServerInvalidUDNException
} // namespace ModelServerTypes
