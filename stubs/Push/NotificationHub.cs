// Stand-in for ByteSmith.WindowsAzure.Messaging (the Azure notification hub client for
// Mono.Android): registering and unregistering succeed at once and reach no hub.
namespace ByteSmith.WindowsAzure.Messaging
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class NotificationHub
    {
        public NotificationHub(string hubPath, string connectionString)
        {
        }

        public Task UnregisterAllAsync(string registrationId)
        {
            return Task.CompletedTask;
        }

        public Task<Registration> RegisterNativeAsync(string registrationId, IEnumerable<string> tags)
        {
            return Task.FromResult(new Registration());
        }
    }

    public class Registration
    {
    }
}
