namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public static class DataProvider
    {
        public static SocketClient SocketClient { get; } = new SocketClient();
    }

    /// <summary>
    /// The app's side of the socket: friend updates are handled as the hub's pushed ones are.
    /// </summary>
    public class SocketClient
    {
        public void PublishFriendUpdateRequest(Domain.Friend friend)
        {
            Friend.FriendUpdated(friend).ConfigureAwait(false);
        }
    }
}
