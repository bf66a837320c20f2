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
        public static readonly string Data = Path.Combine(Path.GetTempPath(), "norvevex-tests", "data-" + Guid.NewGuid().ToString("N"));
        public static string Url;

        [ModuleInitializer]
        internal static void Start()
        {
            Url = Serve(Data, 1);
            PointAppsAt(Url);
        }

        /// <summary>A server started on a copy of the shipped data in the folder, with today the given event day; its URL.</summary>
        public static string Serve(string data, int eventDayToday)
        {
            CopyData(data, eventDayToday);
            var server = Norvevex.Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", data });
            server.StartAsync().GetAwaiter().GetResult();
            return server.Urls.Single();
        }

        /// <summary>Points the apps' settings at the server with the URL.</summary>
        public static void PointAppsAt(string url)
        {
            Environment.SetEnvironmentVariable("NORVEVEX_API_URL", url + "/api");
            Environment.SetEnvironmentVariable("NORVEVEX_HUB_URL", url + "/");
            Environment.SetEnvironmentVariable("NORVEVEX_VERSION_URL", url + "/cms/version");
            Environment.SetEnvironmentVariable("NORVEVEX_TWITTER_URL", url + "/twitter");
            Environment.SetEnvironmentVariable("NORVEVEX_CONNECTIVITY_HOST", "127.0.0.1");
        }

        /// <summary>
        /// The shipped data, with today the given event day, and sixteen more walkers for the app
        /// tests: 101..116, registration 100101.., walk number 2001.., phone 06555001.., born 1980-01-01, on the 30 km route; 114 has walked two days.
        /// </summary>
        private static void CopyData(string data, int eventDayToday)
        {
            var shipped = Path.Combine(AppContext.BaseDirectory, "data");
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            var settings = Read("settings.json", data);
            settings["EventDayToday"] = eventDayToday;
            File.WriteAllText(Path.Combine(data, "settings.json"), settings.ToJsonString());

            var walkers = Read("participants.json", data).AsArray();
            for (var i = 1; i <= 16; i++)
            {
                var histories = new JsonArray();
                for (var day = 1; i == 14 && day <= 2; day++)
                {
                    histories.Add(new JsonObject
                    {
                        ["Id"] = 100 + day, ["RouteType"] = 1, ["NorvevexDay"] = day, ["AverageSpeed"] = day == 1 ? "5.5" : "4.8", ["TimeWalked"] = day == 1 ? "05:30" : "06:15",
                        ["StarTime"] = "2014-07-1" + (4 + day) + "T05:0" + day + ":00Z", ["FinishTime"] = "2014-07-1" + (4 + day) + "T1" + day + ":00:00Z",
                    });
                }

                walkers.Add(new JsonObject
                {
                    ["Id"] = 100 + i, ["RegistrationNumber"] = "100" + (100 + i), ["DateOfBirth"] = "1980-01-01T00:00:00", ["MobilePhoneNumber"] = "06555001" + (10 + i),
                    ["WalkNumber"] = (2000 + i).ToString(), ["Nickname"] = "Walker" + (100 + i), ["RouteType"] = 1, ["Status"] = 0, ["Language"] = 0, ["Avatar"] = 0,
                    ["AllowBeingFollowed"] = true, ["DeviceId"] = null, ["Histories"] = histories,
                });
            }

            File.WriteAllText(Path.Combine(data, "participants.json"), walkers.ToJsonString());
        }

        /// <summary>A JSON file of the server's data folder (its files start with a comment).</summary>
        public static JsonNode Read(string name, string data = null) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(data ?? Data, name)), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
    }
}
