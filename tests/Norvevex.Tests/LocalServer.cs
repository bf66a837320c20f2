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
            CopyData();
            var server = Norvevex.Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", Data });
            server.StartAsync().GetAwaiter().GetResult();
            Url = server.Urls.Single();
            Environment.SetEnvironmentVariable("NORVEVEX_API_URL", Url + "/api");
            Environment.SetEnvironmentVariable("NORVEVEX_HUB_URL", Url + "/");
            Environment.SetEnvironmentVariable("NORVEVEX_VERSION_URL", Url + "/cms/version");
            Environment.SetEnvironmentVariable("NORVEVEX_TWITTER_URL", Url + "/twitter");
            Environment.SetEnvironmentVariable("NORVEVEX_CONNECTIVITY_HOST", "127.0.0.1");
        }

        /// <summary>
        /// The shipped data, with the event on now (day 1 is today, the walk started six hours ago)
        /// and sixteen more walkers for the app tests: 101..116, registration 100101.., walk number
        /// 2001.., phone 06555001.., born 1980-01-01, on the 30 km route; 114 has walked two days.
        /// </summary>
        private static void CopyData()
        {
            var shipped = Path.Combine(AppContext.BaseDirectory, "data");
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(Data, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            var now = DateTime.UtcNow;
            var days = new JsonArray(Enumerable.Range(0, 5).Select(d => (JsonNode)new JsonObject
            {
                ["Id"] = d + 1, ["NorvevexDayType"] = d,
                ["StartTime"] = now.AddHours(24 * (d - 1) - 12), ["EndTime"] = now.AddHours(24 * (d - 1) + 12),
                ["WalkingStartTime"] = d == 0 ? null : now.AddHours(24 * (d - 1) - 6), ["WalkingEndTime"] = d == 0 ? null : now.AddHours(24 * (d - 1) + 6),
            }).ToArray());
            File.WriteAllText(Path.Combine(Data, "days.json"), days.ToJsonString());

            var walkers = Read("participants.json").AsArray();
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

            File.WriteAllText(Path.Combine(Data, "participants.json"), walkers.ToJsonString());
        }

        /// <summary>A JSON file of the server's data folder (its files start with a comment).</summary>
        public static JsonNode Read(string name) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(Data, name)), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
    }
}
