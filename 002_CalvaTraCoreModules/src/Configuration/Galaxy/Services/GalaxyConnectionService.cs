/*
 * Manages one live key-request subscription at a time and reports its state on the event bus.
 * Connect, Disconnect and the observer's close callback change the shared observer and
 * subscription fields only under connectionLock, and they publish events after leaving it.
 * Incoming messages flow from the observer to OnKeyRequest, which logs errors and turns a ready
 * message into GalaxyKeysReadyEvent. Each event is published on a background task in its own
 * service scope.
 */
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Modules.Configuration.Galaxy.Events;
using libc.eventbus.Types;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using StrawberryShake;
using System;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Galaxy.Services
{
    /// <summary>
    /// Keeps this server's key-request subscription to the Galaxy licence server open while it
    /// awaits its assignment; once the licence server reports the keys ready, GalaxyKeysReadyEvent
    /// is published so they are fetched. The connection state is published as
    /// GalaxyConnectionEvent.
    /// </summary>
    public class GalaxyConnectionService
    {
        private readonly IGalaxyClient galaxyClient;
        private readonly IServiceScopeFactory scopeFactory;
        private readonly ILogger<GalaxyConnectionService> logger;
        private readonly object connectionLock = new();

        /// <summary>
        /// A non-null observer is the connected state. Its identity also tells OnClosed whether a
        /// closing stream is still the current one.
        /// </summary>
        private KeyRequestObserver? observer;
        private IDisposable? subscription;

        public GalaxyConnectionService(IGalaxyClient galaxyClient, IServiceScopeFactory scopeFactory, ILogger<GalaxyConnectionService> logger)
        {
            this.galaxyClient = galaxyClient;
            this.scopeFactory = scopeFactory;
            this.logger = logger;
        }

        public bool IsConnected()
        {
            lock (connectionLock)
            {
                return observer != null;
            }
        }

        public void Connect(ServerInfoInput serverInfo)
        {
            lock (connectionLock)
            {
                // Calling Connect again while connected does nothing, so the first server info
                // stays in use until Disconnect or a close.
                if (observer != null)
                {
                    return;
                }

                observer = new KeyRequestObserver(this);
                subscription = galaxyClient.KeyRequest.Watch(serverInfo).Subscribe(observer);
            }

            // This runs outside the lock, and the publish itself only queues a task.
            Publish(new GalaxyConnectionEvent(true));
        }

        public void Disconnect()
        {
            IDisposable? closing;
            lock (connectionLock)
            {
                if (observer == null)
                {
                    return;
                }

                closing = subscription;
                observer = null;
                subscription = null;
            }

            // The subscription is disposed after the lock is released. If the stream then reports
            // completion, OnClosed finds a different observer and returns, so this disconnect
            // publishes only one false event.
            closing?.Dispose();
            Publish(new GalaxyConnectionEvent(false));
        }

        private void OnKeyRequest(IOperationResult<IKeyRequestResult> result)
        {
            foreach (var error in result.Errors)
            {
                logger.LogError("Galaxy Error: {Message}", error.Message);
            }

            var keyRequest = result.Data?.KeyRequest;
            if (keyRequest == null)
            {
                // Messages without data, including those whose build failed, are dropped once
                // their errors have been logged.
                return;
            }

            if (!keyRequest.IsReady)
            {
                logger.LogInformation("Awaiting the assignment of this server in Galaxy");
                return;
            }

            // Each ready message publishes a new event; repeats are not filtered here.
            Publish(new GalaxyKeysReadyEvent());
        }

        /// <summary>
        /// The subscription ended (the server completed it or the link dropped).
        /// </summary>
        private void OnClosed(KeyRequestObserver closed, Exception? error)
        {
            if (error != null)
            {
                logger.LogError("Galaxy Error: {Message}", error.Message);
            }

            lock (connectionLock)
            {
                // A close from an observer that was already replaced or cleared is ignored, so it
                // cannot tear down a newer connection.
                if (observer != closed)
                {
                    return;
                }

                observer = null;
                subscription = null;
            }

            Publish(new GalaxyConnectionEvent(false));
        }

        private void Publish<TEvent>(TEvent ev) where TEvent : IEvent
        {
            // This is fire-and-forget: the caller does not wait and failures are only logged. Two
            // events published in quick succession can reach the bus in either order.
            _ = Task.Run(async () =>
            {
                try
                {
                    // A fresh scope per event supplies the EventBus and is disposed when
                    // publishing ends.
                    using var scope = scopeFactory.CreateScope();
                    await scope.ServiceProvider.GetRequiredService<EventBus>().PublishAsync(ev);
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Galaxy event {Event} failed", typeof(TEvent).Name);
                }
            });
        }

        private sealed class KeyRequestObserver : IObserver<IOperationResult<IKeyRequestResult>>
        {
            private readonly GalaxyConnectionService connection;

            public KeyRequestObserver(GalaxyConnectionService connection)
            {
                this.connection = connection;
            }

            public void OnNext(IOperationResult<IKeyRequestResult> value) => connection.OnKeyRequest(value);

            public void OnError(Exception error) => connection.OnClosed(this, error);

            public void OnCompleted() => connection.OnClosed(this, null);
        }
    }
}
