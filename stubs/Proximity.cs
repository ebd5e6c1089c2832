// Stand-in for Windows.Networking.Proximity: the phone's NFC radio. A reader in range sends messages
// through Receive; a published message is written to that reader, printed, and then reported to its
// transmitted handler, off the UI thread and never inside PublishBinaryMessage.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using NdefLibrary.Ndef;
using Windows.Storage.Streams;

namespace Windows.Networking.Proximity
{
    public delegate void MessageReceivedHandler(ProximityDevice sender, ProximityMessage message);

    public delegate void MessageTransmittedHandler(ProximityDevice sender, long messageId);

    public sealed class ProximityMessage
    {
        internal ProximityMessage(IBuffer data) { Data = data; }
        public IBuffer Data { get; }
    }

    public sealed class ProximityDevice
    {
        private static readonly ProximityDevice Default = new ProximityDevice();
        private readonly ConcurrentDictionary<long, (string Type, MessageReceivedHandler Handler)> subscriptions = new();
        private readonly ConcurrentDictionary<long, MessageTransmittedHandler> publications = new();
        private long lastId;

        public static ProximityDevice GetDefault() => Default;

        public long SubscribeForMessage(string messageType, MessageReceivedHandler messageReceivedHandler)
        {
            var id = Interlocked.Increment(ref lastId);
            subscriptions[id] = (messageType, messageReceivedHandler);
            return id;
        }

        public void StopSubscribingForMessage(long subscriptionId) => subscriptions.TryRemove(subscriptionId, out _);

        public long PublishBinaryMessage(string messageType, IBuffer message, MessageTransmittedHandler messageTransmittedHandler)
        {
            var id = Interlocked.Increment(ref lastId);
            publications[id] = messageTransmittedHandler;
            Task.Run(async () =>
            {
                // The caller stores the returned id before the write is reported.
                await Task.Delay(100);
                if (!publications.TryGetValue(id, out var handler))
                    return;
                var uris = NdefMessage.FromByteArray(message.ToArray()).OfType<NdefUriRecord>().Select(r => r.Uri);
                Console.WriteLine($"nfc written {messageType}: {string.Join(" ", uris)}");
                handler?.Invoke(this, id);
            });
            return id;
        }

        public void StopPublishingMessage(long messageId) => publications.TryRemove(messageId, out _);

        /// <summary>Stand-in only: a reader in range sends a message, handed to each live subscription of its type.</summary>
        public void Receive(string messageType, byte[] data)
        {
            foreach (var subscription in subscriptions.Values.Where(s => s.Type == messageType))
                Task.Run(() => subscription.Handler(this, new ProximityMessage(data.AsBuffer())));
        }
    }
}
