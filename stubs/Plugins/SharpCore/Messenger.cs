// Stand-in for SharpCore.Messaging (SharpCore utility library): a messenger with named channels. Publish<T>(channel,
// message) calls, in subscription order, every subscriber of that channel whose message type the message is.
// Disposing the subscription stops it, and so does the engine's destroying the subscriber (the object the handler
// belongs to): the game keeps a window's subscriptions in fields and never disposes them. Messenger.Default belongs to
// the engine's world (a Player.Reset empties it).
using System;
using System.Collections.Generic;
using StandIns;

namespace SharpCore.Messaging
{
    public class Messenger
    {
        private static Messenger _default;
        private static int _world;

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public static Messenger Default
        {
            get
            {
                int world = FrameRunner.World;
                if (_default == null || _world != world)
                {
                    _default = new Messenger();
                    _world = world;
                }
                return _default;
            }
        }

        public IDisposable Subscribe<T>(string channel, Action<T> action)
        {
            var s = new Subscription(this, channel, typeof(T), action.Target, m => action((T)m));
            _subscriptions.Add(s);
            return s;
        }

        public void Publish<T>(string channel, T message)
        {
            foreach (var s in _subscriptions.ToArray())
            {
                if (s.Channel != channel || !_subscriptions.Contains(s)) continue;
                if (s.Subscriber is UnityEngine.Object o && o == null) { s.Dispose(); continue; }
                if (message == null ? s.MessageType.IsValueType : !s.MessageType.IsInstanceOfType(message)) continue;
                s.Action(message);
            }
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Messenger _owner;
            public readonly string Channel;
            public readonly Type MessageType;
            public readonly object Subscriber;
            public readonly Action<object> Action;

            public Subscription(Messenger owner, string channel, Type messageType, object subscriber, Action<object> action)
            {
                _owner = owner;
                Channel = channel;
                MessageType = messageType;
                Subscriber = subscriber;
                Action = action;
            }

            public void Dispose() { _owner._subscriptions.Remove(this); }
        }
    }
}
