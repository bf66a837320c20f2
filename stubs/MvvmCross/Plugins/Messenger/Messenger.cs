// Stand-in for MvvmCross 3's Messenger plugin (Cirrious.MvvmCross.Plugins.Messenger): a message goes
// to the subscribers of exactly its type, on the publisher's thread. A subscription lives as long as
// its token is referenced: the messenger holds tokens weakly, the token holds the handler.
namespace Cirrious.MvvmCross.Plugins.Messenger
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>
    /// Unlike MvvmCross's token, this one is not IDisposable: disposing cannot end the
    /// subscription, only Unsubscribe or letting the token be collected.
    /// </summary>
    public sealed class MvxSubscriptionToken
    {
        internal MvxSubscriptionToken(Delegate deliveryAction)
        {
            DeliveryAction = deliveryAction;
        }

        internal Delegate DeliveryAction { get; private set; }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessenger : IMvxMessenger
    {
        private readonly Dictionary<Type, List<WeakReference<MvxSubscriptionToken>>> _subscriptions = new Dictionary<Type, List<WeakReference<MvxSubscriptionToken>>>();

        /// <summary>
        /// reference and tag are ignored: every handler lives only as long as its token, whereas
        /// MvvmCross keeps a Strong subscription alive without the token.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            var token = new MvxSubscriptionToken(deliveryAction);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var tokens))
                {
                    _subscriptions[typeof(TMessage)] = tokens = new List<WeakReference<MvxSubscriptionToken>>();
                }

                tokens.Add(new WeakReference<MvxSubscriptionToken>(token));
            }

            return token;
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(typeof(TMessage), out var tokens))
                {
                    tokens.RemoveAll(r => !r.TryGetTarget(out var t) || t == token);
                }
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<MvxSubscriptionToken> live;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var tokens))
                {
                    return;
                }

                tokens.RemoveAll(r => !r.TryGetTarget(out _));
                live = tokens.Select(r => r.TryGetTarget(out var t) ? t : null).Where(t => t != null).ToList();
            }

            foreach (var token in live)
            {
                ((Action<TMessage>)token.DeliveryAction)(message);
            }
        }
    }
}
