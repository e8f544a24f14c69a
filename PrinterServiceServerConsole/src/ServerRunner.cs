/*
 * Starts a ConfiguredServer on construction and stops it in Stop. The field is static, so every
 * instance shares it.
 */
using NLog;

namespace PrinterServiceServerConsole
{
    class ServerRunner
    {
        private static ConfiguredServer? _server;
        public ServerRunner(bool dynamic)
        {
            _server = new ConfiguredServer(dynamic);

            _server.Start();
        }

        public void Stop()
        {
            _server.Stop();
        }
    }
}
