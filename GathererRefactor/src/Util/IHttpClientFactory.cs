/*
 * Supplies HttpClient instances, either a default one or one chosen by name.
 */
using System.Net.Http;

namespace GathererRefactor.Util
{
    public interface IHttpClientFactory
    {
        HttpClient GetClient();
        HttpClient GetClient(string name);
    }
}
