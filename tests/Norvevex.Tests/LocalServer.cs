namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using System.Text.Json.Nodes;

    /// <summary>
    /// The stand-in server (stubs/Server) with its shipped data, started once on a free loopback port
    /// when the test assembly loads; the apps' settings point at it before anything reads them.
    /// </summary>
    public static class LocalServer
    {
        public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");
        public static string Url;

        [ModuleInitializer]
        internal static void Start()
        {
            var server = Norvevex.Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            Url = server.Urls.Single();
            Environment.SetEnvironmentVariable("NORVEVEX_API_URL", Url + "/api");
            Environment.SetEnvironmentVariable("NORVEVEX_HUB_URL", Url + "/");
            Environment.SetEnvironmentVariable("NORVEVEX_VERSION_URL", Url + "/cms/version");
            Environment.SetEnvironmentVariable("NORVEVEX_TWITTER_URL", Url + "/twitter");
            Environment.SetEnvironmentVariable("NORVEVEX_CONNECTIVITY_HOST", "127.0.0.1");
        }

        /// <summary>A JSON file of the server's data folder (its files start with a comment).</summary>
        public static JsonNode Read(string name) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(Data, name)), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
    }
}
