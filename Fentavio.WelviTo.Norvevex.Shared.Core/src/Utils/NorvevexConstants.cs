namespace Fentavio.WelviTo.Norvevex.Shared.Core.Utils
{
	/// <summary>
	///     Constants class
	/// </summary>
	public static class NorvevexConstants
	{
		/// <summary>
		///     Contains the remote URL for the norvevex backend
		/// </summary>
		public static readonly string ApiUrl = Setting("NORVEVEX_API_URL", "https://api.walkevent.example/api");

		/// <summary>
		///     Contains the remote URL for the notification hub
		/// </summary>
		public static readonly string HubUrl = Setting("NORVEVEX_HUB_URL", "https://api.walkevent.example/");

		/// <summary>
		///     Contains the remote URL for the remote CMS Service
		/// </summary>
		public static readonly string VersionServiceUrl = Setting("NORVEVEX_VERSION_URL", "https://cms.walkevent.example/api/v1.0/version");

		/// <summary>
		///     Contains the connection string for the Live Follower Notification Hub
		/// </summary>
		/// <remarks>
		///     This connectionstring is supposed to be exposed publicly and can
		///     be extracted from the compiled application.
		///     The endpoint and path is from the Azure Portal
		///     We save the connection string from the portal and add the path of the hub so we can use it without an AzureServiceBus.NameSpace
		/// </remarks>
		public const string NotificationHubFollowerConnectionString =
			"Endpoint=sb://notifications.walkevent.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<FOLLOWER_SHARED_ACCESS_KEY>";

		/// <summary>
		///     Contains the connection string for the Live Walker Notification Hub
		/// </summary>
		/// <remarks>
		///     This connectionstring is supposed to be exposed publicly and can
		///     be extracted from the compiled application.
		///     The endpoint and path is from the Azure Portal
		///     We save the connection string from the portal and add the path of the hub so we can use it without an AzureServiceBus.NameSpace
		/// </remarks>
		public const string NotificationHubWalkerConnectionString =
			"Endpoint=sb://notifications.walkevent.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<WALKER_SHARED_ACCESS_KEY>";

		/// <summary>
		/// The hub path is kept apart from the connection strings, which carry no entity path, so
		/// it must be supplied separately when connecting.
		/// </summary>
		public const string FollowerNotificationHubPath = "4follower";
		/// <summary>
		/// The walker hub uses the same namespace and key name as the follower hub but a different
		/// path.
		/// </summary>
		public const string WalkerNotificationHubPath = "4walker";

		/// <summary>
		///     The environment variable of that name where it is set, else the default.
		/// </summary>
		private static string Setting(string name, string defaultValue)
		{
			return System.Environment.GetEnvironmentVariable(name) ?? defaultValue;
		}

	}
}
