using RestSharp;

namespace X3DAPIv2.Client
{
    /// <summary>
    /// A delegate to ExceptionFactory method
    /// </summary>
    /// <param name="methodName">Method name</param>
    /// <param name="response">Response</param>
    /// <returns>Exceptions</returns>
    public delegate System.Exception ExceptionFactory(string methodName, IRestResponse response);
}
