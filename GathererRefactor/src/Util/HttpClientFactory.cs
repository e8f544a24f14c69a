/*
 * Hands out HttpClient instances. The unnamed overload creates a new client on every call, while
 * the named one caches one client per name for the factory's lifetime.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace GathererRefactor.Util
{
    public class HttpClientFactory : IHttpClientFactory
    {
        private readonly Dictionary<string, HttpClient> _namedClients = new Dictionary<string, HttpClient>();
        private readonly object _lock = new object();
    
        public HttpClient GetClient()
        {
            return new HttpClient();
        }
    
        public HttpClient GetClient(string name)
        {
            // The lock stops two threads asking for the same new name from both creating a client,
            // which would make Add throw on the duplicate key.
            lock (_lock)
            {
                if (_namedClients.TryGetValue(name, out var httpClient))
                {
                    return httpClient;
                }
                var client = new HttpClient();
                _namedClients.Add(name, client);
                return client;
            }
        }
    }
}
