using Cirrious.MvvmCross.Plugins.Messenger;

namespace Fentavio.WelviTo.Fma.Mvx.Message
{
    /// <summary>
    /// Messenger message carrying one object, delivered to the subscribers of its exact closed type.
    /// </summary>
    public class MessageBase<T> : MvxMessage
    {
        public MessageBase(object sender, T obj)
            : base(sender)
        {
            Object = obj;
        }

        public T Object { get; private set; }
    }
}
