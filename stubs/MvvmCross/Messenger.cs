// Stand-in for the MvvmCross 3 Messenger plugin (Cirrious.MvvmCross.Plugins.Messenger): publish and
// subscribe by message type, on the publishing thread or the main thread. A weak subscription
// lives as long as its token is referenced.
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; private set; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        internal MvxSubscriptionToken(Type messageType, Action<object> deliver)
        {
            MessageType = messageType;
            Deliver = deliver;
        }

        internal Type MessageType { get; }
        internal Action<object> Deliver { get; }
        internal Action<MvxSubscriptionToken> DisposeMe { get; set; }

        public void Dispose() => DisposeMe?.Invoke(this);
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        // A weak subscription is held through a weak reference to its token; a strong one holds the token.
        readonly List<(WeakReference<MvxSubscriptionToken> weak, MvxSubscriptionToken strong)> subscriptions =
            new List<(WeakReference<MvxSubscriptionToken>, MvxSubscriptionToken)>();
        readonly object locker = new object();

        /// <summary>
        /// This stub ignores the tag argument, while the library stores it with the subscription.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage =>
            Add(typeof(TMessage), message => deliveryAction((TMessage)message), reference);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage =>
            Add(typeof(TMessage), message => Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() => deliveryAction((TMessage)message)), reference);

        MvxSubscriptionToken Add(Type messageType, Action<object> deliver, MvxReference reference)
        {
            var token = new MvxSubscriptionToken(messageType, deliver) { DisposeMe = Remove };
            lock (locker)
                subscriptions.Add((new WeakReference<MvxSubscriptionToken>(token), reference == MvxReference.Strong ? token : null));
            return token;
        }

        void Remove(MvxSubscriptionToken token)
        {
            lock (locker)
                subscriptions.RemoveAll(s => !s.weak.TryGetTarget(out var live) || live == token);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            if (subscriptionToken != null)
                Remove(subscriptionToken);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<MvxSubscriptionToken> receivers;
            lock (locker)
            {
                subscriptions.RemoveAll(s => !s.weak.TryGetTarget(out _));
                receivers = subscriptions.Select(s => s.weak.TryGetTarget(out var token) ? token : null)
                    .Where(t => t != null && t.MessageType == message.GetType()).ToList();
            }
            foreach (var token in receivers)
                token.Deliver(message);
        }
    }

    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded() => new Plugin().Load();
    }
}
