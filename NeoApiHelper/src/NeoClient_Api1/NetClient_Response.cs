/*
 * Carries an HTTP status code and response text, storing null text as empty.
 */
using System.Net;
using System.Net.Http;
using NeoApiHelper.Tools;

namespace NeoApiHelper.NeoClient_Api1
{
	public class NetClient_Response
	{
		public HttpStatusCode Status { get; set; }
		/// <summary>
		/// Only status 200 counts as success, so 204 NoContent or 201 Created give false.
		/// </summary>
		public bool IsSuccess => Status == HttpStatusCode.OK;
		public string Text { get; set; }

		public NetClient_Response()
		{
			Text = "";
		}

		public NetClient_Response(HttpStatusCode status, string text)
		{
			Status = status;
			Text = text ?? "";
		}
	}
}
