// Shared by the HTTP stand-ins under stubs/ (NeoPrinter, PBFPrinter, PrintCloud, System.Web.Http.SelfHost): their HttpListener's accept loop.
using System;
using System.Net;
using System.Threading.Tasks;

namespace StandInServers
{
    internal static class ListenerLoop
    {
        /// <summary>
        /// Hands each request the listener receives to handle on its own task, until the listener is closed.
        /// </summary>
        public static async Task Accept(HttpListener listener, Action<HttpListenerContext> handle)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }

                var ignored = Task.Run(() => handle(context));
            }
        }
    }
}
