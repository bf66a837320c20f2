namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    /// <summary>
    /// The app's socket client, set by the app that connects to the hub.
    /// </summary>
    public static class DataProvider
    {
        public static ISocketClient SocketClient { get; set; }
    }

    public interface ISocketClient
    {
        /// <summary>
        /// Hands the friend on as an update, as the hub does when it pushes one.
        /// </summary>
        void PublishFriendUpdateRequest(Domain.Friend friend);
    }
}
