/*
 * Extends the dealer-based request client with a subscriber socket that takes every published
 * event from the same host on the configured event port, and raises EventReady for each message
 * that deserializes to non-null. Connect hooks the subscriber into the shared poller, Disconnect
 * detaches it and Terminate closes it after the base shutdown. Its URL is rebuilt together with
 * the API URL when the configuration changes, so a reconnect moves both sockets together.
 */
using System;
using AlveRia.Transports;
using NetMQ;
using NetMQ.Sockets;

namespace AlveRiaClient
{
    public class ZeroMqAPIClient<T1, T2, E> : ZeroMqClient<T1, T2>
        where T1 : IFormattable
        where T2 : IFormattable
        where E :IFormattable
    {
        private readonly SubscriberSocket _eventSocket;
        private string _eventUrl;
        private readonly MessageDeserializer<E> _eventDeserializer;

        public event EventHandler<MessageEventArgs<E>> EventReady = (sender, args) => { };

        public ZeroMqAPIClient(ZmqTransportConfig config,
            MessageSerializer<T1> serializer, MessageDeserializer<T2> deserializer,
            MessageDeserializer<E> eventDeserializer)
            : base(config, serializer, deserializer)
        {
            _eventDeserializer = eventDeserializer;
            _eventUrl = ConstructEventConnectionUrl(config);
            _eventSocket = new SubscriberSocket();
            _eventSocket.SubscribeToAnyTopic();
            _eventSocket.Options.ReceiveHighWatermark = config.ReceiveHighWatermark;
        }

        /// <summary>
        /// Runs on the poller thread. Unlike responses, events are raised inline here instead of
        /// going through a dispatch queue, so a slow EventReady handler delays all socket
        /// processing. A failure before deserialization leaves msg null, and OnMessageFailed then
        /// turns it into an Error event.
        /// </summary>
        private void OnEventReceive(object sender, NetMQSocketEventArgs e)
        {
            Message<E> msg = null;

            try
            {
                var netMqMessage = _eventSocket.ReceiveMessage(default(int?));
                msg = _eventDeserializer.FromNetMqMessage(netMqMessage);

                if (msg != null)
                {
                    EventReady(this, new MessageEventArgs<E>(msg));
                }
            }
            catch (Exception ex)
            {
                OnMessageFailed(msg, ex, "ReceiveReady failed");
            }
        }

        protected override bool IsConfigurationChanged(ZmqTransportConfig config)
        {
            var newEventUrl = ConstructEventConnectionUrl(config);
            // The comparison ignores case, so a config that only changes letter case, such as Host
            // versus host, does not trigger a reconnect.
            if (!string.Equals(newEventUrl, _eventUrl, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return base.IsConfigurationChanged(config);
        }

        protected override void UpdateUrl(ZmqTransportConfig config)
        {
            base.UpdateUrl(config);
            _eventUrl = ConstructEventConnectionUrl(config);
        }

        protected override void Connect(string address)
        {
            _eventSocket.ReceiveReady += OnEventReceive;
            _poller.Add(_eventSocket);

            base.Connect(address);
            
            _eventSocket.Connect(_eventUrl);
            _eventSocket.SubscribeToAnyTopic();
        }

        /// <summary>
        /// CheckForChangeAndReconnectIfNeeded calls this before UpdateUrl, so _eventUrl still holds
        /// the endpoint the subscriber actually joined.
        /// </summary>
        protected override void Disconnect(string address)
        {
            _eventSocket.Unsubscribe(String.Empty);
            base.Disconnect(address);
            _poller.Remove(_eventSocket);
            _eventSocket.Disconnect(_eventUrl);

            _eventSocket.ReceiveReady -= OnEventReceive;
        }

        public override void Terminate()
        {
            // If the client was connected, base.Terminate calls the virtual Disconnect(string),
            // which dispatches to this class's override. The subscriber is therefore already
            // detached from the poller before it is closed here.
            base.Terminate();
            _eventSocket.Close();
        }

        public string EventUrl
        {
            get
            {
                lock (_apiUrlLock)
                {
                    return _eventUrl;
                }
            }
        }

        private string ConstructEventConnectionUrl(ZmqTransportConfig config)
        {
            return $"{config.TransportProtocol}://{config.Host}:{config.EventPort}";
        }
    }
}
