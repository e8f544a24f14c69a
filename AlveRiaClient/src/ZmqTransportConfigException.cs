/*
 * A configuration error that carries the product and client id it concerns alongside the message.
 */
using System;

namespace AlveRiaClient
{
    public class ZmqTransportConfigException : Exception
    {
        private readonly string _product;
        private readonly string _clientId;

        public ZmqTransportConfigException(string message, string product, string clientId) : base(message) {
            _product = product;
            _clientId = clientId;
        }

        public string Product => _product;
        public string ClientId => _clientId;
    }
}
